using UnityEngine;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.Soccer
{
	/// <summary>サッカー終了APIのリクエストパラメータ</summary>
	[SerializeField]
	public class SoccerEndAPIRequest : RequestParameter
	{
		// サッカー結果ＩＤ
		public int soccer_result_id;

		// ストーリーＩＤ
		public int story_id = 10101;
		
		// 作戦ＩＤ
		public int team_id = 1;
		
		// 相手作戦ＩＤ
		public int target_team_id = 1;
		
		// 作戦戦略ID
		public int strategy = 1;
	}
}
