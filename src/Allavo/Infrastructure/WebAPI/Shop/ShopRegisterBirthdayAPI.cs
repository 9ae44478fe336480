/*
 * Posts the user's age type to the birthday registration endpoint; Request stores the callback,
 * and OnCompleted parses the reply into ShopRegisterBirthdayAPIResponse, whose only field is
 * ageType, and passes it on.
 */
using UnityEngine;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.Shop
{
	/// <summary>
	/// 誕生日登録API
	/// </summary>
	public class ShopRegisterBirthdayAPI : BaseAPI
	{
		public const string path = "shop/register_birthday";
		private System.Action<ShopRegisterBirthdayAPIResponse> _callback;

		/// <summary>
		/// リクエスト
		/// </summary>
		/// <param name="param"></param>
		/// <param name="callback">通信終了後の処理</param>
		public void Request(ShopRegisterBirthdayAPIRequest param, System.Action<ShopRegisterBirthdayAPIResponse> callback)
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
			var response = new ShopRegisterBirthdayAPIResponse();
			response = JsonUtility.FromJson<ShopRegisterBirthdayAPIResponse>(json);
			// The callback must be non-null, because it is invoked directly once the reply
			// arrives.
			this._callback(response);
		}

		protected override void OnError()
		{
		}
	}
}
