/*
 * Starts a story match: Request posts the story ID with the default headers, and OnCompleted
 * parses the reply (status, story, scenarios and user data) into SoccerStartResponse and passes it
 * to the stored callback.
 */
using UnityEngine;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.Soccer
{
	/// <summary>
	/// サッカースタートAPI
	/// </summary>
	public class SoccerStartAPI : BaseAPI
	{
		public const string path = "soccer/start";
		private System.Action<SoccerStartResponse> _callback;
		
		/// <summary>
		/// リクエスト
		/// </summary>
		/// <param name="param"></param>
		/// <param name="callback">通信終了後の処理</param>
		public void Request(SoccerStartAPIRequest param, System.Action<SoccerStartResponse> callback)
		{
			// Every Request overwrites this field, so overlapping calls on one instance share the
			// latest callback.
			this._callback = callback;

			var url = ApplicationConfig.GetApplicationServerURL() + path;
			byte[] postData = CreatePostData(param);
			
			// ヘッダーにトークン付与
			var headers = GetDefaultHeaders();

			RequestPost(url, postData, headers);
		}

		protected override void OnCompleted(string json)
		{
			var response = new SoccerStartResponse();
			response = JsonUtility.FromJson<SoccerStartResponse>(json);
			this._callback(response);
		}

		protected override void OnError()
		{
		}
	}
}
