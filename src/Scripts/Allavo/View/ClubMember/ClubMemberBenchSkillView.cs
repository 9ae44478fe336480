/*
 * Shows one character's bench skill name and description. The skill comes from the global skill
 * list by id, with the character's own bench skill as fallback, and the unlock object is hidden on
 * every update.
 */
using UnityEngine;
using Amazing.Unity;
using Allavo.Domain.Core;
using UnityEngine.UI;
namespace Allavo.View.ClubMember
{
	internal class ClubMemberBenchSkillView : MonoBehaviour
	{
		[SerializeField]
		private Text _nameText;

		[SerializeField]
		private Text _descriptionText;

		[SerializeField]
		private GameObject _unlockObject;

		public void UpdateView(int charaId)
		{
			var chara = GlobalData.Instance.CharaList.GetChara(charaId);
			var skill = GlobalData.Instance.SkillList.GetSkill(chara.BenchSkill.SkillId);
			if (skill == null)
			{
				skill = chara.BenchSkill;
			}
			this._nameText.text = skill.SkillName;
			this._descriptionText.text = skill.SkillDescription;
			_unlockObject.SetActive(false);

		}

	}

}
