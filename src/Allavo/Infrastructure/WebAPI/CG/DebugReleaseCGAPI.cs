/*
 * Posts a cgId to debug/release_cg through BaseAPI's POST and retry flow, then passes the parsed
 * status to the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.CG
{
	// CG開放 (status 0:開放 1:CGなし 2:開放済み)
	public class DebugReleaseCGAPI : BaseAPI
	{
		public const string path = "debug/release_cg";

		/// <summary>
		/// Overwritten by each Request call, so a second call before the reply redirects it to the
		/// new callback.
		/// </summary>
		private Action<DebugReleaseCGAPIResponse> _callback;

		public void Request(DebugReleaseCGAPIRequest param, Action<DebugReleaseCGAPIResponse> callback)
		{
			_callback = callback;
			string url = ApplicationConfig.GetApplicationServerURL() + path;
			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();
			RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			// JsonUtility leaves absent ints at 0, so a reply without status reads as 0.
			_callback(JsonUtility.FromJson<DebugReleaseCGAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugReleaseCGAPIRequest : RequestParameter
	{
		public int cgId;
	}

	[Serializable]
	public class DebugReleaseCGAPIResponse : JsonModel
	{
		public int status;
	}
}
