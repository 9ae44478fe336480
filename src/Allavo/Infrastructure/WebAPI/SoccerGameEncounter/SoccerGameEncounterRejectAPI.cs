/*
 * Declines an encountered opponent: Request posts its manId with the default headers, and
 * OnCompleted parses the reply into SoccerGameEncounterRejectAPIResponse, whose rejectManId field
 * is declared with -1, before passing it to the stored callback.
 */
using UnityEngine;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.SoccerGameEncounter
{
	/// <summary>
	/// サッカーゲームエンカウント拒否API
	/// </summary>
	public class SoccerGameEncounterRejectAPI : BaseAPI
	{
		public const string path = "soccer_game_encounter/reject";
		private System.Action<SoccerGameEncounterRejectAPIResponse> _callback;
		
		/// <summary>
		/// リクエスト
		/// </summary>
		/// <param name="param"></param>
		/// <param name="callback">通信終了後の処理</param>
		public void Request(SoccerGameEncounterRejectAPIRequest param, System.Action<SoccerGameEncounterRejectAPIResponse> callback)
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
			var response = new SoccerGameEncounterRejectAPIResponse();
			response = JsonUtility.FromJson<SoccerGameEncounterRejectAPIResponse>(json);
			// The callback receives the parsed object, and a null callback throws here.
			this._callback(response);
		}

		protected override void OnError()
		{
		}
	}
}
