/*
 * Parses the tab-separated challenge master into records keyed by challengeId, with lookups by id,
 * condition id and challenge type. The first line is a header. Trailing newlines are trimmed
 * first, so the last split line is not empty.
 */
namespace Allavo.Data.Master
{
    using System.Collections.Generic;

    public class MasterChallenge
    {

        Dictionary<int, MasterChallengeRecord> _records = new Dictionary<int, MasterChallengeRecord>();

        public MasterChallenge(string text)
        {
            Parse(text);
        }

        private void Parse(string text)
        {
            // 末尾にある改行だけを0回以上削除する
            text = text.TrimEnd(new char[] { '\n' });
            
            // Only '\n' separates lines. A blank line between records is not skipped, and its
            // empty first column makes int.Parse throw FormatException.
            string[] lines = text.Split(new string[] { "\n" }, System.StringSplitOptions.None);

            for (int i = 1; i < lines.Length; i++)
            {
                string[] r = lines[i].Split('\t');
                var record = new MasterChallengeRecord(r);
                // A duplicate challengeId throws from Dictionary.Add.
                _records.Add(record.challengeId, record);
            }
        }

        /// <summary>
        /// Packs an id and a type into one key: id 12, type 3 gives 12003. Keys stay distinct only
        /// while type is between 0 and 999, and ids of 2,147,484 or more overflow int.
        /// </summary>
        public int GenerateKey(int id, int type)
        {
            return id * 1000 + type;
        }

        public Dictionary<int, MasterChallengeRecord> FindAll()
        {
            return _records;
        }

        public MasterChallengeRecord Find(int challengeId)
        {
            // Throws KeyNotFoundException when the id is missing.
            return _records[challengeId];
        }

        /// <summary>
        /// Scans every record and returns a new list, empty when nothing matches, in the
        /// dictionary's enumeration order.
        /// </summary>
        public List<MasterChallengeRecord> FindByConditionId(int challengeConditionId)
        {
            var records = new List<MasterChallengeRecord>();
            var keys = _records.Keys;
            foreach (var key in keys)
            {
                if (_records[key].challengeConditionId == challengeConditionId)
                {
                    records.Add(_records[key]);
                }
            }
            return records;
        }

        /// <summary>
        /// Same scan by challengeType, e.g. CHALLENGE_TYPE_DAILY (1) or CHALLENGE_TYPE_WEEKLY (2).
        /// </summary>
        public List<MasterChallengeRecord> FindByChallengeType(int challengeType)
        {
            var records = new List<MasterChallengeRecord>();
            var keys = _records.Keys;
            foreach (var key in keys)
            {
                if (_records[key].challengeType == challengeType)
                {
                    records.Add(_records[key]);
                }
            }
            return records;
        }

    }


    public class MasterChallengeRecord
    {
        /// <summary>
        /// Values found in the challengeType column.
        /// </summary>
        public const int CHALLENGE_TYPE_DAILY = 1;
        public const int CHALLENGE_TYPE_WEEKLY = 2;

        /// <summary>
        /// Expects eleven columns in this fixed order; the start and end dates are kept as raw
        /// strings and not parsed.
        /// </summary>
        public MasterChallengeRecord(string[] data)
        {
            challengeId = int.Parse(data[0]);
            challengeType = int.Parse(data[1]);
            eventId = int.Parse(data[2]);
            challengeTypeText = data[3];
            challengeConditionId = int.Parse(data[4]);
            challengeConditionValue = int.Parse(data[5]);
            objectType = int.Parse(data[6]);
            objectId = int.Parse(data[7]);
            objectNum = int.Parse(data[8]);
            startDate = data[9];
            endDate = data[10];
        }

        public int challengeId { get; private set; }
        public int challengeType { get; private set; }
        public int eventId { get; private set; }
        public string challengeTypeText { get; private set; }
        public int challengeConditionId { get; private set; }
        public int challengeConditionValue { get; private set; }
        public int objectType { get; private set; }
        public int objectId { get; private set; }
        public int objectNum { get; private set; }
        public string startDate { get; private set; }
        public string endDate { get; private set; }
    }

}
