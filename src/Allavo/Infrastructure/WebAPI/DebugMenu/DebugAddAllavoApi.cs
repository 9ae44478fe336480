/*
 * Adds addAllavo to the bond between two characters via debug/add_allavo. It returns the updated
 * pair as one CharaAllavoResponse, through BaseAPI's POST and retry flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Chara;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// キズナ値加算
	public class DebugAddAllavoApi : BaseAPI
	{
		public const string path = "debug/add_allavo";

		/// <summary>
		/// Replaced on each Request; only the last caller is answered.
		/// </summary>
		private Action<DebugAddAllavoApiResponse> _callback;

		public void Request(DebugAddAllavoApiRequest param, Action<DebugAddAllavoApiResponse> callback)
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
			_callback(JsonUtility.FromJson<DebugAddAllavoApiResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugAddAllavoApiRequest : RequestParameter
	{
		public int charaId;
		public int targetCharaId;
		/// <summary>
		/// Amount added to the current bond value, not the new total.
		/// </summary>
		public int addAllavo;
	}

	[Serializable]
	public class DebugAddAllavoApiResponse : JsonModel
	{
		/// <summary>
		/// A single pair, unlike the array in DebugAddCharaAPIResponse.
		/// </summary>
		public CharaAllavoResponse charaAllavo;
	}
}
