/*
 * Parses a tab-separated master table of face offsets per costume into a dictionary keyed by
 * costume id. The first line is a header and is skipped, as are empty lines. Every other line
 * needs at least three integer columns.
 */
namespace Allavo.Data.Master
{
    using System.Collections.Generic;

    public class MasterAdvFacePos
    {

        Dictionary<int, MasterAdvFacePosRecord> _records = new Dictionary<int, MasterAdvFacePosRecord>();

        public MasterAdvFacePos(string text)
        {
            Parse(text);
        }

        private void Parse(string text)
        {
            string[] lines = text.Split(new string[] { "\n" }, System.StringSplitOptions.None);

            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i] == string.Empty) continue;

                string[] r = lines[i].Split('\t');
                var record = new MasterAdvFacePosRecord(r);
                // A repeated costume id makes Dictionary.Add throw, which aborts the whole parse.
                _records.Add(record.Costume_id, record);
            }
        }

        public MasterAdvFacePosRecord Find(int CostumeId)
        {
            // Throws KeyNotFoundException for a costume id that is not in the table.
            return _records[CostumeId];
        }

        


        public Dictionary<int, MasterAdvFacePosRecord> FindAll()
        {
            // Returns the internal dictionary itself, so a caller's changes affect later Find
            // calls.
            return _records;
        }
    }




    public class MasterAdvFacePosRecord
    {

        public MasterAdvFacePosRecord(string[] data)
        {
            // Columns are costume id, then X and Y offsets; any extra columns are ignored.
            Costume_id = int.Parse(data[0]);
            offsetX = int.Parse(data[1]);
            offsetY = int.Parse(data[2]);
        }

        public int Costume_id { get; private set; }
        public int offsetX { get; private set; }
        public int offsetY { get; private set; }
    }

}
