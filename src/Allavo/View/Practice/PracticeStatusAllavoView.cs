/*
 * Shows one bond value with an optional "(+N)" gain. The value is either a character's own costume
 * bond or the bond between two characters. Both UpdateView overloads look the value up and pass it
 * to SetAllavo, which shows the sum capped at ALLAVO_MAX.
 */
using UnityEngine;
using UnityEngine.UI;
using Allavo.Domain.Core;

namespace Allavo.View.Practice
{
	/// <summary>
	/// キズナ値の表示（ひとりなら監督とのキズナ、ふたりならふたりのキズナ）.
	/// </summary>
	public class PracticeStatusAllavoView : MonoBehaviour {
		/// <summary>キズナ値の上限.</summary>
		private const int ALLAVO_MAX = 99999;

		[SerializeField] private Text _allavoText;
		[SerializeField] private Text _addAllavoText;

		public void UpdateView(int charaId, int addAllavo, bool isShowAdd)
		{
			Domain.Chara.Chara chara = GlobalData.Instance.CharaList.GetChara(charaId);
			this.SetAllavo(chara.Costume.Allavo, addAllavo, isShowAdd);
		}

		public void UpdateView(int charaId, int targetId, int addAllavo, bool isShowAdd)
		{
			this.SetAllavo(GlobalData.Instance.CharaAllavoList.GetAllavo(charaId, targetId), addAllavo, isShowAdd);
		}

		private void SetAllavo(int allavo, int addAllavo, bool isShowAdd)
		{
			// The shown value already includes the gain. For example, 99990 plus 20 is 100010,
			// which shows as 99999. The gain text appears only when asked for and above zero.
			this._allavoText.text = Mathf.Min(allavo + addAllavo, ALLAVO_MAX).ToString();
			this._addAllavoText.text = isShowAdd && addAllavo > 0 ? "(+" + addAllavo + ")" : string.Empty;
		}
	}
}
