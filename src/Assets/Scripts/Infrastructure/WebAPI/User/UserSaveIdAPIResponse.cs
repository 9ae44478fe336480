/*
 * The reply of user/save. The id is read from the nested userSaveIdResponse object.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.User
{
	/// <summary>
	/// セーブID登録WebAPIのレスポンスクラス。
	/// フィールド変数名はそのままJSONのKEY名になります。
	/// </summary>
	[Serializable]
	public class UserSaveIdAPIResponse : JsonModel
	{
			public UserSaveResponse userSaveIdResponse;
	}
}
