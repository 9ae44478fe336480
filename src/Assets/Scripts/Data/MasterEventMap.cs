/*
 * Builds a lookup of event map spaces from tab-separated text, keyed by character, depth and
 * height packed into one int. The constructor parses the rows after the header. Find repacks its
 * arguments the same way and returns null on a miss. FindCharaIds walks every row to collect
 * distinct character ids.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterEventMap
	{
		Dictionary<int, MasterEventMapRecord> _records = new Dictionary<int, MasterEventMapRecord>();
		public MasterEventMap(string text)
		{
			Parse(text);
		}

		void Parse(string text)
		{
			text = text.TrimEnd('\n');
			string[] lines = text.Split(new string[] {"\n"}, StringSplitOptions.None);
			for (int i = 1; i < lines.Length; i++) {
				string[] token = lines[i].Split('\t');
				MasterEventMapRecord record = new MasterEventMapRecord(token);
				int key = GenerateKey(record.chara_id, record.depth_index, record.height_index);
				// Add throws ArgumentException on a repeated key.
				_records.Add(key, record);
			}
		}

		/// <returns>The key.</returns>
		public int GenerateKey(int charaId, int depthIndex, int heightInex)
		{
			// Widths 2+2+1: (7, 3, 1) gives "07031", parsed as 7031.
			string str = string.Format("{0:D2}{1:D2}{2:D1}", charaId, depthIndex, heightInex);
			int key = int.Parse(str);
			return key;
		}

		public MasterEventMapRecord Find(int charaId, int depthIndex, int heightIndex)
		{
			int key = GenerateKey(charaId, depthIndex, heightIndex);
			if (_records.ContainsKey(key)) {
				return _records[key];
			}
			return null;
		}
		
		/// <summary>
		/// イベントで選べるチャラID一覧を取得する
		/// ※ 重複は含まれません、例えば上位スイートブラウンと下位のスイートブラウンは同じチャラIDなので一つになります
		/// </summary>
		/// <returns>The character identifiers.</returns>
		public List<int> FindCharaIds()
		{
			List<int> charaIds = new List<int>();
			var numerator = _records.Keys;
			foreach (var key in numerator) {
				int charaId = _records[key].chara_id;
				// Keeps each id once, in the order it is first met.
				if (!charaIds.Contains(charaId)) {
					charaIds.Add(charaId);
				}
			}
			return charaIds;
		}
	}
}
