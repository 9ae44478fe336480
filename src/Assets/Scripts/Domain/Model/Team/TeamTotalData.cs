/*
 * Accumulates team-wide stat totals and the bonuses layered on them. Per-position raw totals come
 * in through SetPositionStatus, and formation bonuses are summed into FormationCorrect by status
 * type. SetSkill turns a skill record into float bonuses added to CorrectShoot, CorrectDribble,
 * CorrectPass or CorrectDefense. Every setter adds to what is already there rather than replacing
 * it, so each input should be fed once per fresh instance. Multiply-type skills read the
 * per-position totals at the moment SetSkill runs, so those totals must be filled in first.
 */
using Allavo.Data.Master;
using System;

namespace Allavo.Domain.Team
{
	public class TeamTotalData
	{
		//-------------------------------------------------------------------------
		// Public Access
		//-------------------------------------------------------------------------

		/// <summary>チーム合計ステータス</summary>
		public int TotalStatus
		{
			// These five properties read and write the _totalStatus record; the per-position sums
			// and skill bonuses are kept apart and never folded into it here.
			get { return _totalStatus.TotalStatus; }
			set { _totalStatus.TotalStatus = value; }
		}

		/// <summary>チーム合計ステータス：シュート</summary>
		public int TotalShoot
		{
			get { return _totalStatus.TotalShoot; }
			set { _totalStatus.TotalShoot = value; }
		}

		/// <summary>チーム合計ステータス：ドリブル</summary>
		public int TotalDribble
		{
			get { return _totalStatus.TotalDribble; }
			set { _totalStatus.TotalDribble = value; }
		}

		/// <summary>チーム合計ステータス：パス</summary>
		public int TotalPass
		{
			get { return _totalStatus.TotalPass; }
			set { _totalStatus.TotalPass = value; }
		}

		/// <summary>チーム合計ステータス：ディフェンス</summary>
		public int TotalDefense
		{
			get { return _totalStatus.TotalDefense; }
			set { _totalStatus.TotalDefense = value; }
		}

		/// <summary>スキル補正ステータス</summary>
		public TotalStatusData Correct;

		/// <summary>フォーメーション補正ステータス</summary>
		public TotalStatusData FormationCorrect;

		/// <summary>スキル効果値：シュート</summary>
		public float CorrectShoot;

		/// <summary>スキル効果値：ドリブル</summary>
		public float CorrectDribble;

		/// <summary>スキル効果値：パス</summary>
		public float CorrectPass;

		/// <summary>スキル効果値：ディフェンス</summary>
		public float CorrectDefense;

		public TeamTotalData()
		{
			// Every TotalStatusData starts at zero, so the additive setters below begin from a
			// clean base.
			Correct = new TotalStatusData();
			FormationCorrect = new TotalStatusData();

			_totalStatus = new TotalStatusData();
			_totalFW = new TotalStatusData();
			_totalMF = new TotalStatusData();
			_totalDF = new TotalStatusData();
			_totalGK = new TotalStatusData();

			CorrectShoot = 0;
			CorrectDribble = 0;
			CorrectPass = 0;
			CorrectDefense = 0;
		}

		/// <summary>ポジション毎のステータス合計の設定</summary>
		public void SetPositionStatus(PositionType type,
			int shoot, int dribble,	int pass, int defense)
		{
			// Values are added, not assigned: calling this twice for FW with shoot 50 leaves the
			// FW shoot total at 100. Any other PositionType value is ignored.
			switch (type)
			{
			case PositionType.FW:
				_totalFW.SetStatus(shoot, dribble, pass, defense);
				break;
			case PositionType.MF:
				_totalMF.SetStatus(shoot, dribble, pass, defense);
				break;
			case PositionType.DF:
				_totalDF.SetStatus(shoot, dribble, pass, defense);
				break;
			case PositionType.GK:
				_totalGK.SetStatus(shoot, dribble, pass, defense);
				break;
			}
		}

		/// <summary>フォーメーション補正ステータスの設定：シュート</summary>
		public void SetFormationStatusShoot(int status)
		{
			SetFormationStatus((int)MasterFormationStatusRecord.StatusType.Shoot, status);
		}

		/// <summary>フォーメーション補正ステータスの設定：ドリブル</summary>
		public void SetFormationStatusDribble(int status)
		{
			SetFormationStatus((int)MasterFormationStatusRecord.StatusType.Dribble, status);
		}

		/// <summary>フォーメーション補正ステータスの設定：パス</summary>
		public void SetFormationStatusPass(int status)
		{
			SetFormationStatus((int)MasterFormationStatusRecord.StatusType.Pass, status);
		}

		/// <summary>フォーメーション補正ステータスの設定：ディフェンス</summary>
		public void SetFormationStatusDefense(int status)
		{
			SetFormationStatus((int)MasterFormationStatusRecord.StatusType.Defense, status);
		}

		/// <summary>フォーメーション補正ステータスの設定</summary>
		public void SetFormationStatus(int statusType, int status)
		{
			// Like the position totals, the bonus is added onto FormationCorrect, so several
			// formation entries for the same status stack. A status type outside the four cases
			// changes nothing.
			switch (statusType)
			{
			case (int)MasterFormationStatusRecord.StatusType.Shoot:
				FormationCorrect.TotalShoot += status;
				break;
			case (int)MasterFormationStatusRecord.StatusType.Dribble:
				FormationCorrect.TotalDribble += status;
				break;
			case (int)MasterFormationStatusRecord.StatusType.Pass:
				FormationCorrect.TotalPass += status;
				break;
			case (int)MasterFormationStatusRecord.StatusType.Defense:
				FormationCorrect.TotalDefense += status;
				break;
			}
		}

		/// <summary>スキル効果の設定</summary>
		public void SetSkill(MasterSkillRecord masterSkill, float value, Chara.Chara chara, Formation formation)
		{
			// Self scales by the character's own stats with a count of 1, while each position
			// target uses that position's running totals and its player count from the formation.
			// AllMember applies the skill four times, once per position, so an add-type value ends
			// up multiplied by the whole side's player count.
			switch (masterSkill.Target)
			{
			case MasterSkillRecord.TargetType.Self:
				SetCorrect(masterSkill, value,
					chara.Shoot, chara.Dribble, chara.Pass, chara.Defense, 1);
				break;

			case MasterSkillRecord.TargetType.FW:
				SetCorrect(masterSkill, value, _totalFW.TotalShoot, _totalFW.TotalDribble, _totalFW.TotalPass, _totalFW.TotalDefense, formation.ForwardNum);
				break;

			case MasterSkillRecord.TargetType.MF:
				SetCorrect(masterSkill, value, _totalMF.TotalShoot, _totalMF.TotalDribble, _totalMF.TotalPass, _totalMF.TotalDefense, formation.MidFielderNum);
				break;

			case MasterSkillRecord.TargetType.DF:
				SetCorrect(masterSkill, value, _totalDF.TotalShoot, _totalDF.TotalDribble, _totalDF.TotalPass, _totalDF.TotalDefense, formation.DefenseNum);
				break;

			case MasterSkillRecord.TargetType.GK:
				SetCorrect(masterSkill, value, _totalGK.TotalShoot, _totalGK.TotalDribble, _totalGK.TotalPass, _totalGK.TotalDefense, formation.GoalKeeperNum);
				break;

			case MasterSkillRecord.TargetType.AllMember:
				SetCorrect(masterSkill, value, _totalFW.TotalShoot, _totalFW.TotalDribble, _totalFW.TotalPass, _totalFW.TotalDefense, formation.ForwardNum);
				SetCorrect(masterSkill, value, _totalMF.TotalShoot, _totalMF.TotalDribble, _totalMF.TotalPass, _totalMF.TotalDefense, formation.MidFielderNum);
				SetCorrect(masterSkill, value, _totalDF.TotalShoot, _totalDF.TotalDribble, _totalDF.TotalPass, _totalDF.TotalDefense, formation.DefenseNum);
				SetCorrect(masterSkill, value, _totalGK.TotalShoot, _totalGK.TotalDribble, _totalGK.TotalPass, _totalGK.TotalDefense, formation.GoalKeeperNum);
				break;
			}
		}

		/// <summary>スキル効果値の設定</summary>
		private void SetCorrect(MasterSkillRecord masterSkill,
			float value, int shoot, int dribble, int pass, int defense, int positionNum)
		{
			// The skill's status type picks both which of the passed stats is used and which
			// Correct field receives the result; any other status type adds nothing.
			switch (masterSkill.Status)
			{
			case MasterSkillRecord.StatusType.Shoot:
				CorrectShoot += CalcSkill(masterSkill, shoot, value, positionNum);
				break;
			case MasterSkillRecord.StatusType.Dribble:
				CorrectDribble += CalcSkill(masterSkill, dribble, value, positionNum);
				break;
			case MasterSkillRecord.StatusType.Pass:
				CorrectPass += CalcSkill(masterSkill, pass, value, positionNum);
				break;
			case MasterSkillRecord.StatusType.Defense:
				CorrectDefense += CalcSkill(masterSkill, defense, value, positionNum);
				break;
			}
		}

		/// <summary>スキル値の加算</summary>
		private float CalcSkill(MasterSkillRecord masterSkill, float value, float effectValue, Int32 positionNum)
		{
			// ステータスと効果値から計算する
			float resultValue = 0;

			// Add type: effect times player count, e.g. effect 5 on three forwards adds 15.
			// Multiply type: stat times effect percent, e.g. a forward shoot total of 400 with
			// effect 10 adds 40. Because effectValue is a float, the division by 100 keeps
			// fractions. A skill of neither type contributes 0.
			if (masterSkill.IsCalcTypeAdd)
			{
				// 増加型は効果値に選手人数を乗算した値を加算する
				resultValue += effectValue * positionNum;
			}
			else if (masterSkill.IsCalcTypeMultiply)
			{
				// 上昇型はステータスに効果値の割合を乗算した値を加算する
				resultValue += value * (effectValue / 100);
			}

			return resultValue;
		}

		//-------------------------------------------------------------------------
		// private
		//-------------------------------------------------------------------------

		private TotalStatusData _totalStatus;
		/// <summary>
		/// Per-position running sums, filled by SetPositionStatus and read by SetSkill.
		/// </summary>
		private TotalStatusData _totalFW;
		private TotalStatusData _totalMF;
		private TotalStatusData _totalDF;
		private TotalStatusData _totalGK;
	}

	/// <summary>
	/// A plain holder of five integer sums. SetStatus adds to four of them and leaves TotalStatus
	/// untouched, so that field changes only through direct writes.
	/// </summary>
	public class TotalStatusData
	{
		public int TotalStatus;
		public int TotalShoot;
		public int TotalDribble;
		public int TotalPass;
		public int TotalDefense;

		public TotalStatusData()
		{
			TotalStatus = 0;
			TotalShoot = 0;
			TotalDribble = 0;
			TotalPass = 0;
			TotalDefense = 0;
		}

		public void SetStatus(int shoot, int dribble, int pass, int defense)
		{
			TotalShoot += shoot;
			TotalDribble += dribble;
			TotalPass += pass;
			TotalDefense += defense;
		}
	}
}
