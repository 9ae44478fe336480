/*
 * Posts a TutorialUpdateAPIRequest to tutorial/update and returns the reply as a
 * TutorialUpdateAPIResponse. Request stores the callback first, then builds the URL from the
 * server base and the path. It gets the body and headers from BaseAPI and passes everything to
 * base.RequestPost. OnCompleted parses the reply JSON and invokes the stored callback.
 */
namespace Allavo.Infrastructure.WebAPI.Tutorial
{
	using System.Collections.Generic;
	using UnityEngine;
	using System;
	using Allavo.Domain.Core;
	using Allavo.Infrastructure.WebAPI;
	
	
	/**
	 * 　チュートリアル更新をリクエストするWebAPI
	 */
	public class TutorialUpdateAPI : BaseAPI
	{
		public const string	path = "tutorial/update";		//WebAPIのパス
		
		private Action<TutorialUpdateAPIResponse> _callback = null;
		
		/// コンストラクタ
		public TutorialUpdateAPI() {
		}
		
		
		/**
		 * 一番単純なリクエスト
		 */
		public void Request(TutorialUpdateAPIRequest param, Action<TutorialUpdateAPIResponse> callback){
			
			// The callback is kept in a single field, so a second Request on the same instance
			// replaces the callback of the first.
			this._callback = callback;
			
			string url = ApplicationConfig.GetApplicationServerURL() + TutorialUpdateAPI.path;			// WebAPIのパスGET
			byte[] postData = base.CreatePostData(param, false);						// PostするパラメータはPOSTのbyte[]で渡す
			Dictionary<string, string> dic = GetDefaultHeaders();					// ヘッダー情報
			
			base.RequestPost(url, postData, dic);										// リクエスト実行
		}

		/// <summary>
		/// Raises the completed event.
		/// </summary>
		/// <param name="json">Json.</param>
		protected override void OnCompleted(string json) {
			TutorialUpdateAPIResponse response = new TutorialUpdateAPIResponse();
			//取ってきた値をセット
			response = JsonUtility.FromJson<TutorialUpdateAPIResponse>(json);		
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
