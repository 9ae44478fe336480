/*
 * Holds the master skill record given to SetSkill and exposes its id, returning -1 while no record
 * is held.
 */
using UnityEngine;
using Allavo.Data;
using Allavo.Data.Master;
using Allavo.Domain.Chara;


namespace Allavo.Domain.Skill {
	/// <summary>
	/// スキル詳細.
	/// </summary>
	class SkillDetail {

		/// @brief	マスタスキル
		public MasterSkillRecord MasterSkill { get; private set; }

		/// @brief	マスタ衣装
		public MasterCostumeRecord MasterCostume { get; private set; }

		/// @brief	所持衣装
		public Costume Costume { get; private set; }

		public bool LockFlg {
			get {
				// Always false, whatever record is held.
				return false;
			}
		}

		public int SkillId {
			get {
				// -1 stands for "no skill": before SetSkill runs, or after it is given null.
				return MasterSkill == null ? -1 : MasterSkill.SkillId;
			}
		}

		/// @brief	スキルをセットする
		public void SetSkill(int skillType, MasterSkillRecord masterSkill) {
			MasterSkill = masterSkill;
		}
	} // SkillDetail
}
