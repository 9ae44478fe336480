/*
 * Posts a purchase (age type, receipt and product ID) to the shop purchase endpoint, then passes
 * the JsonUtility-parsed ShopPurchaseAPIResponse to the callback that Request stored.
 */
using UnityEngine;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.Shop
{
	/// <summary>
	/// ショップ購入実行API
	/// </summary>
	public class ShopPurchaseAPI : BaseAPI
	{
		public const string path = "shop/purchase";
		private System.Action<ShopPurchaseAPIResponse> _callback;

		/// <summary>
		/// リクエスト
		/// </summary>
		/// <param name="param"></param>
		/// <param name="callback">通信終了後の処理</param>
		public void Request(ShopPurchaseAPIRequest param, System.Action<ShopPurchaseAPIResponse> callback)
		{
			this._callback = callback;

			var url = ApplicationConfig.GetApplicationServerURL() + path;
			byte[] postData = CreatePostData(param);
			
			// ヘッダーにトークン付与
			var headers = GetDefaultHeaders();

			RequestPost(url, postData, headers);
		}

		protected override void OnCompleted(string json)
		{
			var response = new ShopPurchaseAPIResponse();
			// JsonUtility fills fields by matching JSON keys to field names exactly, and fields
			// whose keys are absent keep their default values, such as zero or null.
			response = JsonUtility.FromJson<ShopPurchaseAPIResponse>(json);
			this._callback(response);
		}

		protected override void OnError()
		{
		}
	}
}
