using System;

namespace Allavo.Domain.Core
{
	/// <summary>
	/// WebAPIのレスポンス(JSON)の基底クラス
	/// フィールド変数名がそのままJSONのKEY名になる
	/// </summary>
	[Serializable]
	public class JsonModel
	{
	}
}
