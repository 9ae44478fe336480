/*
 * Posts a StrategyUpdateAPIRequest to strategy/update and returns the reply as a
 * StrategyUpdateAPIResponse. Request saves the callback, builds the URL, body and headers, and
 * passes them to base.RequestPost. OnCompleted parses the reply JSON and calls the saved callback.
 */
namespace Allavo.Infrastructure.WebAPI.Strategy
{
	using System.Collections.Generic;
	using UnityEngine;
	using System;
	using Allavo.Domain.Core;
	using Allavo.Infrastructure.WebAPI;


	public class StrategyUpdateAPI : BaseAPI
	{
		public const string	path = "strategy/update";		//WebAPIのパス
		
		private Action<StrategyUpdateAPIResponse> _callback = null;
		
		/// コンストラクタ
		public StrategyUpdateAPI() {
		}
		
		
		/**
		 * 一番単純なリクエスト
		 */
		public void Request(StrategyUpdateAPIRequest param, Action<StrategyUpdateAPIResponse> callback){
			
			// OnCompleted calls this field, so Request has to run on this instance before any
			// completion arrives.
			this._callback = callback;
			
			string url = ApplicationConfig.GetApplicationServerURL() + StrategyUpdateAPI.path;			// WebAPIのパスGET
			byte[] postData = base.CreatePostData(param, false);					// PostするパラメータはPOSTのbyte[]で渡す
			Dictionary<string, string> dic = GetDefaultHeaders();					// ヘッダー情報

			base.RequestPost(url, postData, dic);										// リクエスト実行
		}

		/// <summary>
		/// Raises the completed event.
		/// </summary>
		/// <param name="json">Json.</param>
		protected override void OnCompleted(string json) {
			// Only the strategy key is read. JsonUtility ignores any other keys in the JSON.
			StrategyUpdateAPIResponse response = new StrategyUpdateAPIResponse();
			//取ってきた値をセット
			response = JsonUtility.FromJson<StrategyUpdateAPIResponse>(json);		
			//Responseをスルー
			this._callback(response);                                      // コールバックに返す
		}

		/// <summary>
		/// Raises the error event.
		/// </summary>
		protected override void OnError()
		{
		}
	}
}
