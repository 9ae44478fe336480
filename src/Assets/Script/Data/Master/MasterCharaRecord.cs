/*
 * Holds one character row from a split tab-separated line. The first eight columns are required,
 * and columns 0 and 3 to 7 are parsed with int.Parse.
 */
namespace Allavo.Data.Master
{
	/** キャラ情報 */
	public class MasterCharaRecord
	{
		public MasterCharaRecord(string[] data)
		{
			this.CharaId = int.Parse(data[0]);
			this.Name = data[1];
			this.NameRuby = data[2];
			this.PositionStyleId = int.Parse(data[3]);
			this.PositionId = int.Parse(data[4]);
			this.FieldSkillId1 = int.Parse(data[5]);
			this.FieldSkillId2 = int.Parse(data[6]);
			this.BenchSkillId = int.Parse(data[7]);
			// PersonalColor is optional. A row with only eight columns leaves it null.
			if(data.Length > 8){
				this.PersonalColor = data[8];
			}
		}
		
		public int CharaId
        {
			get; private set;
		}
		
		public string Name
        {
			get; private set;
		}
		
		public string NameRuby
        {
			get; private set;
		}
		
		public int PositionStyleId
        {
			get; private set;
		}
		
		public int PositionId
        {
			get; private set;
		}
		
		public int FieldSkillId1
        {
			get; private set;
		}
		
		public int FieldSkillId2
        {
			get; private set;
		}
		
		public int BenchSkillId
        {
			get; private set;
		}

		public string PersonalColor
		{
			get; private set;
		}

	}
}
