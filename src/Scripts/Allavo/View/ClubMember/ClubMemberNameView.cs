/*
 * Shows a character's name from the master character record and hides the level label, next value,
 * next label and level slider on every update.
 */
using Amazing.Unity;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Team;
using UnityEngine;
using UnityEngine.UI;
namespace Allavo.View.ClubMember
{
	internal class ClubMemberNameView : MonoBehaviour
	{

		[SerializeField]
		private Text _nameText;

		[SerializeField]
		private Text _lvText;

		[SerializeField]
		private Text _nextValue;

		[SerializeField]
		private Text _nextText;

		[SerializeField]
		private Slider _charaLvSlider;

		public void UpdateView(int charaId)
		{
			// Find has to return a record for charaId, since Name is read without a null check.
			var master = Amazing.Singleton<MasterDataManager>.Instance.MasterChara.Find(charaId);
			this._nameText.text = master.Name;
			// 事項は非表示にする（レベルなどない使用に変更になったため）
			_lvText.gameObject.SetActive(false);
			_nextValue.gameObject.SetActive(false);
			_charaLvSlider.gameObject.SetActive(false);
			_nextText.gameObject.SetActive(false);
		}
	}

}
