/*
 * Maps a split row by position: column 0 is parsed as scenario_id, and column 1 is kept as the
 * release_cg text.
 */
namespace Allavo.Data.Master
{
    public class MasterScenarioCGRecord
    {
        public int scenario_id { get; private set; }
        public string release_cg { get; private set; }

        public MasterScenarioCGRecord(string[] data)
        {
            this.scenario_id = int.Parse(data[0]);
            this.release_cg = data[1];
        }
    }
}
