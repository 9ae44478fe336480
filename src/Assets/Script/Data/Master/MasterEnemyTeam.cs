/*
 * Parses enemy team rows from tab-separated text into a dictionary keyed by EnemyTeamId. Find
 * looks up one team and throws KeyNotFoundException when the ID was not loaded.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterEnemyTeam
	{
		private Dictionary<int, MasterEnemyTeamRecord> _records = new Dictionary<int, MasterEnemyTeamRecord>();
		
		public MasterEnemyTeam(string text)
		{
			this.Parse(text);
		}
		
		private void Parse(string text)
		{
			// Hack: 後ろに改行が二つある
			text = text.TrimEnd('\n');
			
			string[] lineList = text.Split(new string[]{ "\n" }, System.StringSplitOptions.None);
			// Starts after the header row. Blank lines are not skipped here, so each remaining
			// line must be a full row, and a repeated EnemyTeamId makes Add throw.
			for(int i = 1; i < lineList.Length; i++)
			{
				string[] data = lineList[i].Split('\t');
				
				MasterEnemyTeamRecord record = new MasterEnemyTeamRecord(data);
				
				this._records.Add(record.EnemyTeamId, record);
			}
		}
		
		public MasterEnemyTeamRecord Find(int enemyTeamId)
		{
			return this._records[enemyTeamId];
		}
	}

}
