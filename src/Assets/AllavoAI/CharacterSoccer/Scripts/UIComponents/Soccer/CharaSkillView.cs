/*
 * Fills a panel that describes one skill slot of a character: the skill name and description from
 * the skill list, plus the character's icon and name. The three initializers differ only in which
 * slot they read (field 1, field 2 or bench). Each hides the panel first and reactivates it only
 * once the character exists and the slot holds a skill id above 0, so a failed lookup leaves it
 * hidden.
 */
using Amazing.Unity;
using Allavo.Core;
using Allavo.Domain.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Soccer
{
	public class CharaSkillView : ViewMonoBehaviour
	{
		/// <summary>
		/// キャラが所持しているスキルのタイトルを表示します。
		/// </summary>
		[SerializeField]
		private Text _fieldSkillTitle;
		/// <summary>
		/// キャラが所持しているスキルの詳細を表示します。
		/// </summary>
		[SerializeField]
		private Text _fieldSkillDetail;
		/// <summary>
		/// キャラ本人の画像表示
		/// </summary>
		[SerializeField]
		private Image _charaIcon;
		/// <summary>
		/// キャラの名前を表示します。
		/// </summary>
		[SerializeField]
		private Text _charaName;

		public void InitializeFieldSkill_1(int charaId)
		{
			// Hiding first means an early return leaves earlier content out of view.
			gameObject.SetActive(false);
			var character = GlobalData.Instance.CharaList.GetChara(charaId);
			if (character == null) {
				return;
			}
			if (character.FieldSkill_1.SkillId <= 0) {
				return;
			}
			gameObject.SetActive(true);
			// Uses the general skill list, not the event special-skill master.
			var skill = GlobalData.Instance.SkillList.GetSkill(character.FieldSkill_1.SkillId);
			_fieldSkillTitle.SetText(skill.SkillName);
			_fieldSkillDetail.SetText(skill.SkillDescription);
			// The sprite is set by the callback given to the loader, not on this line.
			GameAssetManager.Instance.LoadCharaIconImage(character.CharaId, asset => _charaIcon.sprite = asset);
			_charaName.SetText("{0}", character.Name);
		}

		public void InitializeFieldSkill_2(int charaId)
		{
			gameObject.SetActive(false);
			var character = GlobalData.Instance.CharaList.GetChara(charaId);
			if (character == null)
			{
				return;
			}
			if (character.FieldSkill_2.SkillId <= 0)
			{
				return;
			}
			gameObject.SetActive(true);
			var skill = GlobalData.Instance.SkillList.GetSkill(character.FieldSkill_2.SkillId);
			_fieldSkillTitle.SetText(skill.SkillName);
			_fieldSkillDetail.SetText(skill.SkillDescription);
			GameAssetManager.Instance.LoadCharaIconImage(character.CharaId, asset => _charaIcon.sprite = asset);
			_charaName.SetText("{0}", character.Name);
		}

		public void InitializeBenchSkill(int charaId)
		{
			gameObject.SetActive(false);
			var character = GlobalData.Instance.CharaList.GetChara(charaId);
			if (character == null)
			{
				return;
			}
			if (character.BenchSkill.SkillId <= 0)
			{
				return;
			}
			gameObject.SetActive(true);
			var skill = GlobalData.Instance.SkillList.GetSkill(character.BenchSkill.SkillId);
			_fieldSkillTitle.SetText(skill.SkillName);
			_fieldSkillDetail.SetText(skill.SkillDescription);
			GameAssetManager.Instance.LoadCharaIconImage(character.CharaId, asset => _charaIcon.sprite = asset);
			_charaName.SetText("{0}", character.Name);
		}
	}
}
