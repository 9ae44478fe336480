/*
 * Stores cut-in text rows from tab-separated text, with the header skipped, under a key packed
 * from CostumeId and MessageIndex. It also keeps one CostumeId entry per row in _counts. Find
 * looks a row up by the same key, and CountIndex scans _counts to report how many rows a costume
 * has.
 */
using System.Collections.Generic;

namespace Allavo.Data.Master
{
    public class MasterSoccerCutInText
    {
        private Dictionary<int, MasterSoccerCutInTextRecord> _records = new Dictionary<int, MasterSoccerCutInTextRecord>();
        private List<int> _counts = new  List<int>();
        public MasterSoccerCutInText(string text)
        {   
            this.Parse(text);
        }

        private void Parse(string text)
        {
            text = text.TrimEnd(new char[]{'\n'});
            
            string[] lines = text.Split(new string[] { "\n" }, System.StringSplitOptions.None);
            for (int index = 1; index < lines.Length; index++)
            {
                string[] data = lines[index].Split('\t');

                MasterSoccerCutInTextRecord record = new MasterSoccerCutInTextRecord(data);
                int key = this.GenerateKey(record.CostumeId, record.MessageIndex);

                this._records.Add(key, record);
                this._counts.Add(record.CostumeId);
            }
        }

        private int GenerateKey(int costumeId, int index)
        {
            // Example: costume 12 and index 3 give 1203; keys stay distinct only while index is
            // between 0 and 99.
            int key = costumeId * 100 + index;
            return key;
        }

        public MasterSoccerCutInTextRecord Find(int costumeId, int index)
        {
            int key = this.GenerateKey(costumeId, index);
            // An unknown pair throws KeyNotFoundException.
            return this._records[key];
        }

        public int CountIndex(int costumeId)
        {
            int count = 0;

            // A linear pass over every row on each call.
            for(int index = 0; index < this._counts.Count; index++)
            {
                if(this._counts[index] == costumeId)
                {
                    count++;
                }
            }

            return count;
        }
    }
}
