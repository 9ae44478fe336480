/*
 * Holds one formation's shoot, dribble, pass and defense values, parsed from tab-split tokens.
 */
namespace Allavo.Data.Master
{
    public class MasterFormationParamRecord
    {
        /// <summary>
        /// Reads five columns by position, each through int.Parse, so a non-numeric cell throws
        /// FormatException.
        /// </summary>
        public MasterFormationParamRecord(string[] data)
        {
            FormationId = int.Parse(data[0]);
            Shoot = int.Parse(data[1]);
            Dribble = int.Parse(data[2]);
            Pass = int.Parse(data[3]);
            Defense = int.Parse(data[4]);
        }

        public int FormationId { get; private set; }
        public int Shoot { get; private set; }
        public int Dribble { get; private set; }
        public int Pass { get; private set; }
        public int Defense { get; private set; }
    }
}
