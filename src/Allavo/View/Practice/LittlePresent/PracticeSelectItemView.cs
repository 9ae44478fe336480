/*
 * Makes a dragged gift item follow the finger, and on release gives it to the character under it.
 * SelectItem stores the item, sets the scene's select flag and starts a per-frame drag loop.
 * HandOverLittlePresent ends that loop and clears the flag; if a character is hit, it fills in the
 * one-person target and opens the count popup. The held item and image are dropped in either case.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Unity;
using Allavo.Scene;
using Allavo.View.SdCharaRoom;

namespace Allavo.View.Practice.LittlePresent
{
	/// <summary>
	/// 指で運んでいる差し入れアイテム. 離した所の部員に渡す.
	/// </summary>
	public class PracticeSelectItemView : ViewMonoBehaviour
	{
		[SerializeField] private PracticeScene _practiceScene;
		[SerializeField] private PracticeItemNumSelectPopupController _itemNumSelectPopupController;
		[SerializeField] private Image _itemImage;

		private Image _selectItemImage;
		private PracticeItemListLayoutView.ItemData _selectItemData;
		private bool _isHandOver;

		public void SelectItem(Image itemImage, PracticeItemListLayoutView.ItemData itemData)
		{
			_selectItemImage = itemImage;
			_selectItemData = itemData;
			_itemImage.sprite = itemImage.sprite;
			_isHandOver = false;
			_practiceScene.SetSelectItemFlg(true);
			gameObject.SetActive(true);
			// Moves once right away, so the first frame is not drawn at the old position.
			OnDrag();
			StartCoroutine(UpdateSelectItem());
		}

		/// <summary>離した所にいる部員に渡す. 誰もいなければ一覧に戻す.</summary>
		public void HandOverLittlePresent()
		{
			// The flag ends the drag loop, and deactivating the object also stops its coroutines.
			_isHandOver = true;
			gameObject.SetActive(false);
			_practiceScene.SetSelectItemFlg(false);
			// A release without a prior SelectItem, or a second release, finds no item and stops
			// here.
			if (_selectItemData == null)
			{
				return;
			}

			SdCharaController controller = _practiceScene.SdController;
			int index = controller.SearchTouchSdChara(transform.position, true);
			if (index != -1)
			{
				_selectItemData.onePersonCharaIndex = index;
				_selectItemData.onePersonCharaId = controller.GetCharaId(index);
				// Any second target left over from a previous gift is reset to -1.
				_selectItemData.twoPersonCharaIndex = -1;
				_selectItemData.twoPersonCharaId = -1;
				Texture sdTexture = controller.GetCharaView(index).GetCharaTexture();
				controller.littlePresentTarget(index);
				_itemNumSelectPopupController.DisplayPopup(_selectItemImage, sdTexture, _selectItemData, _practiceScene.IsTutorial());
				_practiceScene.OnLittlePresentCharaTutorial();
			}
			_selectItemData = null;
			_selectItemImage = null;
		}

		private IEnumerator UpdateSelectItem()
		{
			while (!_isHandOver)
			{
				OnDrag();
				yield return null;
			}
		}

		private void OnDrag()
		{
			Vector3 pos = Camera.main.ScreenToWorldPoint(SingletonMonoBehaviour<TouchManager>.Instance.GetTouchPosition());
			pos.z = transform.position.z;
			transform.position = pos;
		}
	}
}
