/*
 * Indexes special skill rows by event_id and then by skill_id, parsed from tab-separated text with
 * a header line. Each row is first wrapped in its own RecordSkillData. The first row of an event
 * keeps its wrapper as the event's group; later rows for that event are copied into the existing
 * group, and their wrapper is dropped. Find checks both levels and returns null on any miss.
 */
using System.Collections.Generic;

namespace Allavo.Data.Master
{
    public class MasterSkillSpecial
    {
		private class RecordSkillData
		{
			private int _eventId;

			private Dictionary<int,MasterSkillSpecialRecord> _records = new Dictionary<int, MasterSkillSpecialRecord>();

			public RecordSkillData(string[] data)
			{
				MasterSkillSpecialRecord record = new MasterSkillSpecialRecord(data);
				_records.Add(record.skill_id, record);
				// A group's event_id is fixed by the row that created it, and it is also that
				// group's key in the outer dictionary.
				_eventId = record.event_id;
			}

			public Dictionary<int,MasterSkillSpecialRecord> records
			{
				get
				{
					return _records;
				}
			}

			public int event_id
			{
				get
				{
					return _eventId;
				}
			}
		}

        private Dictionary<int,RecordSkillData> _records = new Dictionary<int, RecordSkillData>();

        public MasterSkillSpecial(string text)
        {
			this.Parse(text);
        }

        private void Parse(string text)
        {
            text = text.TrimEnd(new char[]{'\n'});

            string[] lines = text.Split(new string[]{"\n"},System.StringSplitOptions.None);
            for (int i = 1; i < lines.Length; i++)
            {
				string[] data = lines[i].Split('\t');

                RecordSkillData record = new RecordSkillData(data);

                if (this._records.ContainsKey(record.event_id))
                {
                    foreach (KeyValuePair<int,MasterSkillSpecialRecord> pair in record.records)
                    {
                        // A skill_id already present in the event's group makes Add throw
                        // ArgumentException.
                        this._records[record.event_id].records.Add(pair.Key, pair.Value);
                    }
                }
                else
                {
                    this._records.Add(record.event_id, record);
                }
            }
        }

		public MasterSkillSpecialRecord Find(int eventId , int skillId)
		{
			if (!_records.ContainsKey(eventId))
			{
				return MasterSkillSpecialRecord.NullMasterSkillRecord;
			}
			if (!_records[eventId].records.ContainsKey(skillId))
			{
				return MasterSkillSpecialRecord.NullMasterSkillRecord;
			}
			return _records[eventId].records[skillId];
		}
    }
}
