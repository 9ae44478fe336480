/*
 * Posts a cgId to debug/delete_cg through BaseAPI's encrypted POST and retry flow, then hands the
 * parsed status to the caller's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.CG
{
	// CGを未開放にする (status 0:削除 1:CGなし 2:未開放)
	public class DebugDeleteCGAPI : BaseAPI
	{
		public const string path = "debug/delete_cg";

		/// <summary>
		/// Replaced on each Request, so only the latest caller is answered.
		/// </summary>
		private Action<DebugDeleteCGAPIResponse> _callback;

		public void Request(DebugDeleteCGAPIRequest param, Action<DebugDeleteCGAPIResponse> callback)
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
			// A null callback throws here. An int absent from the JSON stays 0, so an empty object
			// reads as status 0.
			_callback(JsonUtility.FromJson<DebugDeleteCGAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugDeleteCGAPIRequest : RequestParameter
	{
		public int cgId;
	}

	[Serializable]
	public class DebugDeleteCGAPIResponse : JsonModel
	{
		public int status;
	}
}
