/*
 * Holds one event map space row parsed from tab-split tokens.
 */
namespace Allavo.Data.Master
{
    public class MasterEventMapRecord
    {
        /// <summary>
        /// Reads seven columns by position. space_effect stays raw text; the rest go through
        /// int.Parse and throw FormatException on non-numeric cells.
        /// </summary>
        public MasterEventMapRecord(string[] data)
        {
			chara_id = int.Parse(data[0]);
            depth_index = int.Parse(data[1]);
			height_index = int.Parse(data[2]);
			space_kind = int.Parse(data[3]);
			space_effect = data[4];
			consume_emp = int.Parse(data[5]);
			unlock_condition_story = int.Parse(data[6]);
        }

		public int chara_id { get; private set; }
		public int depth_index { get; private set; }
		public int height_index { get; private set; }
		public int space_kind { get; private set; }
		public string space_effect { get; private set; }
		public int consume_emp { get; private set; }
		public int unlock_condition_story { get; private set; }
    }
}
