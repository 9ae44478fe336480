/*
 * Saves mini game phase positions: Request posts the dribble, pass, shoot and defence results with
 * the default headers, and OnCompleted parses the returned positions into
 * SoccerGameSaveAPIResponse for the stored callback.
 */
using UnityEngine;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.SoccerGame
{
	/// <summary>
	/// サッカーゲームセーブAPI
	/// </summary>
	public class SoccerGameSaveAPI : BaseAPI
	{
		public const string path = "soccer_game/save";
		private System.Action<SoccerGameSaveAPIResponse> _callback;
		
		/// <summary>
		/// リクエスト
		/// </summary>
		/// <param name="param"></param>
		/// <param name="callback">通信終了後の処理</param>
		public void Request(SoccerGameSaveAPIRequest param, System.Action<SoccerGameSaveAPIResponse> callback)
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
			var response = new SoccerGameSaveAPIResponse();
			// Request and response spell defenceResult with a "c", unlike defenseResult in the end
			// responses, and JsonUtility matches names exactly.
			response = JsonUtility.FromJson<SoccerGameSaveAPIResponse>(json);
			this._callback(response);
		}

		protected override void OnError()
		{
		}
	}
}
