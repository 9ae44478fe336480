/*
 * Starts a mini game: Request posts the CP cost, team ID and opponent ID. OnCompleted parses the
 * reply into SoccerGameStartAPIResponse, which holds the start flag, the opponent team, skills and
 * per-phase data, and passes it to the stored callback.
 */
using UnityEngine;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.SoccerGame
{
	/// <summary>
	/// サッカーゲームスタートAPI
	/// </summary>
	public class SoccerGameStartAPI : BaseAPI
	{
		public const string path = "soccer_game/start";
		private System.Action<SoccerGameStartAPIResponse> _callback;
		
		/// <summary>
		/// リクエスト
		/// </summary>
		/// <param name="param"></param>
		/// <param name="callback">通信終了後の処理</param>
		public void Request(SoccerGameStartAPIRequest param, System.Action<SoccerGameStartAPIResponse> callback)
		{
			// A later Request on the same instance replaces this callback.
			this._callback = callback;

			var url = ApplicationConfig.GetApplicationServerURL() + path;
			byte[] postData = CreatePostData(param);
			
			// ヘッダーにトークン付与
			var headers = GetDefaultHeaders();

			RequestPost(url, postData, headers);
		}

		protected override void OnCompleted(string json)
		{
			var response = new SoccerGameStartAPIResponse();
			response = JsonUtility.FromJson<SoccerGameStartAPIResponse>(json);
			this._callback(response);
		}

		protected override void OnError()
		{
		}
	}
}
