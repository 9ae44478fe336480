/*
 * Holds one profile entry, built from a split row. Columns are read in a fixed order: chara ID,
 * profile ID, content, story condition, scenario condition and open date. The integer columns go
 * through int.Parse and must hold valid integers.
 */
using System;

namespace Allavo.Data.Master
{
	/** キャラプロフィール情報 */
	public class MasterCharaProfileRecord
	{
		public MasterCharaProfileRecord(string[] data)
		{
			this.CharaId = int.Parse(data[0]);
			this.ProfileId = int.Parse(data[1]);
			this.Content = data[2];
			this.UnlockConditionStory = int.Parse(data[3]);
			this.UnlockConditionScenario = int.Parse(data[4]);
			this.OpenDate = data[5];
		}
		
		public int CharaId
        {
			get; private set;
		}
		
		public int ProfileId
        {
			get; private set;
		}

		private string _content;
		public string Content
        {
			// Turns each literal backslash-n pair in the stored text into a real newline on every
			// read. The raw text stays unchanged.
			get{ return this._content.Replace("\\n", "\n"); }
			private set{ this._content = value; }
		}
		
		public int UnlockConditionStory
        {
			get; private set;
		}
		
		public int UnlockConditionScenario
        {
			get; private set;
		}
		
		public string OpenDate
        {
			get; private set;
		}
	}
}
