using System;
using UnityEngine;

namespace Allavo.Data.Master
{
	public class MasterSoccerGameDribblePositionRecord
	{
		/// <summary>
		/// Needs thirteen columns: the team id, then twelve "x,y" positions. Each phase has four of
		/// them, in the order enemy1, enemy2, target1, target2.
		/// </summary>
		public MasterSoccerGameDribblePositionRecord( string[] data )
		{
			enemyTeamId = Int32.Parse( data[0] );
			Phase1Enemy1 = GetTypePositionFromString( data[1] );
			Phase1Enemy2 = GetTypePositionFromString( data[2] );
			Phase1Target1 = GetTypePositionFromString( data[3] );
			Phase1Target2 = GetTypePositionFromString( data[4] );
			Phase2Enemy1 = GetTypePositionFromString( data[5] );
			Phase2Enemy2 = GetTypePositionFromString( data[6] );
			Phase2Target1 = GetTypePositionFromString( data[7] );
			Phase2Target2 = GetTypePositionFromString( data[8] );
			Phase3Enemy1 = GetTypePositionFromString( data[9] );
			Phase3Enemy2 = GetTypePositionFromString( data[10] );
			Phase3Target1 = GetTypePositionFromString( data[11] );
			Phase3Target2 = GetTypePositionFromString( data[12] );
		}

		/// <summary> Team ID </summary>
		public int enemyTeamId { get; private set; }

		/// <summary> Phases.1 Enemy on the left </summary>
		public Vector2 Phase1Enemy1 { get; private set; }

		/// <summary> Phase.1 enemy right </summary>
		public Vector2 Phase1Enemy2 { get; private set; }

		/// <summary> Phase.1 left defense ball </summary>
		public Vector2 Phase1Target1 { get; private set; }

		/// <summary> Phases.1 defensive ball right </summary>
		public Vector2 Phase1Target2 { get; private set; }

		/// <summary> Phase.2 left enemy </summary>
		public Vector2 Phase2Enemy1 { get; private set; }

		/// <summary> Phases.2 Enemy right </summary>
		public Vector2 Phase2Enemy2 { get; private set; }

		/// <summary> Phase.2 left ball position </summary>
		public Vector2 Phase2Target1 { get; private set; }

		/// <summary> Phase.2 Right ball position </summary>
		public Vector2 Phase2Target2 { get; private set; }

		/// <summary> Phase.3 Enemy left </summary>
		public Vector2 Phase3Enemy1 { get; private set; }

		/// <summary> Phase.3 enemy right </summary>
		public Vector2 Phase3Enemy2 { get; private set; }

		/// <summary> Phase.3 Left side of the ball </summary>
		public Vector2 Phase3Target1 { get; private set; }

		/// <summary> Phase.3 Right ball position </summary>
		public Vector2 Phase3Target2 { get; private set; }

		/// <summary>
		/// Parses "x,y" as integers, so "120,-40" gives (120, -40). Decimals or a missing comma
		/// throw, and any parts after the second are ignored.
		/// </summary>
		Vector2 GetTypePositionFromString( string data )
		{
			var splitedStr = data.Split( new char[]{','} );
			Vector2 position = new Vector2(Int32.Parse(splitedStr[0]),Int32.Parse(splitedStr[1]));

			return position;
		}
	}
}
