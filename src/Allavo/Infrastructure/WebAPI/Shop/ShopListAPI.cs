/*
 * Sends a POST to the shop list endpoint with the default headers and keeps the caller's callback
 * until OnCompleted runs, which parses the reply with JsonUtility into ShopListAPIResponse and
 * hands it to that callback.
 */
using UnityEngine;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.Shop
{
	/// <summary>
	/// ショップリストAPI
	/// </summary>
	public class ShopListAPI : BaseAPI
	{
		public const string path = "shop/list";
		private System.Action<ShopListAPIResponse> _callback;
		
		/// <summary>
		/// リクエスト
		/// </summary>
		/// <param name="param"></param>
		/// <param name="callback">通信終了後の処理</param>
		public void Request(ShopListAPIRequest param, System.Action<ShopListAPIResponse> callback)
		{
			// Only one callback is kept, so a second Request on this instance replaces the first
			// before its reply arrives.
			this._callback = callback;

			var url = ApplicationConfig.GetApplicationServerURL() + path;
			byte[] postData = CreatePostData(param);
			
			// ヘッダーにトークン付与
			var headers = GetDefaultHeaders();

			RequestPost(url, postData, headers);
		}

		protected override void OnCompleted(string json)
		{
			var response = new ShopListAPIResponse();
			response = JsonUtility.FromJson<ShopListAPIResponse>(json);
			this._callback(response);
		}

		protected override void OnError()
		{
		}
	}
}
