/*
 * Fetches server URLs and resource versions from a domain server, falling back to a second domain
 * URL before asking the user. Request posts to DomainURL1, and the first failure makes
 * OnFailCallback retry against DomainURL2. A further failure shows an alert whose confirm button
 * restarts at DomainURL1 and whose cancel button loads the Title scene. Successful replies are
 * parsed in OnCompleted and passed to the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Amazing.Unity;
using Allavo.Domain.Core;
using Allavo.Core;
using Allavo.View.Common;

namespace Allavo.Infrastructure.WebAPI.Domain
{
	/// <summary>
	/// リソースバージョンの取得API
	/// </summary>
	public class DomainGetAPI : BaseAPI
	{
		public const string path = "domain/get";

		private System.Action<DomainGetAPIResponse> _callback;


		/// <summary>
		/// False means the next failure should try DomainURL2; true means DomainURL2 has already
		/// been tried and the next failure shows the alert.
		/// </summary>
		private bool _requestDomainServer2 = false;

		/// <summary>
		/// リクエスト
		/// </summary>
		public void Request(DomainGetAPIRequest param, System.Action<DomainGetAPIResponse> callback)
		{
			_callback = callback;

			string url = ApplicationConfig.DomainURL1;
			byte[] postData = CreatePostData(param, true);
			Dictionary<string, string> headers = GetDefaultHeaders();

			//HACK Header.user_idがない場合に400になってしまうためダミーを追加
			headers[BaseAPI.HEADER_USER_ID] = "0";

			this.RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			DomainGetAPIResponse response = new DomainGetAPIResponse();
			response = UnityEngine.JsonUtility.FromJson<DomainGetAPIResponse>(json);

			_callback(response);
		}

		// 異常
		protected override void OnError()
		{

		}

		protected override void OnFailCallback()
		{
			if(!_requestDomainServer2)
			{
				_requestDomainServer2 = true;

				// The counter and the header move together: a count of 0 becomes 1, and the header
				// reads "1" for the DomainURL2 attempt.
				_userRetryCount++;
				_headers[HEADER_USER_RETRY_COUNT] = _userRetryCount.ToString();

				_url = ApplicationConfig.DomainURL2;

				// OnFailCallback is passed again, so a failure of the DomainURL2 request comes
				// back into this method and takes the alert branch.
				SingletonMonoBehaviour<NetworkManager>.Instance.RequestPost(_url, _postData, _headers, RequestCallback, OnFailCallback);
			}
			else
			{
				if(_networkLoadingViewController != null)
				{
					_networkLoadingViewController.Hide();
				}

				AlertViewOptions options = new AlertViewOptions();
				options.cancelButtonTitle = "タイトルへ";
				options.cancelButtonDelegate = () =>
				{
					SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("Title");
				};
				options.okButtonTitle = "はい";
				options.okButtonDelegate = () => 
				{
					_networkLoadingViewController = NetworkLoadingViewController.Show();
					
					_userRetryCount++;
					_headers[HEADER_USER_RETRY_COUNT] = _userRetryCount.ToString();
					_url = ApplicationConfig.DomainURL1;

					// The flag is reset so that if DomainURL1 fails again, the next step is
					// DomainURL2 rather than another alert.
					_requestDomainServer2 = false;

					SingletonMonoBehaviour<NetworkManager>.Instance.RequestPost(_url, _postData, _headers, RequestCallback, OnFailCallback);
				};
				AlertViewController.Show("通信エラー", "通信に失敗しました\nリトライしますか？", options);
			}
		}
	}

	/// <summary>
	/// リソースバージョンの取得 リクエストパラメータ
	/// </summary>
	[Serializable]
	public class DomainGetAPIRequest : RequestParameter
	{
		public int env;
	}

	/// <summary>
	/// リソースバージョンの取得 レスポンス
	/// </summary>
	[Serializable]
	public class DomainGetAPIResponse : JsonModel
	{
		public string appServerUrl;               // アプリサーバのURL
		public string htmlServerUrl;              // グリーティングビューで使用するWebサーバーのURL
		public string resServerUrl;               // リソースサーバのURL
		public string resVersion;                 // リソースバージョン
		public string filelistVersion;            // ファイルリストのバージョン
		public string storeUrl;                   // ストアへのリンク
	}
}
