/*
 * Builds a lookup of map spaces from tab-separated text, keyed by one int packed from character,
 * target character, depth and height. The constructor parses the text once. Find packs its
 * arguments the same way Parse does, so the two keys line up. FindCharaIdAndTargetCharaId scans
 * every row instead of using the key.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterAllavoMapChara
	{
		Dictionary<int, MasterAllavoMapCharaRecord> _records = new Dictionary<int, MasterAllavoMapCharaRecord>();
		public MasterAllavoMapChara(string text)
		{
			Parse(text);
		}

		void Parse(string text)
		{
			// Trailing newlines are trimmed so the split leaves no empty last row. An empty row
			// elsewhere reaches int.Parse and throws FormatException.
			text = text.TrimEnd('\n');
			string[] lines = text.Split(new string[] {"\n"}, StringSplitOptions.None);
			// Row 0 is the header and is skipped.
			for (int i = 1; i < lines.Length; i++) {
				string[] token = lines[i].Split('\t');
				MasterAllavoMapCharaRecord record = new MasterAllavoMapCharaRecord(token);
				int key = GenerateKey(record.chara_id, record.target_chara_id, record.depth_index, record.height_index);
				// Add throws ArgumentException when two rows pack to the same key.
				_records.Add(key, record);
			}
		}

		/// <returns>The key.</returns>
		public int GenerateKey(int charaId, int targetCharaId, int depthIndex, int heightInex)
		{
			// Each part is zero-padded to its width and the digits are joined: (3, 12, 5, 2) gives
			// "0312052", parsed as 312052. Parts must be non-negative and fit their width for keys
			// to stay distinct.
			string str = string.Format("{0:D2}{1:D2}{2:D2}{3:D1}", charaId, targetCharaId, depthIndex, heightInex);
			int key = int.Parse(str);
			return key;
		}

		public MasterAllavoMapCharaRecord Find(int charaId, int targetCharaId, int depthIndex, int heightIndex)
		{
			int key = GenerateKey(charaId, targetCharaId, depthIndex, heightIndex);
			// Returns null rather than throwing when no row has this key.
			if (_records.ContainsKey(key)) {
				return _records[key];
			}
			return null;
		}

		public List<MasterAllavoMapCharaRecord> FindCharaIdAndTargetCharaId(int charaId, int targetCharaId)
		{
			List<MasterAllavoMapCharaRecord> recordList = new List<MasterAllavoMapCharaRecord>();
			// Linear scan of every record, in the dictionary's enumeration order. An empty list
			// means no match.
			foreach (var kvp in _records) {
				if (kvp.Value.chara_id == charaId && kvp.Value.target_chara_id == targetCharaId) {
					recordList.Add(kvp.Value);
				}
			}
			return recordList;
		}
	}
}
