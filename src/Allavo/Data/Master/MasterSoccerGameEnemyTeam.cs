/*
 * Parses tab-separated enemy team rows into records keyed by enemy team ID, offering lookup by ID
 * or a list of every record.
 */
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterSoccerGameEnemyTeam
	{
		Dictionary<int/* enemyTeamId*/, MasterSoccerGameEnemyTeamRecord> _records = new Dictionary<int/* enemyTeamId*/, MasterSoccerGameEnemyTeamRecord>();

		public MasterSoccerGameEnemyTeam( string text )
		{
			Parse( text );
		}

		void Parse( string text )
		{
			// Trailing newlines are removed so no empty line is parsed as a row.
			text = text.TrimEnd(new char[]{'\n'});
			var split = text.Split( new string[]{ "\n" }, System.StringSplitOptions.None );
			// Skips the header at index 0; a duplicate team ID makes Add throw.
			for( int i = 1; i < split.Length; i++ ) 
			{
				var line = split[i].Split( new char[]{'\t'} );
				MasterSoccerGameEnemyTeamRecord rec = new MasterSoccerGameEnemyTeamRecord(line);
				// Add
				_records.Add( rec.EnemyTeamId, rec );
			}
		}

		public MasterSoccerGameEnemyTeamRecord Find (int enemyTeamId)
		{
			// Throws KeyNotFoundException for an unknown team ID.
			return _records [enemyTeamId];
		}

		public List<MasterSoccerGameEnemyTeamRecord> FindAll()
		{
			var records = _records.Values;
			// The List constructor copies the values, so changing the returned list leaves the
			// stored records untouched.
			List<MasterSoccerGameEnemyTeamRecord> returnRecords = new List<MasterSoccerGameEnemyTeamRecord> ((IEnumerable<MasterSoccerGameEnemyTeamRecord>)records);
			return returnRecords;
		}
	}
}
