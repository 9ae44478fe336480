/*
 * Asks a debug endpoint to make one login bonus, chosen by loginBonusId, receivable again, and
 * passes the parsed status and next-time value to the callback saved by Request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// ログインボーナスをもう一度受け取れるようにする
	public class DebugReceiveAgainLoginBonusAPI : BaseAPI
	{
		public const string path = "debug/receive_again_loginbonus";

		private Action<DebugReceiveAgainLoginBonusAPIResponse> _callback;

		public void Request(DebugReceiveAgainLoginBonusAPIRequest param, Action<DebugReceiveAgainLoginBonusAPIResponse> callback)
		{
			_callback = callback;
			// The path is appended with no separator, so the server URL must already end in a
			// slash.
			string url = ApplicationConfig.GetApplicationServerURL() + path;
			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();
			RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			_callback(JsonUtility.FromJson<DebugReceiveAgainLoginBonusAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugReceiveAgainLoginBonusAPIRequest : RequestParameter
	{
		public int loginBonusId;
	}

	[Serializable]
	public class DebugReceiveAgainLoginBonusAPIResponse : JsonModel
	{
		/// <summary>
		/// A plain int for comparison with DebugReceiveAgainLoginBonusAPIStatus; both listed values
		/// mean success, and 2 also means a present was sent to the post.
		/// </summary>
		public int status;
		public long loginBonusNextTime;
	}

	// status の値
	public enum DebugReceiveAgainLoginBonusAPIStatus
	{
		SUCCESS = 1,					// 成功
		SUCCESS_ADD_PRESENT_POST = 2,	// 成功 (プレゼントをポストに送った)
	}
}
