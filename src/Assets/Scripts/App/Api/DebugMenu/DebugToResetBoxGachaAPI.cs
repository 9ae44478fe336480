/*
 * Posts a gachaId to debug/to_reset_boxgacha and returns a status code through a callback. It has
 * the same shape as the box-gacha reset call but targets a different path, so the two classes are
 * not interchangeable.
 */
using System.Collections.Generic;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	/// <summary>
	/// ORANGE lv1.6.0 ボックスガチャ回数リセットAPI
	/// </summary>
	public class DebugToResetBoxGachaAPI : BaseAPI
	{
		/// <summary>
		/// This is joined to the server URL as is, with no slash added.
		/// </summary>
		public const string path = "debug/to_reset_boxgacha";

		private System.Action<DebugToResetBoxGachaAPIResponse> _callback;

		// リクエスト
		public void Request(DebugToResetBoxGachaAPIRequest param, System.Action<DebugToResetBoxGachaAPIResponse> callback)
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
            DebugToResetBoxGachaAPIResponse response = new DebugToResetBoxGachaAPIResponse ();
            response = UnityEngine.JsonUtility.FromJson<DebugToResetBoxGachaAPIResponse> (json);

			// A null callback passed to Request makes this line throw a NullReferenceException.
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
	public class DebugToResetBoxGachaAPIRequest : RequestParameter
	{
        public int gachaId;
	}

	/// <summary>
	/// ORANGE lv1.6.0 ボックスガチャ回数リセットAPI レスポンス
	/// </summary>
	[System.Serializable]
	public class DebugToResetBoxGachaAPIResponse : JsonModel
	{
        /// <summary>
        /// With JsonUtility, a reply that lacks this key leaves status at 0.
        /// </summary>
        public int status; // デバッグステータス
	}
}
