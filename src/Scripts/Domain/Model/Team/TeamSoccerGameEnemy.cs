/*
 * Builds an enemy side for the soccer game mode from master data. The enemy team id selects a
 * record in the soccer-game enemy team table, which supplies the formation id, the reward strings
 * and twelve character ids resolved through the soccer-game enemy character table. The eleven
 * members are stored both as individual properties and in MemberCharaList, in slot order, so that
 * index i matches entry i of the formation's PositionTypeList. GetPositionType depends on that
 * alignment, and the Is checks compare its result with a single PositionType value.
 */
using Allavo.Data.Master;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using System.Collections.Generic;

namespace Allavo.Domain.Team
{
	public class TeamSoccerGameEnemy
	{
		//-------------------------------------------------------------------------
		// Public Access
		//-------------------------------------------------------------------------

		public int TeamId { get { return _team.EnemyTeamId; } }
		public string TeamName { get { return _team.EnemyTeamName; } }
		public int FormationId { get { return _team.EnemyFormationId; } }
		/// <summary>
		/// Reward and RewardRate pass the team record's strings through unchanged; no parsing
		/// happens here.
		/// </summary>
		public string Reward { get { return _team.AddReward; } }
		public string RewardRate { get { return _team.AddRewardRate; } }

		// Member
		public MasterSoccerGameEnemyCharaRecord LeaderChara { get; private set; }
		public MasterSoccerGameEnemyCharaRecord MemberChara1 { get; private set; }
		public MasterSoccerGameEnemyCharaRecord MemberChara2 { get; private set; }
		public MasterSoccerGameEnemyCharaRecord MemberChara3 { get; private set; }
		public MasterSoccerGameEnemyCharaRecord MemberChara4 { get; private set; }
		public MasterSoccerGameEnemyCharaRecord MemberChara5 { get; private set; }
		public MasterSoccerGameEnemyCharaRecord MemberChara6 { get; private set; }
		public MasterSoccerGameEnemyCharaRecord MemberChara7 { get; private set; }
		public MasterSoccerGameEnemyCharaRecord MemberChara8 { get; private set; }
		public MasterSoccerGameEnemyCharaRecord MemberChara9 { get; private set; }
		public MasterSoccerGameEnemyCharaRecord MemberChara10 { get; private set; }
		public MasterSoccerGameEnemyCharaRecord MemberChara11 { get; private set; }
		public List<MasterSoccerGameEnemyCharaRecord> MemberCharaList { get; private set; }

		public Formation Formation { get { return _formation; } }

		public TeamSoccerGameEnemy(int enemyTeamId)
		{
			// Loaded before anything else because the formation and every character lookup read
			// their ids from this record.
			_team = Amazing.Singleton<MasterDataManager>.Instance.MasterSoccerGameEnemyTeam.Find(enemyTeamId);
			_formation = new Formation(_team.EnemyFormationId);
			var masterChara = Amazing.Singleton<MasterDataManager>.Instance.MasterSoccerGameEnemyChara;
			LeaderChara = masterChara.Find(_team.EnemyLeaderCharaId);
			MemberChara1 = masterChara.Find(_team.MemberEnemyCharaId1);
			MemberChara2 = masterChara.Find(_team.MemberEnemyCharaId2);
			MemberChara3 = masterChara.Find(_team.MemberEnemyCharaId3);
			MemberChara4 = masterChara.Find(_team.MemberEnemyCharaId4);
			MemberChara5 = masterChara.Find(_team.MemberEnemyCharaId5);
			MemberChara6 = masterChara.Find(_team.MemberEnemyCharaId6);
			MemberChara7 = masterChara.Find(_team.MemberEnemyCharaId7);
			MemberChara8 = masterChara.Find(_team.MemberEnemyCharaId8);
			MemberChara9 = masterChara.Find(_team.MemberEnemyCharaId9);
			MemberChara10 = masterChara.Find(_team.MemberEnemyCharaId10);
			MemberChara11 = masterChara.Find(_team.MemberEnemyCharaId11);
			// The leader is left out of this list, so a leader id matches a position only if it
			// also occupies one of the eleven member slots.
			MemberCharaList = new List<MasterSoccerGameEnemyCharaRecord>();
			MemberCharaList.Add(MemberChara1);
			MemberCharaList.Add(MemberChara2);
			MemberCharaList.Add(MemberChara3);
			MemberCharaList.Add(MemberChara4);
			MemberCharaList.Add(MemberChara5);
			MemberCharaList.Add(MemberChara6);
			MemberCharaList.Add(MemberChara7);
			MemberCharaList.Add(MemberChara8);
			MemberCharaList.Add(MemberChara9);
			MemberCharaList.Add(MemberChara10);
			MemberCharaList.Add(MemberChara11);
		}

		/// <summary>
		/// Holds only for an id whose slot maps to GK in the formation; an id not in the team is
		/// judged by the 0 fallback.
		/// </summary>
		public bool IsGK(int charaId)
		{
			int positionType = GetPositionType(charaId);
			return (int)PositionType.GK == positionType;
		}

		public bool IsFW(int charaId)
		{
			int positionType = GetPositionType(charaId);
			return (int)PositionType.FW == positionType;
		}

		public bool IsMF(int charaId)
		{
			int positionType = GetPositionType(charaId);
			return (int)PositionType.MF == positionType;
		}

		public bool IsDF(int charaId)
		{
			int positionType = GetPositionType(charaId);
			return (int)PositionType.DF == positionType;
		}

		/// <summary>
		/// Checks all eleven slots with no early exit, so a duplicated id takes the position of its
		/// last slot, and an id in no slot returns 0. For example, an id in slot 0 returns
		/// PositionTypeList[0].
		/// </summary>
		public int GetPositionType(int charaId)
		{
			int positionType = 0;

			for (int i = 0; i < MemberCharaList.Count; ++i)
			{
				if (MemberCharaList[i].EnemyCharaId == charaId)
				{
					positionType = _formation.PositionTypeList[i];
				}
			}

			return positionType;
		}

		//-------------------------------------------------------------------------
		// private
		//-------------------------------------------------------------------------

		private Formation _formation;
		private MasterSoccerGameEnemyTeamRecord _team;
	}
}
