/*
 * Posts a gachaId to the debug/reset_boxgacha endpoint and hands the parsed status back through a
 * callback. Request stores the callback, builds the URL and body, and sends. OnCompleted later
 * deserializes the reply and invokes that stored callback.
 */
using System.Collections.Generic;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	/// <summary>
	/// ORANGE lv1.6.0 ボックスガチャ回数リセットAPI
	/// </summary>
	public class DebugResetBoxGachaAPI : BaseAPI
	{
		public const string path = "debug/reset_boxgacha";

		/// <summary>
		/// Holds one callback per instance, so calling Request again before a reply arrives
		/// replaces it and the earlier caller never hears back.
		/// </summary>
		private System.Action<DebugResetBoxGachaAPIResponse> _callback;

		// リクエスト
		public void Request(DebugResetBoxGachaAPIRequest param, System.Action<DebugResetBoxGachaAPIResponse> callback)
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
            DebugResetBoxGachaAPIResponse response = new DebugResetBoxGachaAPIResponse ();
            // JsonUtility matches JSON keys to field names exactly, so a missing key leaves status
            // at 0.
            response = UnityEngine.JsonUtility.FromJson<DebugResetBoxGachaAPIResponse> (json);

			_callback (response);
		}

		// 異常
		protected override void OnError ()
		{
			
		}
	}

	/// <summary>
	/// ORANGE lv1.6.0 ボックスガチャ回数リセットAPI リクエストパラメータ
	/// </summary>
	[System.Serializable]
	public class DebugResetBoxGachaAPIRequest : RequestParameter
	{
        public int gachaId;
	}

	/// <summary>
	/// ORANGE lv1.6.0 ボックスガチャ回数リセットAPI レスポンス
	/// </summary>
	[System.Serializable]
	public class DebugResetBoxGachaAPIResponse : JsonModel
	{
        public int status; // デバッグステータス
	}
}
