/*
 * Builds a lookup of manga performance rows from tab-separated text whose first line is a header.
 * Each row becomes a MasterMangaPerformanceRecord and is filed under a numeric key that
 * GenerateKey packs from four of its columns. Find rebuilds the key from its arguments the same
 * way, so both sides must go through GenerateKey.
 */
using System.Collections.Generic;

namespace Allavo.Data.Master
{
    public class MasterMangaPerformance
    {
        private Dictionary<int,MasterMangaPerformanceRecord> _records = new Dictionary<int, MasterMangaPerformanceRecord>();

        public MasterMangaPerformance(string text)
        {
            this.Parse(text);
        }

        private void Parse(string text)
        {
            text = text.TrimEnd(new char[]{'\n'});
            
            string[] lines = text.Split(new string[]{"\n"},System.StringSplitOptions.None);
            for(int index = 1; index < lines.Length;index++)
            {
                string[] data = lines[index].Split('\t');

                MasterMangaPerformanceRecord record = new MasterMangaPerformanceRecord(data);
                int key = this.GenerateKey(record.MangaType,record.IsFailed,record.Kind,record.Variation);

                this._records.Add(key,record);
            }
        }

        public int GenerateKey(int mangaType,int isFailed,int kind,int variation)
        {
            // Example: mangaType 3, isFailed 1, kind 5 and variation 12 give "310512". The
            // two-digit padding keeps keys apart only while kind and variation stay below 100 and
            // isFailed is one digit.
            string str = string.Format("{0}{1}{2:D2}{3:D2}",mangaType,isFailed,kind,variation);
            int key = int.Parse(str);
            return key;
        }

        public MasterMangaPerformanceRecord Find(int mangaType,int isFailed,int kind,int variation)
        {
            int key = GenerateKey(mangaType,isFailed,kind,variation);

            return this._records[key];

        }

    }
}
