/*
 * Holds one key item row parsed from eight tab-split columns. Description and conditions are
 * exposed with escaped line breaks turned into real newlines.
 */
using System;

namespace Allavo.Data.Master
{
    public class MasterKeyItemRecord
    {
        public MasterKeyItemRecord(string[] data)
        {
			// name, description and conditions stay text; the other five columns go through
			// int.Parse and throw FormatException if not numeric.
			item_id = int.Parse(data[0]);
            name = data[1];
            description = data[2];
			conditions = data[3];
			part = int.Parse(data[4]);
			chapter = int.Parse(data[5]);
			chara_id = int.Parse(data[6]);
			costume_id = int.Parse(data[7]);
        }

        public int item_id { get; private set; }
        public string name { get; private set; }
		string _description;
		public string description {
			get { 
				// This getter and the conditions getter both replace backslash-n with a newline on
				// each read and leave the stored value raw.
				return _description.Replace("\\n", "\n");
			}
			private set {
				_description = value;
			}
		}
		string _conditions;
		public string conditions {
			get {
				return _conditions.Replace("\\n", "\n");
			}
			private set {
				_conditions = value;
			}
		}
		public int part { get; private set; }
		public int chapter { get; private set; }
		public int chara_id { get; private set; }
		public int costume_id { get; private set; }
    }
}
