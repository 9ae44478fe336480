/*
 * Asks the debug/room_item_add endpoint to add addNum copies of one room item and returns a
 * RoomItemResponse. Request keeps the callback and posts the serialized parameters. OnCompleted
 * parses the reply and passes it to that callback.
 */
using System.Collections.Generic;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Room;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	/// <summary>
	/// ORANGE lv1.6.0 部屋アイテム追加API
	/// </summary>
	public class DebugRoomItemAddAPI : BaseAPI
	{
		public const string path = "debug/room_item_add";

		private System.Action<DebugRoomItemAddAPIResponse> _callback;

		// リクエスト
		public void Request(DebugRoomItemAddAPIRequest param, System.Action<DebugRoomItemAddAPIResponse> callback)
		{
			_callback = callback;

			string url = ApplicationConfig.GetApplicationServerURL() + path;

			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();

			this.RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			DebugRoomItemAddAPIResponse response = new DebugRoomItemAddAPIResponse ();
			response = UnityEngine.JsonUtility.FromJson<DebugRoomItemAddAPIResponse> (json);

			// There is no null check here, so Request must be given a non-null callback or this
			// line throws.
			_callback (response);
		}

		// 異常
		protected override void OnError ()
		{
			
		}
	}

	/// <summary>
	/// ORANGE lv1.6.0 部屋アイテム追加API リクエストパラメータ
	/// </summary>
	[System.Serializable]
	public class DebugRoomItemAddAPIRequest : RequestParameter
	{
		public int roomItemId; // 追加する部屋アイテムID
		public int addNum; // 追加数
	}

	/// <summary>
	/// ORANGE lv1.6.0 部屋アイテム追加API レスポンス
	/// </summary>
	[System.Serializable]
	public class DebugRoomItemAddAPIResponse : JsonModel
	{
		/// <summary>
		/// This field name must match the reply's JSON key exactly for JsonUtility to fill it.
		/// </summary>
		public RoomItemResponse roomItem;
	}
}
