/*
 * Builds a lookup of costume map spaces from tab-separated text, keyed by a long packed from
 * character, costume, depth and height. Parse runs once from the constructor over the rows after
 * the header. Find packs its arguments the same way to reach the stored key, while
 * FindCharaIdAndTargetCharaId scans every row.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterAllavoMapCostume
	{
		Dictionary<long, MasterAllavoMapCostumeRecord> _records = new Dictionary<long, MasterAllavoMapCostumeRecord>();
		public MasterAllavoMapCostume(string text)
		{
			Parse(text);
		}

		void Parse(string text)
		{
			text = text.TrimEnd('\n');
			string[] lines = text.Split(new string[] {"\n"}, StringSplitOptions.None);
			for (int i = 1; i < lines.Length; i++) {
				string[] token = lines[i].Split('\t');
				MasterAllavoMapCostumeRecord record = new MasterAllavoMapCostumeRecord(token);
				long key = GenerateKey(record.chara_id, record.target_costume_id, record.depth_index, record.height_index);
				// A repeated key keeps the first row and silently drops later ones, where a plain
				// Add would throw.
				if (_records.ContainsKey(key)) {
					continue;
				}
				_records.Add(key, record);
			}
		}

		/// <returns>The key.</returns>
		public long GenerateKey(int charaId, int targetCostumeId, int depthIndex, int heightInex)
		{
			// Widths 2+6+2+1 give eleven digits, beyond int range, hence long: (3, 120045, 5, 2)
			// gives "03120045052", parsed as 3120045052.
			string str = string.Format("{0:D2}{1:D6}{2:D2}{3:D1}", charaId, targetCostumeId, depthIndex, heightInex);
			long key = long.Parse(str);
			return key;
		}

		public MasterAllavoMapCostumeRecord Find(int charaId, int targetCostumeId, int depthIndex, int heightIndex)
		{
			long key = GenerateKey(charaId, targetCostumeId, depthIndex, heightIndex);
			if (_records.ContainsKey(key)) {
				return _records[key];
			}
			// Returns null when the key is absent.
			return null;
		}

		public List<MasterAllavoMapCostumeRecord> FindCharaIdAndTargetCharaId(int charaId, int costumeId)
		{
			List<MasterAllavoMapCostumeRecord> recordList = new List<MasterAllavoMapCostumeRecord>();
			// The second argument is compared with target_costume_id. Results come in dictionary
			// enumeration order, and an empty list means no match.
			foreach (var kvp in _records) {
				if (kvp.Value.chara_id == charaId && kvp.Value.target_costume_id == costumeId) {
					recordList.Add(kvp.Value);
				}
			}
			return recordList;
		}
	}
}
