/*
 * Fetches login bonus master data from a debug endpoint with an empty request and hands the parsed
 * MasterLoginBonusResponse array to the callback stored by Request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.LoginBonus;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// ログインボーナス一覧
	public class DebugLoadLoginBonusAPI : BaseAPI
	{
		public const string path = "debug/load_loginbonus";

		private Action<DebugLoadLoginBonusAPIResponse> _callback;

		public void Request(DebugLoadLoginBonusAPIRequest param, Action<DebugLoadLoginBonusAPIResponse> callback)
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
			// Parsing happens here, after the reply, so the callback receives a typed object
			// rather than the JSON text.
			_callback(JsonUtility.FromJson<DebugLoadLoginBonusAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugLoadLoginBonusAPIRequest : RequestParameter
	{
	}

	[Serializable]
	public class DebugLoadLoginBonusAPIResponse : JsonModel
	{
		/// <summary>
		/// Read from the JSON key masterLoginBonusResponses; a reply without it leaves the field
		/// unset.
		/// </summary>
		public MasterLoginBonusResponse[] masterLoginBonusResponses;
	}
}
