/*
 * Starts a soccer match against a chosen enemyTeamId through debug/soccer_game_start and returns
 * the encounter data. Request stores the callback and posts the serialized parameters with the
 * default headers. OnCompleted parses the reply into a SoccerGameEncounterResponse and passes it
 * to that callback.
 */
using System.Collections.Generic;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.SoccerGameEncounter;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	/// <summary>
	/// サッカーゲームスタートAPI
	/// </summary>
	public class DebugSoccerGameStartAPI : BaseAPI
	{
		public const string path = "debug/soccer_game_start";

		private System.Action<DebugSoccerGameStartAPIResponse> _callback;

		// リクエスト
		public void Request(DebugSoccerGameStartAPIRequest param, System.Action<DebugSoccerGameStartAPIResponse> callback)
		{
			// Only one request can be pending per instance, because a new Request overwrites this
			// before an older reply lands.
			_callback = callback;

			string url = ApplicationConfig.GetApplicationServerURL() + path;

			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();

			this.RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			DebugSoccerGameStartAPIResponse response = new DebugSoccerGameStartAPIResponse ();
			response = UnityEngine.JsonUtility.FromJson<DebugSoccerGameStartAPIResponse> (json);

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
	[System.Serializable]
	public class DebugSoccerGameStartAPIRequest : RequestParameter
	{
		public int enemyTeamId; //対戦相手のサッカーチームID
	}

	/// <summary>
	/// サッカーゲームスタートAPI レスポンス
	/// </summary>
	[System.Serializable]
	public class DebugSoccerGameStartAPIResponse : JsonModel
	{
		/// <summary>
		/// The type comes from the SoccerGameEncounter namespace, and the JSON key must be exactly
		/// encounter.
		/// </summary>
		public SoccerGameEncounterResponse encounter; // サッカー対戦情報
	}
}
