/*
 * Fetches gacha master data from a debug endpoint with an empty request and passes the parsed
 * MasterGachaResponse array to the saved callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Gacha;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// ガチャ一覧
	public class DebugLoadGachaAPI : BaseAPI
	{
		public const string path = "debug/load_gacha";

		private Action<DebugLoadGachaAPIResponse> _callback;

		public void Request(DebugLoadGachaAPIRequest param, Action<DebugLoadGachaAPIResponse> callback)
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
			// The reply type fixes which JSON keys are read; any others are ignored.
			_callback(JsonUtility.FromJson<DebugLoadGachaAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugLoadGachaAPIRequest : RequestParameter
	{
	}

	[Serializable]
	public class DebugLoadGachaAPIResponse : JsonModel
	{
		/// <summary>
		/// Filled from the JSON key masterGachaResponses; its elements use the Gacha namespace's
		/// MasterGachaResponse type.
		/// </summary>
		public MasterGachaResponse[] masterGachaResponses;
	}
}
