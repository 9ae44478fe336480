/*
 * Posts a story id and an is_create flag to event_soccer/start and returns the status, story data,
 * scenarios and user data through a callback. Request stores the callback and posts. OnCompleted
 * parses the JSON and calls the callback.
 */
using System.Collections.Generic;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Story;
using UnityEngine;
using Allavo.Infrastructure.WebAPI.User;

namespace Allavo.Infrastructure.WebAPI.EventSoccer
{
	/// <summary>
	/// サッカーゲームスタートAPI
	/// </summary>
	public class EventSoccerStartAPI : BaseAPI
	{
		public const string path = "event_soccer/start";

		private System.Action<EventSoccerStartResponse> _callback;

		// リクエスト
		public void Request(EventSoccerStartAPIRequest param, System.Action<EventSoccerStartResponse> callback)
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
			EventSoccerStartResponse response = new EventSoccerStartResponse ();
			response = UnityEngine.JsonUtility.FromJson<EventSoccerStartResponse> (json);

			_callback (response);
		}

		// 異常
		protected override void OnError ()
		{
			
		}
	}

	/// <summary>
	/// サッカーゲームスタートAPI リクエストパラメータ
	/// </summary>
	[SerializeField]
	public class EventSoccerStartAPIRequest : RequestParameter
	{
        /// <summary>
        /// The field initializers give each new request these starting values, so a caller that
        /// sets nothing leaves story_id at 1010101 and is_create at 0.
        /// </summary>
        public int story_id = 1010101;
        public int is_create = 0;
	}

	/// <summary>
	/// サッカーゲームスタートAPI レスポンス
	/// </summary>
	[System.Serializable]
	public class EventSoccerStartResponse : JsonModel
	{
        public int status;
        public StoryResponse story; // サッカー対戦情報
        public string[] scenarios;
        /// <summary>
        /// The key here is userResponse, not user as in DebugSetUserRankAPIResponse, so the reply
        /// must use this exact name.
        /// </summary>
        public UserResponse userResponse;
	}
}
