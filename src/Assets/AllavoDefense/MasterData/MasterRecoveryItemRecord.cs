/*
 * Holds one recovery item row mapped by position. The description is stored as read, and its
 * getter turns each literal backslash-n pair into a real line break on every read.
 */
namespace Allavo.Data.Master
{
	public class MasterRecoveryItemRecord
	{
		private string _description;
		
		public int item_id{ get; private set; }
		public string name{ get; private set; }
		public string description
		{
			get
			{
				return this._description.Replace("\\n","\n");
			}
			private set
			{
				this._description = value;
			}
		}
		public int recovery{ get; private set; }
		public int limitOver{ get; private set; }
		
		public MasterRecoveryItemRecord(string[] data)
		{
			this.item_id = int.Parse(data[0]);
			this.name = data[1];
			this.description = data[2];
			this.recovery = int.Parse(data[3]);
			this.limitOver = int.Parse(data[4]);
		}
	}
}
