/*
 * Loads costume rows from tab-separated text into a dictionary keyed by costumeId. It offers
 * lookups by ID, by character, by bench skill and for the book view. The book view filters records
 * by their open time and can sort them. Two helpers pack a character ID, month and number into one
 * integer key and read the character ID back out.
 */
using System;
using System.Collections.Generic;
using Allavo.Domain.Core;

namespace Allavo.Data.Master
{
	public class MasterCostume
	{
		private Dictionary<int, MasterCostumeRecord> _records = new Dictionary<int, MasterCostumeRecord>();
		
		public MasterCostume(string text)
		{
			this.Parse(text);
		}
		
		private void Parse(string text)
		{

			// Hack: 後ろに改行が二つある
			text = text.TrimEnd('\n');
			
			string[] lineList = text.Split(new string[]{ "\n" }, System.StringSplitOptions.None);
			// With trailing newlines trimmed, this loop does not skip blank lines, so every line
			// after the header must be a full row. An empty text gives one element and adds
			// nothing.
			for(int i = 1; i < lineList.Length; i++){
				
				string[] data = lineList[i].Split('\t');
				
				MasterCostumeRecord record = new MasterCostumeRecord(data);
				
				this._records.Add(record.costumeId, record);
			}
		}

		/** 仮コスチュームのキーを作る */
		public int GeneratKey(int charaId, int month, int no){
			// Example: charaId 12, month 4, no 3 gives 120000 + 400 + 3 = 120403. The month and no
			// parts stay separate only while month * 100 + no is below 10000.
			return charaId * 10000 + month * 100 + no;
		}

		/** 仮コスチュームのキーからキャラクタIDを取り出す */
		public int ExtractCharaIdFromKey(int key){
			// Integer division drops the month and number parts, so 120403 / 10000 gives 12. This
			// holds only for keys built by GeneratKey within its range.
			return key / 10000;
		}

		public MasterCostumeRecord Find(int costumeId)
		{
			return this._records[costumeId];
		}
		
		
		/// <summary>
		/// Scans every record, and the result follows dictionary enumeration order.
		/// </summary>
		public List<MasterCostumeRecord> FindByCharaId(int charaId)
		{
			List<MasterCostumeRecord> list = new List<MasterCostumeRecord>();
			Dictionary<int, MasterCostumeRecord>.KeyCollection keyColl = this._records.Keys;
			foreach(int key in keyColl)
			{
				if(this._records[key].charaId == charaId)
				{
					list.Add(this._records[key]);
				}
			}
			return list;
		}

		/// <summary>
		/// Returns the first match in dictionary enumeration order, or null when no costume uses
		/// that bench skill.
		/// </summary>
		public MasterCostumeRecord FindByBenchSkillId(int skillId){
			Dictionary<int, MasterCostumeRecord>.KeyCollection keyColl = this._records.Keys;
			foreach(int key in keyColl)
			{
				if(this._records[key].benchSkillId == skillId)
				{
					return this._records[key];
				}
			}
			return null;
		}
		
		/** 図鑑のコスチュームはとれるか */
		public List<MasterCostumeRecord> FindBook(bool isSort)
        {
            List<MasterCostumeRecord> list = new List<MasterCostumeRecord>();

            foreach (MasterCostumeRecord record in this._records.Values)
            {
                // A record is kept only when TimeUtil accepts its bookOpenTime, with -1 passed for
                // both other arguments.
                if (Amazing.TimeUtil.IsTimeOfBetween(record.bookOpenTime, -1, -1))
                {
                    list.Add(record);
                }
            }

            if (isSort)
            {
                // Sorts by charaId ascending, then by bookOpenTime, then by costumeId. Equal keys
                // fall through to the next comparison.
                list.Sort((a, b) =>
                {
                    if (a.charaId != b.charaId)
                        return a.charaId - b.charaId;
                    
                    if (a.bookOpenTime != b.bookOpenTime)
                        return (int)(a.bookOpenTime - b.bookOpenTime);

                    return a.costumeId - b.costumeId;
                });
            }
            return list;
        }

		/// <summary>
		/// Returns the live dictionary, so any change a caller makes alters the master table.
		/// </summary>
		public Dictionary<int, MasterCostumeRecord> FindAll()
		{
			return this._records;
		}
	}
}
