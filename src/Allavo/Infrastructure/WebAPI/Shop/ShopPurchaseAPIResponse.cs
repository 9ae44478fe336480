using System;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Core;

namespace Allavo.Infrastructure.WebAPI.Shop
{
	/// <summary>ショップ購入実行APIのレスポンス</summary>
	[Serializable]
	public class ShopPurchaseAPIResponse : JsonModel
	{
		/// <summary>SStarのレスポンス</summary>
		public SStarResponse sstar;

		/// <summary>購入の制限情報</summary>
		public PurchaseLimitResponse purchaseLimit;

		/// <summary>購入回数情報</summary>
		public PurchaseCountResponse purchaseCount;

		/// <summary>ログインボーナスの更新時間</summary>
		public long updateLoginBonusTime;
	}
}
