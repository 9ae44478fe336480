using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Shop
{
	/// <summary>誕生日登録APIのレスポンス</summary>
	[Serializable]
	public class ShopRegisterBirthdayAPIResponse : JsonModel
	{
		/// <summary>年齢制限区分</summary>
		public int ageType;
	}
}
