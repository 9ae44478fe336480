/*
 * Joins a skill's per-user server state (a SkillResponse holding id and duplicate count) with its
 * master record, found through MasterDataManager by skill id. Each constructor ends with both
 * fields set: from an id with a zero-count response, from a response, or from another Skill. The
 * copy constructor carries over only the id and the duplicate count. The name, effect value and
 * description combine both sources, so the duplicate count appends "+N" to the name and moves the
 * value toward MaxValue.
 */
using UnityEngine;

using Amazing;

using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;

using Allavo.Infrastructure.WebAPI.Core;
using Allavo.Infrastructure.WebAPI.Skill;

namespace Allavo.Domain.Chara
{
	//---------------------------------------------
	// Skillクラス
	//---------------------------------------------

	public class Skill
	{
		private SkillResponse _skill;
		private MasterSkillRecord _masterSkill;

		// スキルIDからの登録
		public Skill(int skillId)
		{
			MasterDataManager masterDataManager = Singleton<MasterDataManager>.Instance;

			_masterSkill = masterDataManager.MasterSkill.Find(skillId);
			_skill = new SkillResponse();
			// The new response sets only skillId, so the duplicate count keeps its default.
			_skill.skillId = skillId;
		}

		// レスポンスからの登録
		public Skill(SkillResponse response)
		{
			Constructor(response);
		}

		// コピーコンストラクタ
		public Skill(Skill skill)
		{
			SkillResponse response = new SkillResponse();
			response.skillId = skill._skill.skillId;
			response.duplicateCount = skill._skill.duplicateCount;
			Constructor(response);
		}

		//---------------------------------------------
		// プロパティ
		//---------------------------------------------

		// スキルID
		public int SkillId {
			// The id comes from the master record, not from the stored response.
			get { return _masterSkill.SkillId; }
		}

		// スキル名
		public string SkillName {
			get
			{
				if(_skill != null && _skill.duplicateCount > 0) {
					return _masterSkill.Name + "+" + _skill.duplicateCount;
				} else {
					return _masterSkill.Name;
				}
			}
		}

		// スキルの効果値
		public float SkillValue {
			get
			{
				float value = _masterSkill.Value;
				// The MaxDuplicate > 0 guard keeps the ratio from dividing by zero; with no
				// duplicates the base value is used.
				if(_skill != null && _skill.duplicateCount > 0 && _masterSkill.MaxDuplicate > 0) {
					float ratio = (float)_skill.duplicateCount / (float)_masterSkill.MaxDuplicate;
					// With Value 10, MaxValue 20, MaxDuplicate 5 and duplicateCount 2, the ratio
					// is 0.4 and the result is 14. Mathf.Lerp clamps the ratio, so counts above
					// MaxDuplicate give MaxValue.
					value = Mathf.Lerp(_masterSkill.Value, _masterSkill.MaxValue, ratio);
				}

				return value;
			}
		}

		// スキルの説明文
		public string SkillDescription {
			// The description is filled with the duplicate-scaled value, not the raw master Value.
			get { return TextReplacer.SkillDescription(MasterSkill.Description, SkillValue); }
		}

		// 重複回数
		public int DuplicateCount {
			get { return _skill.duplicateCount; }
		}

		// 重複可能回数
		public int DuplicateMax {
			get { return _masterSkill.MaxDuplicate; }
		}

		// ステータス
		public int Status {
			get { return _masterSkill.Status; }
		}

		// 効果値算出タイプ判定
		public bool IsCalcTypeAdd {
			get { return _masterSkill.IsCalcTypeAdd; }
		}

		public bool IsCalcTypeMultiply {
			get { return _masterSkill.IsCalcTypeMultiply; }
		}

		// 重複報酬オブジェクト所持判定
		public bool IsDuplicateRewardObject {
			get { return _masterSkill.DuplicateType != (int)SkillDuplicateRewardType.NONE; }
		}

		// マスターデータ取得
		public MasterSkillRecord MasterSkill {
			get { return _masterSkill; }
		}
		//---------------------------------------------
		// サーバーからの取得
		//---------------------------------------------

		// レスポンスからの登録
		public void Constructor(SkillResponse response)
		{
			// The master record is looked up again from the response's skillId each time, so an
			// update with a response can change which master record is used.
			_skill = response;
			_masterSkill = Singleton<MasterDataManager>.Instance
									.MasterSkill.Find(_skill.skillId);
		}

	   //---------------------------------------------
	   // 更新
	   //---------------------------------------------

		public void UpdateResponse(SkillResponse response)
		{
			Constructor(response);
		}
	}

}
