using System;

namespace Allavo.Data.Master
{
	public class MasterSoccerGameDefenseBallPositionRecord
	{
		/// <summary>
		/// Columns are the team id, then the position text, which is not parsed.
		/// </summary>
		public MasterSoccerGameDefenseBallPositionRecord( string[] data )
		{
			enemyTeamId = Int32.Parse( data[0] );
			enemyBallPosition = data[1];
		}

		/// <summary> Team ID </summary>
		public int enemyTeamId { get; private set; }

		/// <summary> Enemy defense </summary>
		public string enemyBallPosition { get; private set; }
	}
}
