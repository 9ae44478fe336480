/*
 * Carries the values that ShopPurchaseAPI posts to the purchase endpoint.
 */
using System;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.Shop
{
	/// <summary>ショップ購入実行APIのリクエストパラメータ</summary>
	[Serializable]
	public class ShopPurchaseAPIRequest : RequestParameter
	{
		/// <summary>年齢制限区分</summary>
		public int ageType;

		/// <summary>レシート情報</summary>
		public string receipt;

		/// <summary>
		/// Identifier of the product being bought, sent together with the receipt.
		/// </summary>
		public string productId;
	}
}
