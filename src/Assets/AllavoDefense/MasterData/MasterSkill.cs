/*
 * Builds a skill lookup from tab-separated text, keyed by SkillId, with the header skipped. Find
 * falls back to the shared MasterSkillRecord.NullMasterSkillRecord for unknown ids. FindBook picks
 * the rows that pass TimeUtil.IsTimeOfBetween on BookOpenTime and can sort them. FindAll returns
 * the dictionary itself.
 */
using System.Collections.Generic;
using Amazing;

namespace Allavo.Data.Master
{
    public class MasterSkill
    {
        private Dictionary<int,MasterSkillRecord> _records = new Dictionary<int, MasterSkillRecord>();

        public MasterSkill(string text)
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

                MasterSkillRecord record = new MasterSkillRecord(data);

                this._records.Add(record.SkillId, record);
            }
        }

        public MasterSkillRecord Find(int skillId)
        {
            if (!_records.ContainsKey(skillId))
            {
                // Every caller gets this same fallback instance, with all numeric properties at 0.
                return MasterSkillRecord.NullMasterSkillRecord;
            }
            return this._records[skillId];
        }

		public List<MasterSkillRecord> FindBook(bool isSort)
		{
			List<MasterSkillRecord> list = new List<MasterSkillRecord>();
			foreach(MasterSkillRecord record in this._records.Values)
			{
				// Rows with SkillId 0 are left out even when their time check passes.
				if(record.SkillId == 0)
				{
					continue;
				}
				if(! TimeUtil.IsTimeOfBetween(record.BookOpenTime, -1, -1))
				{
					continue;
				}
				list.Add(record);
			}
			if(isSort)
			{
				// Sort keys in order: CharaId, Rarity, Type, BookOpenTime, then SkillId, each
				// ascending.
				list.Sort((MasterSkillRecord a, MasterSkillRecord b) => {
					if(a.CharaId != b.CharaId)
					{	
						return a.CharaId - b.CharaId;
					}	
					if(a.Rarity != b.Rarity)
					{	
						return a.Rarity - b.Rarity;
					}	
					if(a.Type != b.Type)
					{	
						return a.Type - b.Type;
					}	
					if(a.BookOpenTime != b.BookOpenTime)
					{	
						return (int)(a.BookOpenTime - b.BookOpenTime);
					}	
					return a.SkillId - b.SkillId;
				});
			}
			return list;
		}
			
		public Dictionary<int,MasterSkillRecord> FindAll()
        {
			return this._records;
        }
    }
}
