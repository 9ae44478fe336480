/*
 * Ends a mini game: Request posts the score ID, offense and defense scores, the used items and the
 * play data, and OnCompleted parses the reply into SoccerGameEndAPIResponse for the callback that
 * Request saved.
 */
using UnityEngine;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.SoccerGame
{
	/// <summary>
	/// サッカーゲーム終了API
	/// </summary>
	public class SoccerGameEndAPI : BaseAPI
	{
		public const string path = "soccer_game/end";
		private System.Action<SoccerGameEndAPIResponse> _callback;
		
		/// <summary>
		/// リクエスト
		/// </summary>
		/// <param name="param"></param>
		/// <param name="callback">通信終了後の処理</param>
		public void Request(SoccerGameEndAPIRequest param, System.Action<SoccerGameEndAPIResponse> callback)
		{
			this._callback = callback;

			var url = ApplicationConfig.GetApplicationServerURL() + path;
			byte[] postData = CreatePostData(param);
			
			// ヘッダーにトークン付与
			var headers = GetDefaultHeaders();

			RequestPost(url, postData, headers);
		}

		protected override void OnCompleted(string json)
		{
			var response = new SoccerGameEndAPIResponse();
			response = JsonUtility.FromJson<SoccerGameEndAPIResponse>(json);
			// Throws if Request was called with a null callback, because the callback is invoked
			// without a check.
			this._callback(response);
		}

		protected override void OnError()
		{
		}
	}
}
