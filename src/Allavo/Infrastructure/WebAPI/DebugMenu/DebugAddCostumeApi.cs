/*
 * Grants addNum of a costume to a character via debug/add_costume. It returns the costume string
 * and its duplicate count through BaseAPI's POST and retry flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// 衣装追加
	public class DebugAddCostumeApi : BaseAPI
	{
		public const string path = "debug/add_costume";

		/// <summary>
		/// Set per Request; the last caller gets the reply.
		/// </summary>
		private Action<DebugAddCostumeApiResponse> _callback;

		public void Request(DebugAddCostumeApiRequest param, Action<DebugAddCostumeApiResponse> callback)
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
			_callback(JsonUtility.FromJson<DebugAddCostumeApiResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugAddCostumeApiRequest : RequestParameter
	{
		public int charaId;
		public int costumeId;
		/// <summary>
		/// Number of copies to grant.
		/// </summary>
		public int addNum;
	}

	[Serializable]
	public class DebugAddCostumeApiResponse : JsonModel
	{
		public string costume;
		/// <summary>
		/// Sent separately from the costume string, though CostumeResponse's comma format also ends
		/// with duplicateCount.
		/// </summary>
		public int duplicateCount;
	}
}
