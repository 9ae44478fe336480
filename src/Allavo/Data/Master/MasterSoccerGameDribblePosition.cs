/*
 * Parses tab-separated table text into dribble position records keyed by enemy team ID and serves
 * lookups by that ID.
 */
using System.Collections.Generic;
using System;

namespace Allavo.Data.Master
{
	public class MasterSoccerGameDribblePosition
	{
		Dictionary<int/* enemyTeamId*/, MasterSoccerGameDribblePositionRecord> _records = new Dictionary<int/* enemyTeamId*/, MasterSoccerGameDribblePositionRecord>();

		public MasterSoccerGameDribblePosition( string text )
		{
			Parse( text );
		}

		void Parse( string text )
		{
			// Trimming trailing newlines stops an empty final line from being parsed as a record.
			text = text.TrimEnd(new char[]{'\n'});
			var split = text.Split( new string[]{ "\n" }, System.StringSplitOptions.None );
			// Index 1 skips the header row; a duplicate team ID makes Add throw.
			for( int i = 1; i < split.Length; i++ ) 
			{
				var line = split[i].Split( new char[]{'\t'} );
				MasterSoccerGameDribblePositionRecord rec = new MasterSoccerGameDribblePositionRecord(line);
				// Add
				_records.Add( rec.enemyTeamId, rec );
			}
		}

		public MasterSoccerGameDribblePositionRecord Find( int enemyTeamId )
		{
			return _records[enemyTeamId];
		}
	}
}
