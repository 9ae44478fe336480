/*
 * Sends an integer setOffset to debug/set_timeoffset and returns the server's reply through a
 * callback. The request and response types differ: the outgoing field is int and the parsed one is
 * float.
 */
using System.Collections.Generic;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	/// <summary>
	/// 時間オフセット
	/// </summary>
	public class DebugSetTimeOffsetApi : BaseAPI
	{
		public const string path = "debug/set_timeoffset";

		private System.Action<DebugSetTimeOffsetApiResponse> _callback;

		public void Request(DebugSetTimeOffsetApiRequest param, System.Action<DebugSetTimeOffsetApiResponse> callback)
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
			DebugSetTimeOffsetApiResponse response = new DebugSetTimeOffsetApiResponse ();
			response = UnityEngine.JsonUtility.FromJson<DebugSetTimeOffsetApiResponse> (json);

			// This throws if Request was given a null callback.
			_callback (response);
		}

		// 異常
		protected override void OnError ()
		{
			
		}
	}

	/// <summary>
	/// 時間オフセット
	/// </summary>
	[System.Serializable]
	public class DebugSetTimeOffsetApiRequest : RequestParameter
	{
		public int setOffset;
	}

	/// <summary>
	/// 時間オフセット
	/// </summary>
	[System.Serializable]
	public class DebugSetTimeOffsetApiResponse : JsonModel
	{
		/// <summary>
		/// The value is parsed as a float, so a reply of 90 reads back as 90.0f, and comparisons
		/// with the int that was sent need care.
		/// </summary>
		public float setOffset;
	}
}
