/*
 * Loads event map state from event_map/load and returns it through a callback. The request has no
 * fields of its own. The response bundles the map layout, EMP, reward objects, granted items, the
 * star total and MP. Request stores the callback and posts, and OnCompleted parses everything in
 * one JsonUtility pass before invoking the callback.
 */
using System;
using System.Collections.Generic;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Core;
using Allavo.Infrastructure.WebAPI.Item;
using Allavo.Infrastructure.WebAPI.AllavoMap;

namespace Allavo.Infrastructure.WebAPI.EventMap
{
	/// <summary>
    /// ORANGE lv1.9.0 指定したイベントのマップの情報を取得するAPI
	/// </summary>
	public class EventMapLoadAPI : BaseAPI
	{
		public const string path = "event_map/load";

		private System.Action<EventMapLoadAPIResponse> _callback;

		// リクエスト
		public void Request(EventMapLoadAPIRequest param, System.Action<EventMapLoadAPIResponse> callback)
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
			EventMapLoadAPIResponse response = new EventMapLoadAPIResponse ();
			response = UnityEngine.JsonUtility.FromJson<EventMapLoadAPIResponse> (json);

			// The callback receives the whole response, and no field is checked here.
			_callback (response);
		}

		// 異常
		protected override void OnError ()
		{
			
		}
	}

	/// <summary>
    /// ORANGE lv1.9.0 指定したイベントのマップの情報を取得するAPI リクエストパラメータ
	/// </summary>
	[System.Serializable]
	public class EventMapLoadAPIRequest : RequestParameter
	{
	}

	/// <summary>
    /// ORANGE lv1.9.0 指定したイベントのマップの情報を取得するAPI レスポンス
	/// </summary>
	[System.Serializable]
	public class EventMapLoadAPIResponse : JsonModel
	{
		public int eventId; // イベントID
		public EventMapInfoResponse eventMapInfo; // イベントマップ情報
		public int emp; // イベントマッププレイに必要なEMP
		/// <summary>
		/// Each entry marks one cell by charaId, depthIndex and heightIndex, as defined in
		/// EventMapResponse.
		/// </summary>
		public EventMapResponse[] eventMaps; // イベントマップ情報
        public RewardObjectResponse nowRewardObject; // 現在の報酬オブジェクト
        public RewardObjectResponse nextRewardObject; // 次の報酬オブジェクト
        public ItemResponse[] itemResponses; // 報酬で付与された所持アイテム一覧
        public RecoveryItemResponse[] recoveryItemResponses; // 報酬で付与された所持回復アイテム一覧
        public KeyItemResponse[] keyItemResponses; // 報酬で付与された所持キーアイテム一覧
        /// <summary>
        /// Costumes and skills arrive as plain strings, not as response objects like the item
        /// arrays above.
        /// </summary>
        public string[] costumeResponses; // 報酬で付与された所持コスチューム一覧
        public string[] skillResponses; // 報酬で付与された所持スキル一覧
		public int updateSStar; // 更新された累計☆数
		public SStarResponse sstarResponse; // 累計☆に加算報酬
		public int userMP; // プレイヤー所持MP数
	}
}
