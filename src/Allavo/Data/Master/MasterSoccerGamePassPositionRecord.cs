using System;
using UnityEngine;

namespace Allavo.Data.Master
{
	public class MasterSoccerGamePassPositionRecord
	{
		/// <summary>
		/// Six columns: the team id, three enemy positions, then two target positions, each written
		/// as "x,y".
		/// </summary>
		public MasterSoccerGamePassPositionRecord( string[] data )
		{
			enemyTeamId = Int32.Parse( data[0] );
			Enemy1 = GetTypePositionFromString( data[1] );
			Enemy2 = GetTypePositionFromString( data[2] );
			Enemy3 = GetTypePositionFromString( data[3] );
			Target1 = GetTypePositionFromString( data[4] );
			Target2 = GetTypePositionFromString( data[5] );
		}

		/// <summary> Team ID </summary>
		public int enemyTeamId { get; private set; }

		/// <summary> Enemy left </summary>
		public Vector2 Enemy1 { get; private set; }

		/// <summary> Enemy center </summary>
		public Vector2 Enemy2 { get; private set; }

		/// <summary> Enemy right </summary>
		public Vector2 Enemy3 { get; private set; }

		/// <summary> Leftside pass </summary>
		public Vector2 Target1 { get; private set; }

		/// <summary> Right side pass </summary>
		public Vector2 Target2 { get; private set; }

		/// <summary>
		/// Accepts integer "x,y" only, so "30,15" becomes (30, 15). Any extra parts are ignored.
		/// </summary>
		Vector2 GetTypePositionFromString( string data )
		{
			var splitedStr = data.Split( new char[]{','} );
			Vector2 position = new Vector2(Int32.Parse(splitedStr[0]),Int32.Parse(splitedStr[1]));

			return position;
		}
	}
}
