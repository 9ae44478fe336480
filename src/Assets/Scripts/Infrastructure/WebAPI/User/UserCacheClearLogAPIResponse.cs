/*
 * Parses the cache-clear log reply. Its one int field, ret, comes from the key ret.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.User
{
	/// <summary>
	/// キャッシュクリアログ送信WebAPIのレスポンスクラス。
	/// フィールド変数名はそのままJSONのKEY名になります。
	/// </summary>
	[Serializable]
	public class UserCacheClearLogAPIResponse : JsonModel
	{
			public int ret;
	}
}
