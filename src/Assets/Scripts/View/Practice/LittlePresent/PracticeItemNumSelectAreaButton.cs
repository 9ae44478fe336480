/*
 * Button area of the amount popup. DisplayPopup stores the chosen ItemData and enables the present
 * button only when GetSelectableNum is positive for the people currently chosen in the what/who
 * area. It hides the character-list button for one-only items, and the tutorial state can override
 * both. The present handlers read the partner id and the slider count from the sibling areas, send
 * the request through the scene, start the SD present animation, and close the popup. Switching
 * recomputes the button after the one-person and two-person views swap.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

using Amazing;
using Amazing.Audio;
using Allavo.Core;
using Allavo.Scene;
using Allavo.View.SdChara;

namespace Allavo.View.Practice.LittlePresent
{
    public class PracticeItemNumSelectAreaButton : MonoBehaviour
    {
		[SerializeField] private PracticeScene _practiceScene;
		[SerializeField] private PracticeItemNumSelectPopupView _itemNumSelectPopupView;
		[SerializeField] private PracticeItemNumSelectAreaWhatWho _areaWhatWho;
		[SerializeField] private PracticeItemNumSelectAreaNumSelect _areaNumSelect;
		[SerializeField] private Button _cancelButton;
		[SerializeField] private Button _littlePresentButton;
		[SerializeField] private Button _showCharaListButton;
		[SerializeField] private PracticeCharaListView _charaListView;

		private PracticeItemListLayoutView.ItemData _itemData;
		private bool _isTutorial;

		private void OnDestroy()
		{
			_itemData = null;
		}

		public void DisplayPopup(PracticeItemListLayoutView.ItemData itemData, bool isTutorial)
		{
			_itemData = itemData;
			_isTutorial = isTutorial;

			// TwoPersonCharaId is -1 until a partner is picked, which selects the one-person rule.
			if (_itemData.GetSelectableNum(_areaWhatWho.OnePersonCharaId, _areaWhatWho.TwoPersonCharaId) > 0)
			{
				_littlePresentButton.interactable = true;
			}
			else
			{
				_littlePresentButton.interactable = false;
			}

			if (_itemData.oneOnly == 0)
			{
				_showCharaListButton.gameObject.SetActive(true);
			}
			else
			{
				_showCharaListButton.gameObject.SetActive(false);
			}

			// In the tutorial, cancel is disabled. In the LittlePresentChara2 state the character
			// list is forced visible and presenting is blocked. In any other tutorial state
			// presenting is allowed regardless of the selectable count.
			if (_isTutorial)
			{
				_cancelButton.interactable = false;
				if (_practiceScene.TutorialState == PracticeScene.TutorialPracticeState.LittlePresentChara2)
				{
					_showCharaListButton.gameObject.SetActive(true);
					_showCharaListButton.onClick.AddListener(_practiceScene.OnLittlePresentCharaListTutorial);
					_littlePresentButton.interactable = false;

				}
				else
				{
					_showCharaListButton.gameObject.SetActive(false);
					_littlePresentButton.interactable = true;
				}

			}
		}

		public void Switching()
		{
			if (_itemData.GetSelectableNum(_areaWhatWho.OnePersonCharaId, _areaWhatWho.TwoPersonCharaId) > 0)
			{
				_littlePresentButton.interactable = true;
			}
			else
			{
				_littlePresentButton.interactable = false;
			}
			// In the tutorial, the selectable-count result is overridden and presenting stays
			// enabled.
			if (_isTutorial)
			{
				_showCharaListButton.gameObject.SetActive(false);
				_littlePresentButton.interactable = true;
			}
		}

		public void OnClickCancel()
		{
			AudioManager.Instance.PlaySE((int)AUDIO_SE.CANCEL);

			var controller = _practiceScene.SdController;
			controller.littlePresentTargetCancel(_itemData.onePersonCharaIndex);

			_itemNumSelectPopupView.HidePopUp();
		}

		public void OnClickLittlePresent()
		{
			// Copies the picked partner id into the shared ItemData before the request, so the
			// request sees it.
			_itemData.twoPersonCharaId = _areaWhatWho.TwoPersonCharaId;
			var num = _areaNumSelect.GetUseItemNum();
			_practiceScene.RequestPracticeLittlePresentAPI(_itemData, num);

			var controller = _practiceScene.SdController;
			controller.littlePresent(_itemData.onePersonCharaIndex, _areaWhatWho.GetItemTexture());

			_itemNumSelectPopupView.HidePopUp();
		}

		/// <summary>
		/// Pair version. The partner's SD index is looked up and stored in ItemData before
		/// RequestPracticeLittlePresent2API gets the data, and the same index drives the pair
		/// animation.
		/// </summary>
		public void OnClickLittlePresent2()
		{
			_itemData.twoPersonCharaId = _areaWhatWho.TwoPersonCharaId;
			var num = _areaNumSelect.GetUseItemNum();

			var controller = _practiceScene.SdController;
			var onePersonCharaIndex = _itemData.onePersonCharaIndex;
			var twoPersonCharaIndex = controller.GetCharaIndex(_itemData.twoPersonCharaId);
			_itemData.twoPersonCharaIndex = twoPersonCharaIndex;

			_practiceScene.RequestPracticeLittlePresent2API(_itemData, num);

			var texture = _areaWhatWho.GetItemTexture();
			controller.littlePresent2(onePersonCharaIndex, twoPersonCharaIndex, texture);

			_itemNumSelectPopupView.HidePopUp();
		}

		/// <summary>
		/// Lets the slider area switch presenting on or off during the tutorial.
		/// </summary>
		public void SetButtonInteractable(bool interactable)
		{
			_littlePresentButton.interactable = interactable;
		}

		public void OnShowCharaList()
		{
			AudioManager.Instance.PlaySE((int)AUDIO_SE.DECIDE);

			int charaId = _itemData.onePersonCharaId;
			_charaListView.Display(charaId, _isTutorial);
		}
	}
}
