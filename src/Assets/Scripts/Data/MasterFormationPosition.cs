/*
 * Loads per-formation position rows from tab-separated text into a dictionary keyed by
 * FormationId. The constructor parses every row after the header.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
    public class MasterFormationPosition
    {
        Dictionary<int, MasterFormationPositionRecord> _records = new Dictionary<int, MasterFormationPositionRecord>();
        public MasterFormationPosition(string text)
        {
            Parse(text);
        }

        void Parse(string text)
        {
            text = text.TrimEnd('\n');
            string[] lines = text.Split(new string[] {"\n"}, StringSplitOptions.None);
            for (int i = 1; i < lines.Length; i++) {
                string[] token = lines[i].Split('\t');
                MasterFormationPositionRecord record = new MasterFormationPositionRecord(token);
                // A repeated FormationId makes Add throw.
                _records.Add(record.FormationId, record);
            }
        }

        public MasterFormationPositionRecord Find(int formationId)
        {
            // Throws KeyNotFoundException for an unknown id.
            return _records[formationId];
        }
    }
}
