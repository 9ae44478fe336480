/*
 * Calls debug/skip_tutorial with no parameters and hands the returned TutorialResponse to a
 * callback. The empty request class still goes through CreatePostData, so the call path matches
 * the other APIs.
 */
using System.Collections.Generic;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Tutorial;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	/// <summary>
	/// ORANGE lv1.2.0 チュートリアルスキップAPI
	/// </summary>
	public class DebugSkipTutorialAPI : BaseAPI
	{
		public const string path = "debug/skip_tutorial";

		private System.Action<DebugSkipTutorialAPIResponse> _callback;

		// リクエスト
		public void Request(DebugSkipTutorialAPIRequest param, System.Action<DebugSkipTutorialAPIResponse> callback)
		{
			// The callback is assigned before sending, so OnCompleted finds it when the reply
			// comes back.
			_callback = callback;

			// The server URL and path are joined by plain string concatenation.
			string url = ApplicationConfig.GetApplicationServerURL() + path;

			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();

			this.RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			DebugSkipTutorialAPIResponse response = new DebugSkipTutorialAPIResponse ();
			response = UnityEngine.JsonUtility.FromJson<DebugSkipTutorialAPIResponse> (json);

			// This invokes the callback with whatever FromJson produced; nothing checks the status
			// first.
			_callback (response);
		}

		// 異常
		protected override void OnError ()
		{
			
		}
	}

	/// <summary>
	/// ORANGE lv1.2.0 チュートリアルスキップAPI リクエストパラメータ
	/// </summary>
	[System.Serializable]
	public class DebugSkipTutorialAPIRequest : RequestParameter
	{
	}

	/// <summary>
	/// ORANGE lv1.2.0 チュートリアルスキップAPI レスポンス
	/// </summary>
	[System.Serializable]
	public class DebugSkipTutorialAPIResponse : JsonModel
	{
		public TutorialResponse tutorial; // チュートリアル情報
	}
}
