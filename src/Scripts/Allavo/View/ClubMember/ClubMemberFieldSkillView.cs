/*
 * Shows one of a character's two field skills: fieldSkillNum 2 selects FieldSkill_2, and any other
 * value selects FieldSkill_1. Each is looked up in the global skill list by id, with the
 * character's own skill object as fallback.
 */
using Allavo.Domain.Core;
using Allavo.Domain.Skill;
using UnityEngine;
using UnityEngine.UI;
namespace Allavo.View.ClubMember
{
	internal class ClubMemberFieldSkillView : MonoBehaviour
	{
		#region field

		[SerializeField]
		private Text _nameText;

		[SerializeField]
		private Text _descriptionText;

		#endregion


		public void UpdateView(int charaId, int fieldSkillNum)
		{
			var chara = GlobalData.Instance.CharaList.GetChara(charaId);
			var skill = GlobalData.Instance.SkillList.GetSkill(chara.FieldSkill_1.SkillId);
			if (skill == null)
			{
				skill = chara.FieldSkill_1;
			}
			// The first skill is always resolved first and is overwritten only when 2 is
			// requested.
			if (fieldSkillNum == 2)
			{
				skill = GlobalData.Instance.SkillList.GetSkill(chara.FieldSkill_2.SkillId);
				if (skill == null)
				{
					skill = chara.FieldSkill_2;
				}
			}
			this._nameText.text = skill.SkillName;
			this._descriptionText.text = skill.SkillDescription;

		}
	}

}
