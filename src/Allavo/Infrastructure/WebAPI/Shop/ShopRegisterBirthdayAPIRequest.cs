using System;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.Shop
{
	/// <summary>誕生日登録APIのリクエストパラメータ</summary>
	[Serializable]
	public class ShopRegisterBirthdayAPIRequest : RequestParameter
	{
		/// <summary>年齢制限区分</summary>
		public int ageType;
	}
}
