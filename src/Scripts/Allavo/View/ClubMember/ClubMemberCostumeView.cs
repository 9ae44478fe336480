/*
 * Shows one character's costume: its name in two labels, its Allavo value grouped by thousands,
 * and its level text. The technique level label and experience slider are shown only when the
 * costume's technique id is above zero, and the slider is then set to GetLvExpRate.
 */
using Allavo.Domain.Core;
using UnityEngine;
using UnityEngine.UI;
namespace Allavo.View.ClubMember
{
	internal class ClubMemberCostumeView : MonoBehaviour
	{
		[SerializeField]
		private Text _nameText;

		[SerializeField]
		private Text _wazaLevelText;

		[SerializeField]
		private Text _lvText;

		[SerializeField]
		private Text _allavoCostumeNameText;

		[SerializeField]
		private Text _allavoText;

		[SerializeField]
		private Slider _costumeLvSlider;


		public void UpdateView(int charaId)
		{
			var chara = GlobalData.Instance.CharaList.GetChara(charaId);
			this._nameText.text = chara.Costume.Name;
			_allavoCostumeNameText.text = chara.Costume.Name;
			// The #,0 format groups thousands with the current culture's separator, e.g. 12345
			// becomes "12,345".
			_allavoText.text = $"{chara.Costume.Allavo:#,0}";
			_lvText.text = chara.Costume.GetLvText();
			if (chara.Costume.WazaId <= 0)
			{
				// 技経験値を持たないコスチュームは
				// 技レベルと、技経験値スライダーは非表示。
				if (_wazaLevelText.gameObject.activeSelf) { _wazaLevelText.gameObject.SetActive(false); }
				if (_costumeLvSlider.gameObject.activeSelf) { _costumeLvSlider.gameObject.SetActive(false); }
			}
			else
			{
				if (!_wazaLevelText.gameObject.activeSelf) { _wazaLevelText.gameObject.SetActive(true); }
				if (!_costumeLvSlider.gameObject.activeSelf) { _costumeLvSlider.gameObject.SetActive(true); }
				_costumeLvSlider.value = chara.Costume.GetLvExpRate();
			}

		}

	}

}
