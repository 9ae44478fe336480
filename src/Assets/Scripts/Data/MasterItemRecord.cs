/*
 * Holds one item row, reading columns in order through a running index. The description is exposed
 * with escaped line breaks turned into newlines.
 */
using System;

namespace Allavo.Data.Master
{
    public class MasterItemRecord
    {
        public MasterItemRecord(string[] data)
        {
			int i = 0;
			item_id = int.Parse(data[i++]);
            rarity = int.Parse(data[i++]);
            name = data[i++];
			description = data[i++];
			allavo = int.Parse(data[i++]);
			shoot = int.Parse(data[i++]);
			dribble = int.Parse(data[i++]);
			pass = int.Parse(data[i++]);
			defense = int.Parse(data[i++]);
			favorite_chara_id = int.Parse(data[i++]);
			one_only = int.Parse(data[i++]);
			// The book open time column is optional. With only the eleven required columns,
			// book_open_time stays 0; otherwise Amazing.TimeUtil.ToUnixTime converts the twelfth
			// cell.
			if (data.Length > i) {
				book_open_time = Amazing.TimeUtil.ToUnixTime(data[i++]);
			}
        }

        public int item_id { get; private set; }
        public int rarity { get; private set; }
        public string name { get; private set; }
		string _description;
		public string description {
			get { 
				// Replaces each two-character backslash-n with a newline on every read; the stored
				// text is unchanged.
				return _description.Replace("\\n", "\n");
			}
			private set {
				_description = value;
			}
		}
		public int allavo { get; private set; }
		public int shoot { get; private set; }
		public int dribble { get; private set; }
		public int pass { get; private set; }
		public int defense { get; private set; }
		public int favorite_chara_id { get; private set; }
		public int one_only { get; private set; }
		public long book_open_time { get; private set; }
    }
}
