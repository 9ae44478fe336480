/*
 * Adds an exchange-point amount through a debug endpoint and passes the reply, which carries an
 * exchangePoint value, to the callback kept from Request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// 交換ポイント加算
	public class DebugExchangeAddExchangePointAPI : BaseAPI
	{
		public const string path = "debug/exchange_add_exchange_point";

		private Action<DebugExchangeAddExchangePointAPIResponse> _callback;

		public void Request(DebugExchangeAddExchangePointAPIRequest param, Action<DebugExchangeAddExchangePointAPIResponse> callback)
		{
			// Storing the callback before RequestPost makes it ready for OnCompleted.
			_callback = callback;
			string url = ApplicationConfig.GetApplicationServerURL() + path;
			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();
			RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			// FromJson creates a new response, so a reply without exchangePoint leaves it at 0.
			_callback(JsonUtility.FromJson<DebugExchangeAddExchangePointAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugExchangeAddExchangePointAPIRequest : RequestParameter
	{
		public int exchangePoint;
	}

	[Serializable]
	public class DebugExchangeAddExchangePointAPIResponse : JsonModel
	{
		public int exchangePoint;
	}
}
