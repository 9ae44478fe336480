/*
 * Debug-menu panel for adding items. The dropdown is filled from the item master as "id:name"
 * entries. One button adds an entered count to the chosen item, and another asks the server to max
 * out the supplied items. Both buttons refuse to run while GlobalData has no item list, and each
 * updates that list from the server response.
 */
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Allavo.Scene;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.DebugMenu;

namespace Allavo.View.DebugMenu
{
	public class DebugMenuItemView : DebugMenuViewBase
	{
		[SerializeField]
		Dropdown _addItemIdDropdown;
		[SerializeField]
		InputField _addItemAddNumInputField;

		public override void InitView (DebugMenuScene root)
		{
			base.InitView (root);

			InitAddItem();
		}

		public void InitAddItem()
		{
			Singleton<MasterDataManager>.Instance.LoadMasterItem();
			var itemList = Singleton<MasterDataManager>.Instance.MasterItem.FindAll();

			_addItemIdDropdown.options.Clear ();

			foreach (var pair in itemList) {
				var item = pair.Value;

				var op = new Dropdown.OptionData(string.Format ("{0}:{1}", item.item_id, item.name));
				_addItemIdDropdown.options.Add (op);
			}

			_addItemIdDropdown.RefreshShownValue ();
		}

		public void OnClickAddItemButton()
		{
			var globalData = GlobalData.Instance;

			// A null item list is treated as not yet authenticated; an error is shown and no
			// request is sent.
			if (globalData.ItemList == null) {
				_root.SetDebugInfoTextError ("ユーザー認証できていないため実行できませんでした");
				return;
			}

			var selectString = _addItemIdDropdown.options[_addItemIdDropdown.value].text;
			// The text before the first ':' is the item id, e.g. "3001:Name" gives "3001".
			var itemIdString = selectString.Substring (0, selectString.IndexOf (':'));

			var addNumString = _addItemAddNumInputField.text;
			// Only empty text is rejected here; non-numeric text still reaches int.Parse below and
			// throws.
			if (string.IsNullOrEmpty (addNumString)) {
				_root.SetDebugInfoTextError ("加算値が不正な値です");
				return;
			}

			var requestParam = new DebugAddItemApiRequest ();
			requestParam.itemId = int.Parse (itemIdString);
			requestParam.addNum = int.Parse (addNumString);

			// Read before the request so the message shows the count before and after, e.g. 5->15.
			var beforeNum = GlobalData.Instance.ItemList.GetNum (requestParam.itemId);

			var api = new DebugAddItemApi ();
			api.Request (requestParam, (response) => {
				GlobalData.Instance.ItemList.UpdateItem(response.itemResponse);

				var message = string.Format ("アイテムを加算しました({0}->{1})", beforeNum, response.itemResponse.itemNum);
				_root.SetDebugInfoTextSuccess (message);
			});
		}

		public void OnClickAddItemFullButton()
		{
			var globalData = GlobalData.Instance;

			if (globalData.ItemList == null) {
				_root.SetDebugInfoTextError ("ユーザー認証できていないため実行できませんでした");
				return;
			}

			var requestParam = new DebugAddItemFullAPIRequest ();

			var api = new DebugAddItemFullAPI ();
			api.Request (requestParam, (response) => {
				var gloablData = GlobalData.Instance;
				gloablData.ItemList.UpdateItems(response.itemResponses);

				var message = string.Format ("差し入れアイテムの所持数を最大にしました", 1);
				_root.SetDebugInfoTextSuccess (message);
			});
		}
	}
}
