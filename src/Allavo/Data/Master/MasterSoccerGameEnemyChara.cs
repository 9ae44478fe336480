/*
 * Parses tab-separated enemy character rows into records keyed by enemy character ID and returns
 * them by that ID.
 */
using System.Collections.Generic;
using System;

namespace Allavo.Data.Master
{
	public class MasterSoccerGameEnemyChara
	{
		Dictionary<int/* enemyCharaId*/, MasterSoccerGameEnemyCharaRecord> _records = new Dictionary<int/* enemyCharaId*/, MasterSoccerGameEnemyCharaRecord>();

		public MasterSoccerGameEnemyChara( string text )
		{
			Parse( text );
		}

		void Parse( string text )
		{
			// Without this trim a trailing newline would leave an empty line that the record
			// constructor cannot parse.
			text = text.TrimEnd(new char[]{'\n'});
			var split = text.Split( new string[]{ "\n" }, System.StringSplitOptions.None );
			// Row 0 is the header; a repeated enemy character ID makes Add throw.
			for( int i = 1; i < split.Length; i++ ) 
			{
				var line = split[i].Split( new char[]{'\t'} );
				MasterSoccerGameEnemyCharaRecord rec = new MasterSoccerGameEnemyCharaRecord(line);
				// Add
				_records.Add( rec.EnemyCharaId, rec );
			}
		}

		public MasterSoccerGameEnemyCharaRecord Find( int enemyCharaId )
		{
			return _records[enemyCharaId];
		}
	}
}
