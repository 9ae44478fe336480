/*
 * Sends a setTimeFreeze value to debug/set_timefreeze and passes the server's returned value back
 * through a callback. Request records the callback before posting, so the callback is in place
 * when OnCompleted runs.
 */
using System.Collections.Generic;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	/// <summary>
	/// 時間停止
	/// </summary>
	public class DebugSetTimeFreezeApi : BaseAPI
	{
		public const string path = "debug/set_timefreeze";

		private System.Action<DebugSetTimeFreezeApiResponse> _callback;

		/// <summary>
		/// This method is not reentrant: a second call before the reply arrives replaces the stored
		/// callback.
		/// </summary>
		public void Request(DebugSetTimeFreezeApiRequest param, System.Action<DebugSetTimeFreezeApiResponse> callback)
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
			DebugSetTimeFreezeApiResponse response = new DebugSetTimeFreezeApiResponse ();
			response = UnityEngine.JsonUtility.FromJson<DebugSetTimeFreezeApiResponse> (json);

			_callback (response);
		}

		// 異常
		protected override void OnError ()
		{

		}
	}

	/// <summary>
	/// 時間停止
	/// </summary>
	[System.Serializable]
	public class DebugSetTimeFreezeApiRequest : RequestParameter
	{
		public long setTimeFreeze;
	}

	/// <summary>
	/// 時間停止
	/// </summary>
	[System.Serializable]
	public class DebugSetTimeFreezeApiResponse : JsonModel
	{
		/// <summary>
		/// It has the same name and long type as the request field, and JsonUtility fills it only
		/// if the reply uses this exact key.
		/// </summary>
		public long setTimeFreeze;
	}
}
