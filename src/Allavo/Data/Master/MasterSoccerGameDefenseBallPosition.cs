/*
 * Turns tab-separated table text into defense ball position records keyed by enemy team ID, then
 * answers lookups by that ID.
 */
using System.Collections.Generic;
using System;

namespace Allavo.Data.Master
{
	public class MasterSoccerGameDefenseBallPosition
	{
		Dictionary<int/* enemyTeamId*/, MasterSoccerGameDefenseBallPositionRecord> _records = new Dictionary<int/* enemyTeamId*/, MasterSoccerGameDefenseBallPositionRecord>();

		public MasterSoccerGameDefenseBallPosition( string text )
		{
			Parse( text );
		}

		void Parse( string text )
		{
			// Trailing newlines are trimmed so the split leaves no empty last line for the record
			// constructor to parse.
			text = text.TrimEnd(new char[]{'\n'});
			var split = text.Split( new string[]{ "\n" }, System.StringSplitOptions.None );
			// Starts at 1 to skip the header line; a repeated team ID makes Add throw.
			for( int i = 1; i < split.Length; i++ ) 
			{
				var line = split[i].Split( new char[]{'\t'} );
				MasterSoccerGameDefenseBallPositionRecord rec = new MasterSoccerGameDefenseBallPositionRecord(line);
				// Add
				_records.Add( rec.enemyTeamId, rec );
			}
		}

		public MasterSoccerGameDefenseBallPositionRecord Find( int enemyTeamId )
		{
			return _records[enemyTeamId];
		}
	}
}
