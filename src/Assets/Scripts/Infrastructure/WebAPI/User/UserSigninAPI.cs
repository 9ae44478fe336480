/*
 * Posts a UserSigninAPIRequest to user/signin and returns the reply parsed as a
 * UserSigninAPIResponse. Request keeps the callback and builds the URL by concatenating the server
 * base and the path. It gets the body and headers from BaseAPI and calls base.RequestPost.
 * OnCompleted parses the reply JSON and passes the result to the kept callback.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.User
{
	/**
	 * 　サインインをリクエストするWebAPI
	 */
	public class UserSigninAPI : BaseAPI
	{
		public const string	path = "user/signin";		//WebAPIのパス

		/// リクエスト完了時のコールバック
		private Action<UserSigninAPIResponse> _callback = null;
		
		/// コンストラクタ
		public UserSigninAPI() {
		}

		/// <summary>
		/// 一番単純なリクエスト
		/// </summary>
		/// <param name="param">リクエストパラメータ</param>
		/// <param name="callback">リクエスト完了時のコールバック</param>
		public void Request(UserSigninAPIRequest param, Action<UserSigninAPIResponse> callback) {
			
			// OnCompleted depends on this field. It throws if completion arrives on an instance
			// where Request never ran.
			this._callback = callback;
			
			string url = ApplicationConfig.GetApplicationServerURL() + UserSigninAPI.path;			// WebAPIのパスGET
			byte[] postData = base.CreatePostData(param, false);						// PostするパラメータはPOSTのbyte[]で渡す
			Dictionary<string, string> dic = GetDefaultHeaders();					// ヘッダー情報
            
			base.RequestPost(url, postData, dic);										// リクエスト実行
		}

		/// <summary>
		/// リクエスト完了時の処理
		/// </summary>
		/// <param name="json">レスポンスのJSON</param>
		protected override void OnCompleted(string json){
			UserSigninAPIResponse response = new UserSigninAPIResponse();
			//取ってきた値をセット
			response = JsonUtility.FromJson<UserSigninAPIResponse>(json);	
			this._callback(response);
		}

		/// <summary>
		/// リクエスト失敗時の処理
		/// </summary>
		protected override void OnError()
		{
		}
	}
}
