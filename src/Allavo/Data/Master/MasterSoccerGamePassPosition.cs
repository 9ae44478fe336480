/*
 * Parses tab-separated pass position rows into records keyed by enemy team ID and returns them by
 * that ID.
 */
using System.Collections.Generic;
using System;

namespace Allavo.Data.Master
{
	public class MasterSoccerGamePassPosition
	{
		Dictionary<int/* enemyTeamId*/, MasterSoccerGamePassPositionRecord> _records = new Dictionary<int/* enemyTeamId*/, MasterSoccerGamePassPositionRecord>();

		public MasterSoccerGamePassPosition( string text )
		{
			Parse( text );
		}

		void Parse( string text )
		{
			// Trimming trailing newlines keeps an empty last line out of the parse.
			text = text.TrimEnd(new char[]{'\n'});
			var split = text.Split( new string[]{ "\n" }, System.StringSplitOptions.None );
			// Index 1 skips the header line; a repeated team ID makes Add throw.
			for( int i = 1; i < split.Length; i++ ) 
			{
				var line = split[i].Split( new char[]{'\t'} );
				MasterSoccerGamePassPositionRecord rec = new MasterSoccerGamePassPositionRecord(line);
				// Add
				_records.Add( rec.enemyTeamId, rec );
			}
		}

		public MasterSoccerGamePassPositionRecord Find( int enemyTeamId )
		{
			// Throws KeyNotFoundException for an unknown team ID.
			return _records[enemyTeamId];
		}
	}
}
