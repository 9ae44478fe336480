/*
 * Adds addNum MP via debug/add_mp and passes the resulting MP total to the caller's callback,
 * through BaseAPI's POST and retry flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// MP加算
	public class DebugAddMpApi : BaseAPI
	{
		public const string path = "debug/add_mp";

		/// <summary>
		/// Replaced on each Request call.
		/// </summary>
		private Action<DebugAddMpApiResponse> _callback;

		public void Request(DebugAddMpApiRequest param, Action<DebugAddMpApiResponse> callback)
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
			_callback(JsonUtility.FromJson<DebugAddMpApiResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugAddMpApiRequest : RequestParameter
	{
		public int addNum;
	}

	[Serializable]
	public class DebugAddMpApiResponse : JsonModel
	{
		/// <summary>
		/// The total after the addition.
		/// </summary>
		public int mp;
	}
}
