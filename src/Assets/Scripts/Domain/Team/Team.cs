/*
 * Wraps a team web response and builds a Formation from its formationId, along with ordered lists
 * of the eleven member ids and three bench ids. The member at index i plays the position in slot i
 * of the formation. GetTeamTotalStatusData walks the members twice: first it adds each player's
 * base stats plus the formation bonus, then it adds field skills for members in the formation's
 * skill slots. It then rounds the fractional skill corrections up and clamps the totals to
 * 0..99999 and the correction values to -99999..99999.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Amazing;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Team;
using Allavo.Domain.Chara;
using Allavo.Data.Master;

namespace Allavo.Domain.Team
{
	public class Team
	{
		#region Member

		private Formation _formation;

		private TeamResponse _team;

		#endregion

		#region Constructor

		public Team(TeamResponse team)
		{
			Constracter(team);
		}

		/// <summary>
		/// Copies every id field into a new response and rebuilds the Formation from master data
		/// rather than sharing the source's Formation object.
		/// </summary>
		public Team(Team team)
		{
			TeamResponse response = new TeamResponse();
			response.teamId = team.Response.teamId;
			response.formationId = team.Response.formationId;
			response.leaderCharaId = team.Response.leaderCharaId;
			response.memberCharaId1 = team.Response.memberCharaId1;
			response.memberCharaId2 = team.Response.memberCharaId2;
			response.memberCharaId3 = team.Response.memberCharaId3;
			response.memberCharaId4 = team.Response.memberCharaId4;
			response.memberCharaId5 = team.Response.memberCharaId5;
			response.memberCharaId6 = team.Response.memberCharaId6;
			response.memberCharaId7 = team.Response.memberCharaId7;
			response.memberCharaId8 = team.Response.memberCharaId8;
			response.memberCharaId9 = team.Response.memberCharaId9;
			response.memberCharaId10 = team.Response.memberCharaId10;
			response.memberCharaId11 = team.Response.memberCharaId11;
			response.benchCharaId1 = team.Response.benchCharaId1;
			response.benchCharaId2 = team.Response.benchCharaId2;
			response.benchCharaId3 = team.Response.benchCharaId3;
			Constracter(response);
		}

		#endregion

		#region property

		public int TeamId
		{
			get { return _team.teamId; }
		}

		public int FormationId
		{
			get { return _team.formationId; }
		}

		public int LeaderCharaId
		{
			get { return _team.leaderCharaId; }
		}

		public TeamResponse Response
		{
			get { return _team; }
		}

		public List<int> BenchCharaIdList { get; private set; }

		public List<int> MemberCharaIdList { get; private set; }

		public Formation Formation
		{
			get { return _formation; }
		} 

		#endregion

		#region Method

		/// <summary>
		/// The member list order, memberCharaId1 to 11, has to match the formation's slot order,
		/// because GetPositionType uses the same index for both.
		/// </summary>
		private void Constracter(TeamResponse team)
		{
			_team = team;
			_formation = new Formation(_team.formationId);
			BenchCharaIdList = new List<int>() { _team.benchCharaId1, _team.benchCharaId2, _team.benchCharaId3 };
			
			MemberCharaIdList = new List<int>()
			{
				_team.memberCharaId1, _team.memberCharaId2, _team.memberCharaId3,
				_team.memberCharaId4, _team.memberCharaId5, _team.memberCharaId6,
				_team.memberCharaId7, _team.memberCharaId8, _team.memberCharaId9,
				_team.memberCharaId10, _team.memberCharaId11
			};
		}

		/// <summary>
		/// Only the Formation object changes; the response's formationId stays the same, so
		/// FormationId can differ from Formation.FormationId after this call.
		/// </summary>
		public void SetFormation(Formation newFormation)
		{
			_formation = newFormation;
		}

		public bool IsGK(int charaId)
		{
			int positionType = GetPositionType(charaId);
			return (PositionType.GK == (PositionType)positionType);
		}

		public bool IsFW(int charaId)
		{
			int positionType = GetPositionType(charaId);
			return (PositionType.FW == (PositionType)positionType);
		}

		public bool IsMF(int charaId)
		{
			int positionType = GetPositionType(charaId);
			return (PositionType.MF == (PositionType)positionType);
		}

		public bool IsDF(int charaId)
		{
			int positionType = GetPositionType(charaId);
			return (PositionType.DF == (PositionType)positionType);
		}

		public int GetPositionType(int charaId)
		{
			// チーム内のメンバーとフォーメーションのポジションを見て判定する
			int positionType = 0;
			// The loop runs over all members without stopping, so if an id appears twice the later
			// slot's position wins; an id not in the team gives 0.
			for (int i = 0; i < MemberCharaIdList.Count; i++)
			{
				if (MemberCharaIdList[i] == charaId)
				{
					positionType = _formation.PositionTypeList[i];
				}
			}
			return positionType;
		}


		/// <summary>
		/// チーム総合力を算出する
		/// </summary>
		/// <returns></returns>
		public TeamTotalData GetTeamTotalStatusData()
		{
			// The order of steps matters: base totals, then skills, then rounded corrections added
			// to the totals, then the formation-only corrections, then clamping.
			TeamTotalData teamTotalData = new TeamTotalData();
			// チーム内１１人分のステータスを集計する
			for (int i = 0; i < MemberCharaIdList.Count; i++)
			{
				// モブキャラの場合はデフォルトのキャラデータを参照する
				var xCharaMobile = (MemberCharaIdList[i] >= Define.MOB_CHARACTER_START_ID);
				// Ids at or above MOB_CHARACTER_START_ID are not looked up in CharaList; all four
				// stats use the shared default value, and the formation bonus is computed from it.
				if (xCharaMobile == true)
				{
					var xDumpShoot = _formation.GetFormationParamShoot(Define.MOB_CHARACTER_DEFAULT_STATUS);
					var xDumpDribble = _formation.GetFormationParamDribble(Define.MOB_CHARACTER_DEFAULT_STATUS);
					var xDumpPass = _formation.GetFormationParamPass(Define.MOB_CHARACTER_DEFAULT_STATUS);
					var xDumpDefence = _formation.GetFormationParamDefense(Define.MOB_CHARACTER_DEFAULT_STATUS);
					teamTotalData.SetFormationStatusShoot(xDumpShoot);
					teamTotalData.SetFormationStatusDribble(xDumpDribble);
					teamTotalData.SetFormationStatusPass(xDumpPass);
					teamTotalData.SetFormationStatusDefense(xDumpDefence);
					var mobileShoot = Define.MOB_CHARACTER_DEFAULT_STATUS	+ xDumpShoot;
					var mobileDribble = Define.MOB_CHARACTER_DEFAULT_STATUS	+ xDumpDribble;
					var mobilePass = Define.MOB_CHARACTER_DEFAULT_STATUS	+ xDumpPass;
					var mobileDefence = Define.MOB_CHARACTER_DEFAULT_STATUS	+ xDumpDefence;
					teamTotalData.TotalShoot += mobileShoot;
					teamTotalData.TotalDribble += mobileDribble;
					teamTotalData.TotalPass += mobilePass;
					teamTotalData.TotalDefense += mobileDefence;
					var mobilePosition = GetPositionType(MemberCharaIdList [i]);
					teamTotalData.SetPositionStatus((PositionType)mobilePosition, mobileShoot, mobileDribble, mobilePass, mobileDefence);
					continue;
				}

				// The character is used without a null check, so every non-mob member id has to be
				// present in GlobalData's CharaList.
				Chara.Chara chara = GlobalData.Instance.CharaList.GetChara(MemberCharaIdList[i]);
				var dumpShoot = _formation.GetFormationParamShoot(chara.Shoot);
				var dumpDribble = _formation.GetFormationParamDribble(chara.Dribble);
				var dumpPass = _formation.GetFormationParamPass(chara.Pass);
				var dumpDefence = _formation.GetFormationParamDefense(chara.Defense);
				teamTotalData.SetFormationStatusShoot(dumpShoot);
				teamTotalData.SetFormationStatusDribble(dumpDribble);
				teamTotalData.SetFormationStatusPass(dumpPass);
				teamTotalData.SetFormationStatusDefense(dumpDefence);
				// Each total adds the base stat and the formation bonus; for example shoot 200
				// with a 10 percent formation adds 200 + 20 = 220.
				var shootCollect = chara.Shoot + dumpShoot;
				var dribbleCollect = chara.Dribble + dumpDribble;
				var passCollect = chara.Pass + dumpPass;
				var sefenceCollect = chara.Defense + dumpDefence;
				teamTotalData.TotalShoot += shootCollect;
				teamTotalData.TotalDribble += dribbleCollect;
				teamTotalData.TotalPass += passCollect;
				teamTotalData.TotalDefense += sefenceCollect;
				var positionType = GetPositionType(chara.CharaId);
				teamTotalData.SetPositionStatus((PositionType)positionType, shootCollect, dribbleCollect, passCollect, sefenceCollect);
			}


			// スキルによる加減算を加算
			for (int i = 0; i < MemberCharaIdList.Count; i++)
			{
				// The second pass skips mob members, so they never contribute skills.
				if (MemberCharaIdList[i] >= Define.MOB_CHARACTER_START_ID)
				{
					continue;
				}
				var chara = GlobalData.Instance.CharaList.GetChara(MemberCharaIdList[i]);
				// Skill slots in master data are 1-based, so slot index 0 matches SkillPosition
				// value 1; only value-up field skills of members in those slots are applied.
				int index = i + 1;
				if (Formation.MasterRecord.SkillPosition1 == index ||
					Formation.MasterRecord.SkillPosition2 == index ||
					Formation.MasterRecord.SkillPosition3 == index)
				{
					if (chara.FieldSkill_1 != null && chara.FieldSkill_1.MasterSkill.IsValueUp)
					{
						teamTotalData.SetSkill(chara.FieldSkill_1.MasterSkill, chara.FieldSkill_1.SkillValue, chara, _formation);
					}
					if (chara.FieldSkill_2 != null && chara.FieldSkill_2.MasterSkill.IsValueUp)
					{
						teamTotalData.SetSkill(chara.FieldSkill_2.MasterSkill, chara.FieldSkill_2.SkillValue, chara, _formation);
					}
				}
			}

			// 小数点加減算
			teamTotalData.Correct.TotalShoot = Mathf.CeilToInt(teamTotalData.CorrectShoot);
			teamTotalData.Correct.TotalDribble = Mathf.CeilToInt(teamTotalData.CorrectDribble);
			teamTotalData.Correct.TotalPass = Mathf.CeilToInt(teamTotalData.CorrectPass);
			teamTotalData.Correct.TotalDefense = Mathf.CeilToInt(teamTotalData.CorrectDefense);

			// The skill corrections accumulated as fractions were rounded up just above, before
			// being added, so a 12.1 shoot correction adds 13.
			teamTotalData.TotalShoot += teamTotalData.Correct.TotalShoot;
			teamTotalData.TotalDribble += teamTotalData.Correct.TotalDribble;
			teamTotalData.TotalPass += teamTotalData.Correct.TotalPass;
			teamTotalData.TotalDefense += teamTotalData.Correct.TotalDefense;

			// TotalStatus is summed before the four parts are clamped and is clamped separately,
			// so it can differ from the sum of the clamped parts.
			teamTotalData.TotalStatus = teamTotalData.TotalShoot + teamTotalData.TotalDribble + teamTotalData.TotalPass + teamTotalData.TotalDefense;

			// 補正値のみ
			teamTotalData.Correct.TotalShoot = teamTotalData.Correct.TotalShoot + teamTotalData.FormationCorrect.TotalShoot;
			// Adding the formation corrections here, after TotalStatus was computed, leaves
			// Correct holding skill and formation adjustments only, while the totals are not
			// counted twice.
			teamTotalData.Correct.TotalDribble = teamTotalData.Correct.TotalDribble + teamTotalData.FormationCorrect.TotalDribble;
			teamTotalData.Correct.TotalPass = teamTotalData.Correct.TotalPass + teamTotalData.FormationCorrect.TotalPass;
			teamTotalData.Correct.TotalDefense = teamTotalData.Correct.TotalDefense + teamTotalData.FormationCorrect.TotalDefense;

			teamTotalData.Correct.TotalStatus = teamTotalData.Correct.TotalShoot + teamTotalData.Correct.TotalDribble + teamTotalData.Correct.TotalPass + teamTotalData.Correct.TotalDefense;


			// カンストパラメーターに置換（※スキルでマイナス値にならないことは仕様的確定）
			teamTotalData.TotalShoot = CapStatus(teamTotalData.TotalShoot, 0);
			// Totals are clamped to 0..99999; for example 120000 becomes 99999 and -5 becomes 0.
			teamTotalData.TotalDribble = CapStatus(teamTotalData.TotalDribble, 0);
			teamTotalData.TotalPass = CapStatus(teamTotalData.TotalPass, 0);
			teamTotalData.TotalDefense = CapStatus(teamTotalData.TotalDefense, 0);
			teamTotalData.TotalStatus = CapStatus(teamTotalData.TotalStatus, 0);

			// 補正値のカンストパラメーターに置換（マイナスになるのだけは下限指定つきで別にカンストしないと駄目）
			var min = -99999;
			// Corrections can be negative, so their floor is -99999 rather than 0; -150000 becomes
			// -99999.
			teamTotalData.Correct.TotalShoot = CapStatus(teamTotalData.Correct.TotalShoot, min);
			teamTotalData.Correct.TotalDribble = CapStatus(teamTotalData.Correct.TotalDribble, min);
			teamTotalData.Correct.TotalPass = CapStatus(teamTotalData.Correct.TotalPass, min);
			teamTotalData.Correct.TotalDefense = CapStatus(teamTotalData.Correct.TotalDefense, min);
			teamTotalData.Correct.TotalStatus = CapStatus(teamTotalData.Correct.TotalStatus, min);

			return teamTotalData;
		}

		/// <summary>
		/// 制限値を超えてしまった場合は制限値の値を設定する
		/// </summary>
		/// <param name="status"></param>
		/// <param name="min"></param>
		/// <returns></returns>
		private int CapStatus(int status, int min)
		{
			// 上限値はマスターデータから持ってくることも可能ですが万が一の万が一になった場合マスター配布に時間を掛ける
			// 手間をかけたくないので変更しない場合はデフォルトの値をそのまま使用させて頂きます
			// 制限値を超えていたら処理を行う
			// 上限値を設定する
			if (status >= 99999)
			{
				// The upper check runs first, so if min were above 99999 the lower check would
				// win; the callers here pass 0 or -99999.
				status = 99999;
			}
			// 制限値を下回ってしまっている場合の処理
			// 下限値を設定する
			if (status <= min)
			{
				status = min;
			}
			return status;
		}

		/// <summary>
		/// メンバーにモブキャラが含まれているかを判定する
		/// </summary>
		/// <returns><c>true</c>, if mob character was ismembered, <c>false</c> otherwise.</returns>
		public bool IsRegulation()
		{
			// Returns true as soon as any member id is at or above MOB_CHARACTER_START_ID; bench
			// ids are not checked.
			for (int i = 0; i < MemberCharaIdList.Count; i++)
			{
				if (MemberCharaIdList[i] >= Define.MOB_CHARACTER_START_ID)
				{
					// モブキャラが含まれていた場合はtrue
					return true;
				}
			}

			return false;
		}


		#endregion
	}
}
