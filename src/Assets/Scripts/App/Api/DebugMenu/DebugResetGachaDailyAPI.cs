/*
 * Posts a gachaId to the debug/reset_gacha_daily endpoint and returns the server's status through
 * a callback. The request and response classes only carry data. The API class stores the callback
 * in Request and calls it from OnCompleted when the reply JSON comes back.
 */
using System.Collections.Generic;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	/// <summary>
	/// ORANGE lv1.6.0 ガチャ回数リセットAPI
	/// </summary>
	public class DebugResetGachaDailyAPI : BaseAPI
	{
		public const string path = "debug/reset_gacha_daily";

		private System.Action<DebugResetGachaDailyAPIResponse> _callback;

		// リクエスト
		public void Request(DebugResetGachaDailyAPIRequest param, System.Action<DebugResetGachaDailyAPIResponse> callback)
		{
			_callback = callback;

			// The path has no leading slash and is joined as is, so any slash between the two
			// comes from the server URL.
			string url = ApplicationConfig.GetApplicationServerURL() + path;

			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();

			this.RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			DebugResetGachaDailyAPIResponse response = new DebugResetGachaDailyAPIResponse ();
			response = UnityEngine.JsonUtility.FromJson<DebugResetGachaDailyAPIResponse> (json);

			_callback (response);
		}

		// 異常
		protected override void OnError ()
		{
			
		}
	}

	/// <summary>
	/// ORANGE lv1.6.0 ガチャ回数リセットAPI リクエストパラメータ
	/// </summary>
	[System.Serializable]
	public class DebugResetGachaDailyAPIRequest : RequestParameter
	{
		public int gachaId;
	}

	/// <summary>
	/// ORANGE lv1.6.0 ガチャ回数リセットAPI レスポンス
	/// </summary>
	[System.Serializable]
	public class DebugResetGachaDailyAPIResponse : JsonModel
	{
		public int status; // デバッグステータス
	}
}
