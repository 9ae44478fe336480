/*
 * Gives every endpoint class one shared POST lifecycle. A subclass builds a body with
 * CreatePostData and headers with GetDefaultHeaders, then calls RequestPost, which stores url,
 * body and headers and shows a loading view. NetworkManager later calls RequestCallback or
 * OnFailCallback. Success hides the loader, passes the response text to the subclass's
 * OnCompleted, then sets IsCompleted. On failure the user either retries, which resends the stored
 * body with a higher retry-count header, or gives up, which calls OnError and loads the Title
 * scene.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Amazing.Unity;
using Allavo.View.Common;

namespace Allavo.Infrastructure.WebAPI
{
	/// <summary>
	/// WebAPIの基底クラス
	/// </summary>
	public abstract class BaseAPI
	{
		public const string HEADER_USER_ID = "user_id";						// ユーザーID
		public const string HEADER_USER_RETRY_COUNT = "user_retry_count";	// ユーザーによるリトライ回数

		protected string _url;
		protected byte[] _postData;
		protected Dictionary<string, string> _headers;
		/// <summary>
		/// Counts retries the user chose in OnFailCallback. Nothing here resets it, so a reused
		/// instance starts its next request's header at the old count.
		/// </summary>
		protected int _userRetryCount = 0;
		/// <summary>
		/// Holds the loading view while it is shown; HideNetworkLoading clears it, so a second hide
		/// does nothing.
		/// </summary>
		protected NetworkLoadingViewController _networkLoadingViewController;

		/// <summary>
		/// 通信が完了したか
		/// </summary>
		public bool IsCompleted { get; private set; }

		/// <summary>
		/// POSTデータの作成
		/// パラメータのJSONを、ユーザーの暗号化キーがあればAES(CBC)で暗号化してBase64にする
		/// </summary>
		/// <param name="isPlain">暗号化しない(ユーザーのキーを使えない通信)</param>
		protected byte[] CreatePostData(RequestParameter param, bool isPlain = false)
		{
			// JsonUtility writes the public fields of the subclass's request object, so an empty
			// request class gives the JSON {}.
			byte[] json = Encoding.UTF8.GetBytes(JsonUtility.ToJson(param));
			string key = PlayerPrefs.GetString(PlayerPrefsKey.CryptKey);
			string iv = PlayerPrefs.GetString(PlayerPrefsKey.CryptIV);
			// Either stored value missing sends the plain JSON bytes, so a request made before a
			// key is stored still goes out.
			if (isPlain || string.IsNullOrEmpty(key) || string.IsNullOrEmpty(iv))
			{
				return json;
			}
			using (Aes aes = Aes.Create())
			{
				// The key is the UTF-8 bytes of the stored string. AES needs 16, 24 or 32 key
				// bytes and a 16-byte IV, otherwise Aes throws.
				aes.Key = Encoding.UTF8.GetBytes(key);
				// EncryptCbc pads with PKCS7 by default. Base64 keeps the encrypted body as ASCII
				// text.
				return Encoding.UTF8.GetBytes(Convert.ToBase64String(aes.EncryptCbc(json, Encoding.UTF8.GetBytes(iv))));
			}
		}

		/// <summary>
		/// 共通ヘッダー
		/// </summary>
		protected Dictionary<string, string> GetDefaultHeaders()
		{
			Dictionary<string, string> headers = new Dictionary<string, string>();
			if (PlayerPrefs.HasKey(PlayerPrefsKey.UserId))
			{
				headers[HEADER_USER_ID] = PlayerPrefs.GetInt(PlayerPrefsKey.UserId).ToString();
			}
			// Uses the instance's current retry count, so a fresh instance sends "0".
			headers[HEADER_USER_RETRY_COUNT] = _userRetryCount.ToString();
			return headers;
		}

		/// <summary>
		/// POSTリクエスト
		/// </summary>
		protected void RequestPost(string url, byte[] data, Dictionary<string, string> headers)
		{
			_url = url;
			_postData = data;
			_headers = headers;
			IsCompleted = false;
			// Shown before the send, so the failure and success paths always find a view to hide.
			_networkLoadingViewController = NetworkLoadingViewController.Show();
			SingletonMonoBehaviour<NetworkManager>.Instance.RequestPost(_url, _postData, _headers, RequestCallback, OnFailCallback);
		}

		/// <summary>
		/// 通信成功時
		/// </summary>
		protected void RequestCallback(WWW www)
		{
			HideNetworkLoading();
			OnCompleted(www.text);
			// Set only after OnCompleted returns, so a caller polling IsCompleted sees the
			// subclass callback already run. On the give-up path it stays false.
			IsCompleted = true;
		}

		/// <summary>
		/// 通信失敗時 : リトライするかタイトルへ戻るかを選ばせる
		/// </summary>
		protected virtual void OnFailCallback()
		{
			HideNetworkLoading();

			AlertViewOptions options = new AlertViewOptions();
			options.cancelButtonTitle = "タイトルへ";
			// OnError runs before the scene load, so a subclass can react before the Title scene
			// replaces the current one.
			options.cancelButtonDelegate = () =>
			{
				OnError();
				SceneManager.LoadScene("Title");
			};
			options.okButtonTitle = "はい";
			options.okButtonDelegate = () =>
			{
				_networkLoadingViewController = NetworkLoadingViewController.Show();

				_userRetryCount++;
				// _headers is the same dictionary the subclass passed to RequestPost, so the
				// raised count goes out with the resend. After two retries the header reads "2".
				_headers[HEADER_USER_RETRY_COUNT] = _userRetryCount.ToString();

				// Resends the stored _postData unchanged, so the body is not rebuilt or
				// re-encrypted on retry.
				SingletonMonoBehaviour<NetworkManager>.Instance.RequestPost(_url, _postData, _headers, RequestCallback, OnFailCallback);
			};
			AlertViewController.Show("通信エラー", "通信に失敗しました\nリトライしますか？", options);
		}

		private void HideNetworkLoading()
		{
			if (_networkLoadingViewController != null)
			{
				_networkLoadingViewController.Hide();
				_networkLoadingViewController = null;
			}
		}

		// 正常
		protected abstract void OnCompleted(string json);

		// 異常 (リトライせずに通信を諦めた)
		protected abstract void OnError();
	}
}
