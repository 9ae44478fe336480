/*
 * Holds one formation row: name, description, eleven position types and three skill positions.
 * Helpers return the types and skill positions as arrays or test whether a value is a skill
 * position.
 */
namespace Allavo.Data.Master
{
    public class MasterFormationRecord
    {
        /// <summary>
        /// Columns by position: 0 is the id, 1 the name and 2 the description as text, 3 to 13 the
        /// eleven position types, and 14 to 16 the three skill positions. A short row throws
        /// IndexOutOfRangeException.
        /// </summary>
        public MasterFormationRecord(string[] data)
        {
            FormationId = int.Parse(data[0]);
            FormationName = data[1];
            Description = data[2];
            PositionType1 = int.Parse(data[3]);
            PositionType2 = int.Parse(data[4]);
            PositionType3 = int.Parse(data[5]);
            PositionType4 = int.Parse(data[6]);
            PositionType5 = int.Parse(data[7]);
            PositionType6 = int.Parse(data[8]);
            PositionType7 = int.Parse(data[9]);
            PositionType8 = int.Parse(data[10]);
            PositionType9 = int.Parse(data[11]);
            PositionType10 = int.Parse(data[12]);
            PositionType11 = int.Parse(data[13]);
            SkillPosition1 = int.Parse(data[14]);
            SkillPosition2 = int.Parse(data[15]);
            SkillPosition3 = int.Parse(data[16]);
        }

        public int FormationId { get; private set; }
        public string FormationName { get; private set; }
        public string Description { get; private set; }
        public int PositionType1 { get; private set; }
        public int PositionType2 { get; private set; }
        public int PositionType3 { get; private set; }
        public int PositionType4 { get; private set; }
        public int PositionType5 { get; private set; }
        public int PositionType6 { get; private set; }
        public int PositionType7 { get; private set; }
        public int PositionType8 { get; private set; }
        public int PositionType9 { get; private set; }
        public int PositionType10 { get; private set; }
        public int PositionType11 { get; private set; }
        public int SkillPosition1 { get; private set; }
        public int SkillPosition2 { get; private set; }
        public int SkillPosition3 { get; private set; }

        public int[] SkillPositions()
        {
            // Builds a new three-element array on each call, so callers may modify it without
            // affecting the record.
            int[] positions = new int[] {
                SkillPosition1,
                SkillPosition2,
                SkillPosition3,
            };

            return positions;
        }

        public int[] PositionTypes()
        {
            // Builds a new eleven-element array per call, with index 0 holding PositionType1
            // through index 10 holding PositionType11.
            int[] types = new int[] {
                PositionType1,
                PositionType2,
                PositionType3,
                PositionType4,
                PositionType5,
                PositionType6,
                PositionType7,
                PositionType8,
                PositionType9,
                PositionType10,
                PositionType11,
            };

            return types;
        }

        public bool IsSkillPosition(int position)
        {
            // True when the value equals any of the three skill positions: with skill positions 2,
            // 5 and 9, IsSkillPosition(5) is true and IsSkillPosition(4) is false.
            if (SkillPosition1 == position || SkillPosition2 == position || SkillPosition3 == position) {
                return true;
            }
            return false;
        }
    }
}
