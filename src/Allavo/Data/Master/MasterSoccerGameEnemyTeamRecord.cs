using System;

namespace Allavo.Data.Master
{
	public class MasterSoccerGameEnemyTeamRecord
	{
		/// <summary>
		/// Needs 25 tab-separated columns. All except the name (1), reward (12) and reward rate
		/// (13) must be integers, or Int32.Parse throws.
		/// </summary>
		public MasterSoccerGameEnemyTeamRecord( string[] data )
		{
			// This id is the table key, so it must be unique within the file.
			EnemyTeamId = Int32.Parse( data[0] );
			EnemyTeamName = data[1];
			EnemyLeaderCharaId = Int32.Parse( data[2] );
			EnemyFormationId = Int32.Parse( data[3] );
			EncounterRank = Int32.Parse( data[4] );
			EncounterRate = Int32.Parse( data[5] );
			ConditionMainStoryId = Int32.Parse( data[6] );
			ConditionEventId = Int32.Parse( data[7] );
			AddExp = Int32.Parse( data[8] );
			AddMp = Int32.Parse( data[9] );
			AddEmp = Int32.Parse( data[10] );
			AddAllavo = Int32.Parse( data[11] );
			// The reward and its rate stay raw strings, and their format is not checked here.
			AddReward = data[12];
			AddRewardRate = data[13];
			// Columns 14 to 24 fill the eleven member slots in order 1 to 11.
			MemberEnemyCharaId1 = Int32.Parse( data[14] );
			MemberEnemyCharaId2 = Int32.Parse( data[15] );
			MemberEnemyCharaId3 = Int32.Parse( data[16] );
			MemberEnemyCharaId4 = Int32.Parse( data[17] );
			MemberEnemyCharaId5 = Int32.Parse( data[18] );
			MemberEnemyCharaId6 = Int32.Parse( data[19] );
			MemberEnemyCharaId7 = Int32.Parse( data[20] );
			MemberEnemyCharaId8 = Int32.Parse( data[21] );
			MemberEnemyCharaId9 = Int32.Parse( data[22] );
			MemberEnemyCharaId10 = Int32.Parse( data[23] );
			MemberEnemyCharaId11 = Int32.Parse( data[24] );
		}

		/// <summary> Enemy team ID </summary>
		public int EnemyTeamId { get; private set; }


		/// <summary> Battle team name </summary>
		public string EnemyTeamName { get; private set; }


		/// <summary> Leading character ID of the battle target </summary>
		public int EnemyLeaderCharaId { get; private set; }


		/// <summary> Formation ID </summary>
		public int EnemyFormationId { get; private set; }


		/// <summary> Encounter rank </summary>
		public int EncounterRank { get; private set; }


		/// <summary> Appearance rate </summary>
		public int EncounterRate { get; private set; }


		/// <summary> Condition 1 </summary>
		public int ConditionMainStoryId { get; private set; }


		/// <summary> Condition 2 </summary>
		public int ConditionEventId { get; private set; }


		/// <summary> Experience value </summary>
		public int AddExp { get; private set; }


		/// <summary> MP </summary>
		public int AddMp { get; private set; }


		/// <summary> EMP </summary>
		public int AddEmp { get; private set; }


		/// <summary> Bond points </summary>
		public int AddAllavo { get; private set; }


		/// <summary> Fixed reward ID </summary>
		public string AddReward { get; private set; }


		/// <summary> Reward rate </summary>
		public string AddRewardRate { get; private set; }


		/// <summary> ID of the character belonging to 1P </summary>
		public int MemberEnemyCharaId1 { get; private set; }


		/// <summary> ID of the character belonging to 2P </summary>
		public int MemberEnemyCharaId2 { get; private set; }


		/// <summary> ID of the character belonging to 3P </summary>
		public int MemberEnemyCharaId3 { get; private set; }


		/// <summary> ID of the character belonging to 4P </summary>
		public int MemberEnemyCharaId4 { get; private set; }


		/// <summary> 5P ID of the character </summary>
		public int MemberEnemyCharaId5 { get; private set; }


		/// <summary> 6P character ID </summary>
		public int MemberEnemyCharaId6 { get; private set; }


		/// <summary> 7P character ID </summary>
		public int MemberEnemyCharaId7 { get; private set; }


		/// <summary> 8P character ID </summary>
		public int MemberEnemyCharaId8 { get; private set; }


		/// <summary> 9P character ID </summary>
		public int MemberEnemyCharaId9 { get; private set; }


		/// <summary> 10P ID of the character </summary>
		public int MemberEnemyCharaId10 { get; private set; }


		/// <summary> 11P character ID </summary>
		public int MemberEnemyCharaId11 { get; private set; }
	}
}
