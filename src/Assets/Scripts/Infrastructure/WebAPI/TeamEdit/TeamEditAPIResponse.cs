/*
 * The reply of the team-edit request: an array of TeamResponse parsed from the teamResponses key.
 */
namespace Allavo.Infrastructure.WebAPI.TeamEdit
{
	using System;
	using Allavo.Domain.Core;
	using Allavo.Infrastructure.WebAPI.Team;
	/// <summary>
	/// チーム編成更新APIのレスポンスクラス。
	/// フィールド変数名はそのままJSONのKEY名になります。
	/// </summary>
	[Serializable]
	public class TeamEditResponse : JsonModel
	{
		public TeamResponse[] teamResponses;
	}
}
