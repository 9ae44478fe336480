using System;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.Shop
{
	/// <summary>ショップ情報取得APIのリクエストパラメータ</summary>
	[Serializable]
	public class ShopListAPIRequest : RequestParameter
	{
	}
}
