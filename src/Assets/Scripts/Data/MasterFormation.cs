/*
 * Loads formation rows from tab-separated text into a dictionary by FormationId. It also records
 * each id in a list in file row order, so GetFormationIdList can return them in that order.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
    public class MasterFormation
    {
        Dictionary<int, MasterFormationRecord> _records = new Dictionary<int, MasterFormationRecord>();
        List<int> _formationIdList = new List<int>();
        public MasterFormation(string text)
        {
            Parse(text);
        }

        void Parse(string text)
        {
            text = text.TrimEnd('\n');
            string[] lines = text.Split(new string[] {"\n"}, StringSplitOptions.None);
            for (int i = 1; i < lines.Length; i++) {
                string[] token = lines[i].Split('\t');
                MasterFormationRecord record = new MasterFormationRecord(token);
                _records.Add(record.FormationId, record);
                // Runs after Add, so a duplicate id throws before reaching the list and the list
                // never holds repeats.
                _formationIdList.Add(record.FormationId);
            }
        }

        public MasterFormationRecord Find(int formationId)
        {
            // Throws KeyNotFoundException for an unknown id.
            return _records[formationId];
        }

        public List<int> GetFormationIdList()
        {
            // Returns the stored list itself, not a copy, so changes made through it are seen by
            // later calls.
            return _formationIdList;
        }
    }
}
