/*
 * Shows or hides the gift item window and passes list work to the item list view. SetItemList runs
 * that view's list build as a coroutine on this object, so this object must be active when it is
 * called.
 */
using UnityEngine;

namespace Allavo.View.Practice.LittlePresent
{
	/// <summary>
	/// 差し入れのアイテム一覧ウィンドウ.
	/// </summary>
	public class PracticeLittlePresentView : MonoBehaviour
	{
		[SerializeField] private GameObject _window;
		[SerializeField] private PracticeItemListView _itemListView;

		public bool IsShowItemList { get { return _window.activeSelf; } }

		public bool IsCanShowItemList { get { return _itemListView.IsCanShowItemList; } }

		public void SetItemList()
		{
			StartCoroutine(_itemListView.SetItemList());
		}

		public void UpdateItemList(int itemId, int itemNum)
		{
			_itemListView.UpdateItemList(itemId, itemNum);
		}

		public void DisplayWindow()
		{
			_window.SetActive(true);
		}

		public void HideWindow()
		{
			_window.SetActive(false);
		}
	}
}
