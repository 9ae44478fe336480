using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Shop
{
	/// <summary>ショップ情報取得APIのレスポンス</summary>
	[Serializable]
	public class ShopListAPIResponse : JsonModel
	{
		/// <summary>商品情報</summary>
		public ProductResponse [] products;
		
		/// <summary>Tapjoy広告の表示フラグ</summary>
		public int isDisplayTapjoy;
	}
}
