/*
 * Adds addNum EMP for one event via debug/add_emp and returns the resulting EMP total to the
 * callback, through BaseAPI's POST and retry flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// EMP加算
	public class DebugAddEMPAPI : BaseAPI
	{
		public const string path = "debug/add_emp";

		/// <summary>
		/// Only the most recent Request's callback is invoked.
		/// </summary>
		private Action<DebugAddEMPAPIResponse> _callback;

		public void Request(DebugAddEMPAPIRequest param, Action<DebugAddEMPAPIResponse> callback)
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
			_callback(JsonUtility.FromJson<DebugAddEMPAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugAddEMPAPIRequest : RequestParameter
	{
		/// <summary>
		/// EMP is counted per event, so the event must be named.
		/// </summary>
		public int eventId;
		public int addNum;
	}

	[Serializable]
	public class DebugAddEMPAPIResponse : JsonModel
	{
		public int emp;
	}
}
