/*
 * Two int ids, charaId and partnerCharaId, both 0 unless the caller sets them.
 */
using System;

namespace Allavo.Infrastructure.WebAPI.User
{
	/// <summary>
	/// クラブルーム用のキャラ設定WebAPIのリクエストクラス
	/// ResourceParameterConvertAttribute.CastTypeを設定することで、配列やハッシュで送れます。
	/// 設定しなかった場合は、ToStringされた値で送られます。
	/// </summary>
	[Serializable]
	public class UserSetClubroomCharaIdAPIRequest : RequestParameter
	{
		public int charaId;
		public int partnerCharaId;
	}
}
