/*
 * Calls debug/add_all_data with an empty body and returns an empty reply to the callback, through
 * BaseAPI's POST and retry flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// 全データ追加
	public class DebugAddAllDataAPI : BaseAPI
	{
		public const string path = "debug/add_all_data";

		/// <summary>
		/// The latest Request's callback receives the reply.
		/// </summary>
		private Action<DebugAddAllDataAPIResponse> _callback;

		public void Request(DebugAddAllDataAPIRequest param, Action<DebugAddAllDataAPIResponse> callback)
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
			_callback(JsonUtility.FromJson<DebugAddAllDataAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	/// <summary>
	/// Has no fields, so the JSON body is {}.
	/// </summary>
	[Serializable]
	public class DebugAddAllDataAPIRequest : RequestParameter
	{
	}

	/// <summary>
	/// Has no fields, so the callback only signals that the call finished.
	/// </summary>
	[Serializable]
	public class DebugAddAllDataAPIResponse : JsonModel
	{
	}
}
