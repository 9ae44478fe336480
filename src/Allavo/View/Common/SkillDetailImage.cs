/*
 * Shows a skill's image and an equipped marker on the skill detail screen. UpdateView derives the
 * marker from the player's data: a held skill counts as equipped when its owning character has it
 * in either field slot or in the bench slot. SetStateActive sets the marker directly.
 */
using Allavo.Domain.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Common
{
	/// <summary>
	/// スキル詳細画面用画像
	/// </summary>
	public class SkillDetailImage : ViewMonoBehaviour
	{
		/// <summary>
		/// スキルの画像
		/// </summary>
		[SerializeField]
		private Image _skillImage;

		/// <summary>
		/// 状態用取得 (装着中)
		/// </summary>
		[SerializeField]
		private GameObject _skillStateObject;

		/// <summary>
		/// オブジェクトに反映
		/// </summary>
		public void UpdateView(int objectType, int objectId, int objectNum, bool isUserHold)
		{
			bool isSkillEquip = false;
			if(isUserHold) {
				var skill = GlobalData.Instance.SkillList.GetSkill(objectId);
				// A skill missing from the list, or one whose owner is not found, leaves the
				// marker off.
				var chara = skill == null ? null : GlobalData.Instance.CharaList.GetChara(skill.MasterSkill.CharaId);
				isSkillEquip = chara != null && (chara.FieldSkill_1.SkillId == objectId || chara.FieldSkill_2.SkillId == objectId || chara.BenchSkill.SkillId == objectId);
			}
			_skillStateObject.SetActive(isSkillEquip);
		}

		/// <summary>
		/// 更新
		/// </summary>
		public void UpdateImage(Sprite sprite)
		{
			// A clear color hides the image when there is no sprite, instead of drawing a plain
			// white box.
			_skillImage.color = sprite == null ? Color.clear : Color.white;
			_skillImage.sprite = sprite;
		}

		/// <summary>
		/// 状態用取得情報の表示を設定
		/// </summary>
		public void SetStateActive(bool active)
		{
			_skillStateObject.SetActive(active);
		}
	}
}
