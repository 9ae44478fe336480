/*
 * Calls the debug/room_item_add_full endpoint with an empty parameter object and returns the room
 * items that the server sends back as an array. It follows the same order as the other debug
 * calls: store the callback, post, parse, invoke.
 */
using System.Collections.Generic;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Room;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	/// <summary>
	/// ORANGE lv1.6.0 部屋アイテム追加API
	/// </summary>
	public class DebugRoomItemAddFullAPI : BaseAPI
	{
		public const string path = "debug/room_item_add_full";

		private System.Action<DebugRoomItemAddFullAPIResponse> _callback;

		// リクエスト
		public void Request(DebugRoomItemAddFullAPIRequest param, System.Action<DebugRoomItemAddFullAPIResponse> callback)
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
			DebugRoomItemAddFullAPIResponse response = new DebugRoomItemAddFullAPIResponse ();
			response = UnityEngine.JsonUtility.FromJson<DebugRoomItemAddFullAPIResponse> (json);

			// The error override below is empty, so this is the only place the callback runs.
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
	public class DebugRoomItemAddFullAPIRequest : RequestParameter
	{
	}

	/// <summary>
	/// ORANGE lv1.6.0 部屋アイテム追加API レスポンス
	/// </summary>
	[System.Serializable]
	public class DebugRoomItemAddFullAPIResponse : JsonModel
	{
		/// <summary>
		/// The list arrives as an array field because JsonUtility cannot parse a bare top-level
		/// JSON array.
		/// </summary>
		public RoomItemResponse[] roomItems;
	}
}
