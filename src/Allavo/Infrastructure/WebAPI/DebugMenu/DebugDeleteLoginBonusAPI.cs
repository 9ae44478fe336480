/*
 * Asks a debug endpoint to clear one login bonus by id, then passes the parsed status and
 * next-time value to the callback saved by Request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// ログインボーナスのクリア
	public class DebugDeleteLoginBonusAPI : BaseAPI
	{
		public const string path = "debug/delete_loginbonus";

		private Action<DebugDeleteLoginBonusAPIResponse> _callback;

		public void Request(DebugDeleteLoginBonusAPIRequest param, Action<DebugDeleteLoginBonusAPIResponse> callback)
		{
			_callback = callback;
			// The URL is the server URL with the path appended directly, as in the other debug
			// calls.
			string url = ApplicationConfig.GetApplicationServerURL() + path;
			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();
			RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			_callback(JsonUtility.FromJson<DebugDeleteLoginBonusAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugDeleteLoginBonusAPIRequest : RequestParameter
	{
		public int loginBonusId;
	}

	[Serializable]
	public class DebugDeleteLoginBonusAPIResponse : JsonModel
	{
		/// <summary>
		/// Compare this plain int with DebugDeleteLoginBonusAPIStatus; both listed values mean
		/// success, and 2 also means a present was sent to the post.
		/// </summary>
		public int status;
		public long loginBonusNextTime;
	}

	// status の値
	public enum DebugDeleteLoginBonusAPIStatus
	{
		SUCCESS = 1,					// 成功
		SUCCESS_ADD_PRESENT_POST = 2,	// 成功 (プレゼントをポストに送った)
	}
}
