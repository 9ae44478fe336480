/*
 * Calls exchange/load with an empty parameter object and parses the reply into
 * ExchangeLoadAPIResponse for a callback. It follows the same store, post, parse and invoke order
 * as the other exchange calls.
 */
using System;
using System.Collections.Generic;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Exchange
{
	/// <summary>
	/// ORANGE lv1.9.0 交換API
	/// </summary>
	public class ExchangeLoadAPI : BaseAPI
	{
		public const string path = "exchange/load";

		/// <summary>
		/// The callback reference is kept until OnCompleted, and a new Request replaces it.
		/// </summary>
		private System.Action<ExchangeLoadAPIResponse> _callback;

		// リクエスト
		public void Request(ExchangeLoadAPIRequest param, System.Action<ExchangeLoadAPIResponse> callback)
		{
			_callback = callback;

			string url = ApplicationConfig.GetApplicationServerURL() + path;

			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();

			this.RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			ExchangeLoadAPIResponse response = new ExchangeLoadAPIResponse ();
			// FromJson fills fields by exact key name.
			response = UnityEngine.JsonUtility.FromJson<ExchangeLoadAPIResponse> (json);

			_callback (response);
		}

		// 異常
		protected override void OnError ()
		{
			
		}
	}

	/// <summary>
	/// ORANGE lv1.9.0 交換API リクエストパラメータ
	/// </summary>
	[System.Serializable]
	public class ExchangeLoadAPIRequest : RequestParameter
	{
	}
}
