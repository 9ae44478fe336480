/*
 * Maps one split scenario row by position. Only scenario_id and chara_id are parsed as numbers;
 * title and open_date stay as raw text.
 */
namespace Allavo.Data.Master
{
	public class MasterScenarioRecord
	{
		public int scenario_id{ get; private set; }
		public int chara_id{ get; private set; }
		public string title{ get; private set; }
		public string open_date{ get; private set; }
		
		public MasterScenarioRecord(string[] data)
		{
			this.scenario_id = int.Parse(data[0]);
			this.chara_id = int.Parse(data[1]);
			this.title = data[2];
			this.open_date = data[3];
		}
	}
}
