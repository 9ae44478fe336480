/*
 * Claims one challenge's reward at challenge/receive. It sends a challengeId and returns the
 * updated challenge state with the granted reward, through BaseAPI's POST and retry flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Core;

namespace Allavo.Infrastructure.WebAPI.Challenge
{
	/// <summary>
	/// チャレンジ報酬受取WebAPI
	/// </summary>
	public class ChallengeReceiveAPI : BaseAPI
	{
		public const string path = "challenge/receive";

		/// <summary>
		/// The last Request's callback receives the parsed reply.
		/// </summary>
		private Action<ChallengeReceiveAPIResponse> _callback;

		public void Request(ChallengeReceiveAPIRequest param, Action<ChallengeReceiveAPIResponse> callback)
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
			_callback(JsonUtility.FromJson<ChallengeReceiveAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class ChallengeReceiveAPIRequest : RequestParameter
	{
		/// <summary>
		/// One challenge per call; ChallengeReceiveAllAPI takes several.
		/// </summary>
		public int challengeId;
	}

	[Serializable]
	public class ChallengeReceiveAPIResponse : JsonModel
	{
		public ChallengeResponse challenge;
		/// <summary>
		/// objectType holds one of the RewardObjectResponse constants.
		/// </summary>
		public RewardObjectResponse rewardObject;
	}
}
