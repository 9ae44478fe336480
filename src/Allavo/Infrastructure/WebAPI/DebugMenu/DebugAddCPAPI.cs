/*
 * Adds addCP to the user's CP via debug/add_cp. The resulting CP and recovery time go to the
 * caller's callback through BaseAPI's POST and retry flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// CP加算
	public class DebugAddCPAPI : BaseAPI
	{
		public const string path = "debug/add_cp";

		/// <summary>
		/// The reply reaches the latest callback only.
		/// </summary>
		private Action<DebugAddCPAPIResponse> _callback;

		public void Request(DebugAddCPAPIRequest param, Action<DebugAddCPAPIResponse> callback)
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
			_callback(JsonUtility.FromJson<DebugAddCPAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugAddCPAPIRequest : RequestParameter
	{
		/// <summary>
		/// The amount to add, not a new total.
		/// </summary>
		public int addCP;
	}

	[Serializable]
	public class DebugAddCPAPIResponse : JsonModel
	{
		public int cp;
		/// <summary>
		/// A long time value returned with the new CP.
		/// </summary>
		public long cpRecoveryTime;
	}
}
