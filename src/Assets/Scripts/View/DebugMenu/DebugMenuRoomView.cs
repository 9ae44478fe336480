/*
 * A debug panel for room items: a dropdown listing every room item from the master, a button that
 * adds a typed number of the selected item, and a button that asks the server to max out every
 * room item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Infrastructure.WebAPI.DebugMenu;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Scene;

namespace Allavo.View.DebugMenu
{
	public class DebugMenuRoomView : DebugMenuViewBase
	{
		[SerializeField]
		private Dropdown _roomItemIdDropdown;

		[SerializeField]
		private InputField _addNumInputField;

		//初期化
		public override void InitView(DebugMenuScene root)
		{
			// 親
			base.InitView(root);			

			// 部屋アイテム一覧
			InitRoomItems();
		}

		// 部屋アイテム一覧
		private void InitRoomItems()
		{
			// Cleared first so a repeat call rebuilds the list instead of appending to it.
			_roomItemIdDropdown.options.Clear();

			Dictionary<string, MasterRoomItemRecord> list = Singleton<MasterDataManager>.Instance.MasterRoomItem.FindAll();
			
			foreach (KeyValuePair<string, MasterRoomItemRecord> masterRoom in list)
			{
				// Labels are "id:name"; OnClickRoomItemAddButton takes the id back as the text
				// before the first colon.
				string key = string.Format("{0}:{1}", masterRoom.Value.RoomItemId, masterRoom.Value.Name);
				var item = new Dropdown.OptionData(key);
				_roomItemIdDropdown.options.Add(item);
			}
			_roomItemIdDropdown.RefreshShownValue();
		}

		// 部屋アイテム個数加算
		public void OnClickRoomItemAddButton()
		{
			// The selection is read before the count check; an empty count field only stops the
			// request.
			string roomItemStr = _roomItemIdDropdown.options[_roomItemIdDropdown.value].text;
			string roomItemId = roomItemStr.Substring(0, roomItemStr.IndexOf(':'));

			string addNum = _addNumInputField.text;
			if (string.IsNullOrEmpty(addNum))
			{
				_root.SetDebugInfoTextError("加算数が不正な値です");
				return;
			}

			//部屋アイテム個数加算
			var request = new DebugRoomItemAddAPIRequest();
			request.roomItemId = int.Parse(roomItemId);
			// Only emptiness is checked above; non-numeric text makes int.Parse throw here.
			request.addNum = int.Parse(addNum);
			var api = new DebugRoomItemAddAPI();
			api.Request(request, response =>
			    {
				// デバッグ情報
				string debugInfoStr = string.Format("部屋アイテム数を加算しました({0})", response.roomItem.roomItemNum);
				_root.SetDebugInfoTextSuccess(debugInfoStr);
				});
		}

		// 部屋アイテム個数全加算
		public void OnClickRoomItemAddFullButton()
		{
			//部屋アイテム個数全加算
			var request = new DebugRoomItemAddFullAPIRequest();
			var api = new DebugRoomItemAddFullAPI();
			api.Request(request, response =>
			    {
				// デバッグ情報
				string debugInfoStr = "全ての部屋アイテム所持数を最大にしました。アプリを再起動してください。";
				_root.SetDebugInfoTextSuccess(debugInfoStr);
				});
		}
	}
}
