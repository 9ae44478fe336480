/*
 * Loads one release_cg string per scenario id from tab-separated text, skipping the header row.
 * Find answers with the matching record, or null when the id has none.
 */
using System.Collections.Generic;

namespace Allavo.Data.Master
{
    public class MasterScenarioCG
    {
        private Dictionary<int, MasterScenarioCGRecord> _records = new Dictionary<int, MasterScenarioCGRecord>();

        public MasterScenarioCG(string text)
        {
            this.Parse(text);
        }

        private void Parse(string text)
        {
            // Without this trim, a final newline would leave an empty line whose int.Parse throws
            // FormatException.
            text = text.TrimEnd(new char[]{'\n'});

            string[] lines = text.Split(new string[] { "\n" }, System.StringSplitOptions.None);
            for (int index = 1; index < lines.Length; index++)
            {
                string[] data = lines[index].Split('\t');

                MasterScenarioCGRecord record = new MasterScenarioCGRecord(data);

                // A scenario id listed twice makes Add throw ArgumentException.
                this._records.Add(record.scenario_id, record);
            }
        }

        public MasterScenarioCGRecord Find(int scenarioId)
        {
            if(!_records.ContainsKey(scenarioId))
            {
                return null;
            }
            return this._records[scenarioId];
        }
    }
}
