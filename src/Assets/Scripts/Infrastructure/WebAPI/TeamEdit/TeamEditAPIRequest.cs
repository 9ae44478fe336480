/*
 * Carries the team-edit payload as a single string field, teams. Any structure must be encoded
 * into that string by the caller.
 */
namespace Allavo.Infrastructure.WebAPI.TeamEdit
{
	using UnityEngine;
	using Allavo.Domain.Core;
	using Allavo.Infrastructure.WebAPI;

	/// <summary>
	/// チーム編成更新APIのリクエストクラス
	/// ResourceParameterConvertAttribute.CastTypeを設定することで、配列やハッシュで送れます。
	/// 設定しなかった場合は、ToStringされた値で送られます。
	/// </summary>
	//サーバー側のKEYに併せてメンバー変数を作る
	[SerializeField]
	public class TeamEditAPIRequest : RequestParameter
	{
		public string teams;
	}
}
