/*
 * Wraps one gift popup made of three areas: who and what, the count selector, and the buttons.
 * Setup stores the hide callback, prepares two of the areas and starts hidden. DisplayPopup passes
 * the item to each area and shows the popup only when isDisplay is set. Switching flips visibility
 * and tells each area to switch, while HidePopUp hides the popup and by default runs the hide
 * callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Practice.LittlePresent
{
	/// <summary>
	/// 差し入れの相手と個数を選ぶポップアップ（ひとり用とふたり用がある）.
	/// </summary>
	public class PracticeItemNumSelectPopupView : MonoBehaviour
	{
		[SerializeField] private PracticeItemNumSelectAreaWhatWho _areaWhatWho;
		[SerializeField] private PracticeItemNumSelectAreaNumSelect _areaNumSelect;
		[SerializeField] private PracticeItemNumSelectAreaButton _areaButton;

		private Action _hideCallback;

		public void Setup(Action hideCallback)
		{
			_hideCallback = hideCallback;
			_areaWhatWho.Setup();
			_areaNumSelect.Setup();
			gameObject.SetActive(false);
		}

		/// <param name="isDisplay">最初に見せる方か</param>
		/// <param name="isActive">SDキャラを表示するか</param>
		public void DisplayPopup(Image itemImage, Texture sdTexture, PracticeItemListLayoutView.ItemData itemData, bool isDisplay, bool isActive, bool isTutorial)
		{
			gameObject.SetActive(isDisplay);
			_areaWhatWho.DisplayPopup(itemImage, sdTexture, itemData, isActive);
			_areaNumSelect.DisplayPopup(itemData, isTutorial);
			_areaButton.DisplayPopup(itemData, isTutorial);
		}

		/// <param name="isCallback">もう一方のポップアップも閉じさせるか</param>
		public void HidePopUp(bool isCallback = true)
		{
			_areaWhatWho.HidePopUp();
			gameObject.SetActive(false);
			if (isCallback && _hideCallback != null)
			{
				_hideCallback();
			}
		}

		public bool IsDisplay()
		{
			return gameObject.activeSelf;
		}

		public void SelectTwoPerson(int charaId, Texture sdTexture)
		{
			// Choosing a second person updates the who-and-what area with the character, while the
			// other two areas only switch. Visibility is left unchanged.
			_areaWhatWho.SelectTwoPerson(charaId, sdTexture);
			_areaNumSelect.Switching();
			_areaButton.Switching();
		}

		/// <summary>ひとり用とふたり用の表示を入れ替える.</summary>
		public void Switching()
		{
			gameObject.SetActive(!gameObject.activeSelf);
			_areaWhatWho.Switching();
			_areaNumSelect.Switching();
			_areaButton.Switching();
		}
	}
}
