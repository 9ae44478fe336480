/*
 * Loads formation parameter rows from tab-separated text into a dictionary keyed by FormationId,
 * parsed once in the constructor after the header row.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
    public class MasterFormationParam
    {
        Dictionary<int, MasterFormationParamRecord> _records = new Dictionary<int, MasterFormationParamRecord>();
        public MasterFormationParam(string text)
        {
            Parse(text);
        }

        void Parse(string text)
        {
            text = text.TrimEnd('\n');
            string[] lines = text.Split(new string[] {"\n"}, StringSplitOptions.None);
            for (int i = 1; i < lines.Length; i++) {
                string[] token = lines[i].Split('\t');
                MasterFormationParamRecord record = new MasterFormationParamRecord(token);
                // A repeated FormationId makes Add throw.
                _records.Add(record.FormationId, record);
            }
        }

        public MasterFormationParamRecord Find(int formationId)
        {
            // Throws KeyNotFoundException for an unknown id.
            return _records[formationId];
        }
    }
}
