/*
 * Asks debug/add_chara to grant a character by charaId. The reply, delivered through BaseAPI's
 * POST and retry flow, holds characters, costumes, skills and bond rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Chara
{
	// キャラ追加
	public class DebugAddCharaAPI : BaseAPI
	{
		public const string path = "debug/add_chara";

		/// <summary>
		/// Only the latest Request's callback is invoked.
		/// </summary>
		private Action<DebugAddCharaAPIResponse> _callback;

		public void Request(DebugAddCharaAPIRequest param, Action<DebugAddCharaAPIResponse> callback)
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
			_callback(JsonUtility.FromJson<DebugAddCharaAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugAddCharaAPIRequest : RequestParameter
	{
		public int charaId;
	}

	[Serializable]
	public class DebugAddCharaAPIResponse : JsonModel
	{
		public CharaResponse[] charaResponses;
		/// <summary>
		/// Costumes arrive as strings, not objects; CostumeResponse.SetFromStrResponse parses
		/// comma-separated costume strings into fields.
		/// </summary>
		public string[] costumeResponses;
		public string[] skillResponses;
		/// <summary>
		/// Each row pairs two character ids with their bond value.
		/// </summary>
		public CharaAllavoResponse[] charaAllavoResponses;
	}
}
