/*
 * Shows a special skill's status marker. It looks up the current event's entry for a skill id and
 * activates only the object at index Status minus one, hiding the rest. If no entry exists or no
 * object matches that index, the whole view is hidden.
 */
using UnityEngine;
using Allavo.Domain.Core;
using Allavo.Domain.Skill;

namespace Allavo.View.Skill
{
	public class SkillSpecialView : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] _statusObjectArray;

		public MasterSkillSpecial SkillSpecial
		{
			get;
			private set;
		}

		public void SetDisplaySkillSpecial(int skillId)
		{
			var isDisplay = false;
			SkillSpecial = GlobalData.Instance.MasterSkillSpecialList.GetNowEventSkillSpecial(skillId);
			if (SkillSpecial != null)
			{
				if (!gameObject.activeSelf)
				{
					gameObject.SetActive(true);
				}
				var statusLength = _statusObjectArray.Length;
				// Status 2 maps to index 1.
				var displayStatus = SkillSpecial.Status - 1;
				for (int i = 0; i < statusLength; i++)
				{
					if (i == displayStatus)
					{
						if (!_statusObjectArray[i].activeSelf)
						{
							_statusObjectArray[i].SetActive(true);
						}
						isDisplay = true;
						continue;
					}
					else
					{
						if (_statusObjectArray[i].activeSelf)
						{
							_statusObjectArray[i].SetActive(false);
						}
					}
				}
			}
			if (!isDisplay)
			{
				if (gameObject.activeSelf)
				{
					gameObject.SetActive(false);
				}
			}
		}
	}
}
