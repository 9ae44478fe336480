/*
 * Holds one row of a tab-separated table as read-only values. The constructor takes the row
 * already split into fields and maps fields 0 to 9 by position, in declaration order. Every field
 * except space_effect goes through int.Parse.
 */
namespace Allavo.Data.Master
{
    public class MasterAllavoMapCostumeRecord
    {
        public int chara_id{ get; private set; }
        public int target_costume_id{ get; private set; }
        public int depth_index{ get; private set; }
        public int height_index{ get; private set; }
        public int space_kind{ get; private set; }
        public string space_effect{ get; private set; }
        public int consume_mp{ get; private set; }
        public int unlock_condition_allavo{ get; private set; }
        public int unlock_condition_story{ get; private set; }
        public int unlock_condition_costume{ get; private set; }

        /// <summary>
        /// A row with fewer than ten fields throws IndexOutOfRangeException, and a non-numeric
        /// value in an int column throws FormatException.
        /// </summary>
        public MasterAllavoMapCostumeRecord(string[] data)
        {
            chara_id = int.Parse(data[0]);
            target_costume_id = int.Parse(data[1]);
            depth_index = int.Parse(data[2]);
            height_index = int.Parse(data[3]);
            space_kind = int.Parse(data[4]);
            space_effect = data[5];
            consume_mp = int.Parse(data[6]);
            unlock_condition_allavo = int.Parse(data[7]);
            unlock_condition_story = int.Parse(data[8]);
            unlock_condition_costume = int.Parse(data[9]);
        }
    }
}
