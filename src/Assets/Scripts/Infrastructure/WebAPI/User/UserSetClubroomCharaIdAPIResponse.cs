/*
 * The reply of user/set_clubroom_chara_id, with the same two int fields as the request.
 */
using Allavo.Domain.Core;
using System;

namespace Allavo.Infrastructure.WebAPI.User
{
	/// <summary>
	/// クラブルーム用のキャラ設定WebAPIのレスポンスクラス。
	/// フィールド変数名はそのままJSONのKEY名になります。
	/// </summary>
	[Serializable]
	public class UserSetClubroomCharaIdAPIResponse : JsonModel
	{
		public int charaId;
		public int partnerCharaId;
	}
}
