/*
 * Fetches the user's challenge states from challenge/list with an empty request and hands the
 * parsed array to the caller's callback, using BaseAPI's POST and retry flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Challenge
{
	/// <summary>
	/// チャレンジ一覧取得WebAPI
	/// </summary>
	public class ChallengeListAPI : BaseAPI
	{
		public const string path = "challenge/list";

		/// <summary>
		/// Stored until the reply arrives; the last Request call wins.
		/// </summary>
		private Action<ChallengeListAPIResponse> _callback;

		public void Request(ChallengeListAPIRequest param, Action<ChallengeListAPIResponse> callback)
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
			_callback(JsonUtility.FromJson<ChallengeListAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	/// <summary>
	/// Has no fields, so the body is {} before any encryption.
	/// </summary>
	[Serializable]
	public class ChallengeListAPIRequest : RequestParameter
	{
	}

	[Serializable]
	public class ChallengeListAPIResponse : JsonModel
	{
		public ChallengeResponse[] challenges;
	}
}
