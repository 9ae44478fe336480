/*
 * The reply of user/change_name: an int ret and a UserSaveResponse under the key userSaveResponse.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.User
{
	/// <summary>
	/// ユーザ名変更WebAPIのレスポンスクラス。
	/// フィールド変数名はそのままJSONのKEY名になります。
	/// </summary>
	[Serializable]
	public class UserChangeNameAPIResponse : JsonModel
	{
			public int ret;

			public UserSaveResponse userSaveResponse;
	}
}
