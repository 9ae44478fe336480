/*
 * Parses enemy character rows into a dictionary keyed by EnemyCharaId. Find looks up a row and
 * throws KeyNotFoundException for an ID that was not loaded.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterEnemyChara
	{
		private Dictionary<int, MasterEnemyCharaRecord> _records = new Dictionary<int, MasterEnemyCharaRecord>();
		
		public MasterEnemyChara(string text)
		{
			this.Parse(text);
		}
		
		private void Parse(string text)
		{
			// Hack: 後ろに改行が二つある
			text = text.TrimEnd('\n');
			
			string[] lineList = text.Split(new string[]{ "\n" }, System.StringSplitOptions.None);
			// Trailing newlines were trimmed, so each line after the header must be a full row. A
			// repeated EnemyCharaId throws on Add.
			for(int i = 1; i < lineList.Length; i++)
			{
				string[] data = lineList[i].Split('\t');
				
				MasterEnemyCharaRecord record = new MasterEnemyCharaRecord(data);
				
				this._records.Add(record.EnemyCharaId, record);
			}
		}
		
		public MasterEnemyCharaRecord Find(int enemyCharaId)
		{
			return this._records[enemyCharaId];
		}
	}
}
