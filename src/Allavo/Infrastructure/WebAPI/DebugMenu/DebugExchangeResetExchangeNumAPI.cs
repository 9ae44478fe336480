/*
 * Calls the debug endpoint that resets exchange counts for one exchangeId and passes the parsed
 * reply, an array of ExchangeNumResponse from the Exchange namespace, to the saved callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Exchange;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// 交換回数リセット
	public class DebugExchangeResetExchangeNumAPI : BaseAPI
	{
		public const string path = "debug/exchange_reset_exchange_num";

		private Action<DebugExchangeResetExchangeNumAPIResponse> _callback;

		public void Request(DebugExchangeResetExchangeNumAPIRequest param, Action<DebugExchangeResetExchangeNumAPIResponse> callback)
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
			_callback(JsonUtility.FromJson<DebugExchangeResetExchangeNumAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugExchangeResetExchangeNumAPIRequest : RequestParameter
	{
		public int exchangeId;
	}

	[Serializable]
	public class DebugExchangeResetExchangeNumAPIResponse : JsonModel
	{
		/// <summary>
		/// JsonUtility can fill an array field like this one but cannot parse a bare top-level
		/// array, so the reply must wrap it under exchangeNums.
		/// </summary>
		public ExchangeNumResponse[] exchangeNums;
	}
}
