/*
 * Converts a chosen amount of one event's map points into exchange points through exchange/convert
 * and returns the before and after balances of both. Request stores the callback and posts the
 * event id and the amount. OnCompleted parses the reply and invokes the callback.
 */
using System;
using System.Collections.Generic;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Exchange
{
	/// <summary>
	/// ORANGE lv1.9.0 交換ポイント変換APIリクエスト
	/// </summary>
	public class ExchangeConvertAPI : BaseAPI
	{
		public const string path = "exchange/convert";

		private System.Action<ExchangeConvertAPIResponse> _callback;

		// リクエスト
		public void Request(ExchangeConvertAPIRequest param, System.Action<ExchangeConvertAPIResponse> callback)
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
			ExchangeConvertAPIResponse response = new ExchangeConvertAPIResponse ();
			response = UnityEngine.JsonUtility.FromJson<ExchangeConvertAPIResponse> (json);

			// The callback is called with the parsed reply, and nothing is validated first.
			_callback (response);
		}

		// 異常
		protected override void OnError ()
		{
			
		}
	}

	/// <summary>
	/// ORANGE lv1.9.0 交換ポイント変換APIリクエストパラメータ
	/// </summary>
	[System.Serializable]
	public class ExchangeConvertAPIRequest : RequestParameter
	{
		public int eventId; //変換対象イベントID
		public int eventMapPoint; // 変換したいイベントポイント
	}

	/// <summary>
	/// ORANGE lv1.9.0 交換ポイント変換APIレスポンス
	/// </summary>
	[System.Serializable]
	public class ExchangeConvertAPIResponse : JsonModel
	{
		/// <summary>
		/// The before and after pairs let callers show the change: for example, 500 before and 300
		/// after means 200 points went out.
		/// </summary>
		public int beforeEventMapPoint; // 変換前のプレイヤー所持のイベントに対するイベントポイント
		public int afterEventMapPoint; // 変換後のプレイヤー所持のイベントに対するイベントポイント
		public int beforeExchangePoint; // 変換前のプレイヤー所持の交換ポイント
		public int afterExchangePoint; // 変換後のプレイヤー所持の交換ポイント
	}
}
