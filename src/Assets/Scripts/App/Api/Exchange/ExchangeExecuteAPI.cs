/*
 * Requests exchangeNum exchanges of one exchangeId through exchange/execute and returns the
 * remaining exchange points and the per-item exchange counts. Request keeps the callback and
 * posts. OnCompleted parses the reply and calls the callback.
 */
using System;
using System.Collections.Generic;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Exchange
{
	/// <summary>
	/// ORANGE lv1.9.0 交換APIリクエスト
	/// </summary>
	public class ExchangeExecuteAPI : BaseAPI
	{
		public const string path = "exchange/execute";

		private System.Action<ExchangeExecuteAPIResponse> _callback;

		// リクエスト
		public void Request(ExchangeExecuteAPIRequest param, System.Action<ExchangeExecuteAPIResponse> callback)
		{
			// Each Request replaces this, so a second call before the reply sends the first result
			// to the new callback.
			_callback = callback;

			string url = ApplicationConfig.GetApplicationServerURL() + path;

			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();

			// The result arrives later through OnCompleted, not as a return value.
			this.RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			ExchangeExecuteAPIResponse response = new ExchangeExecuteAPIResponse ();
			response = UnityEngine.JsonUtility.FromJson<ExchangeExecuteAPIResponse> (json);

			_callback (response);
		}

		// 異常
		protected override void OnError ()
		{
			
		}
	}

	/// <summary>
	/// ORANGE lv1.9.0 交換APIリクエストパラメータ
	/// </summary>
	[System.Serializable]
	public class ExchangeExecuteAPIRequest : RequestParameter
	{
		public int exchangeId; // 交換ID
		public int exchangeNum; // 交換回数
	}

	/// <summary>
	/// ORANGE lv1.9.0 交換APIレスポンス
	/// </summary>
	[System.Serializable]
	public class ExchangeExecuteAPIResponse : JsonModel
	{
		public int exchangePoint; // 交換ポイント
		public ExchangeNumResponse[] exchangeNums; // 交換用アイテムの交換回数
	}
}
