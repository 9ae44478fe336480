/*
 * Parses the tab-separated challenge text master into title, description and unit records. They
 * are keyed by challengeConditionId, the field that MasterChallenge.FindByConditionId filters on.
 * The header line is skipped and trailing newlines are trimmed, so the last line is not empty.
 */
namespace Allavo.Data.Master
{
    using System.Collections.Generic;

    public class MasterChallengeText
    {

        Dictionary<int, MasterChallengeTextRecord> _records = new Dictionary<int, MasterChallengeTextRecord>();

        public MasterChallengeText(string text)
        {
            Parse(text);
        }

        private void Parse(string text)
        {
            // 末尾にある改行だけを0回以上削除する
            text = text.TrimEnd(new char[] { '\n' });

            string[] lines = text.Split(new string[] { "\n" }, System.StringSplitOptions.None);

            for (int i = 1; i < lines.Length; i++)
            {
                string[] r = lines[i].Split('\t');
                var record = new MasterChallengeTextRecord(r);
                // A duplicate condition id throws from Dictionary.Add and aborts the parse.
                _records.Add(record.challengeConditionId, record);
            }
        }

        public Dictionary<int, MasterChallengeTextRecord> FindAll()
        {
            return _records;
        }

        public MasterChallengeTextRecord Find(int challengeConditionId)
        {
            // Throws KeyNotFoundException when the condition id is missing.
            return _records[challengeConditionId];
        }

    }


    public class MasterChallengeTextRecord
    {
        private string _description;

        public MasterChallengeTextRecord(string[] data)
        {
            challengeConditionId = int.Parse(data[0]);
            title = data[1];
            description = data[2];
            unit = data[3];
        }

        public int challengeConditionId { get; private set; }
        public string title { get; private set; }

        public string description { 
            get { 
                // The table stores line breaks as a backslash followed by n, and each read
                // converts them: Win\nonce comes back as Win and once on two lines. The stored
                // text is unchanged, and title and unit get no conversion.
                return _description.Replace("\\n", "\n");
            }
            private set { _description = value;}
        }
        public string unit { get; private set; }
    }

}
