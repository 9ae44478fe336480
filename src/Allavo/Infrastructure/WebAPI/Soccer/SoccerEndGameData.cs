/*
 * Describes the numbers the server used to settle a match: four pre-calculation stat totals per
 * side, one total per side after calculation, and per-strategy, skill and move breakdowns. Each
 * breakdown entry holds the affected parameter type, both sides' values before and after, and the
 * characters with the skills involved.
 */
using System;
using System.Collections.Generic;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Soccer
{
	/// <summary>サッカー終了時の計算に使用したデータレスポンス</summary>
	[Serializable]
	public class SoccerEndGameDataResponse : JsonModel
	{
		// 自分側の計算前ポイント
		public int beforeUserTotalShoot;
		public int beforeUserTotalDribble;
		public int beforeUserTotalPass;
		public int beforeUserTotalDefense;
		
		// 相手側の計算前ポイント
		public int beforeTargetTotalShoot;
		public int beforeTargetTotalDribble;
		public int beforeTargetTotalPass;
		public int beforeTargetTotalDefense;
		
		// 計算後のトータルステータス
		public int afterUserTotalStatus;
		public int afterTargetTotalStatus;

		// サッカー戦略
		public SoccerEndSkillDataResponse strategyData;
		/// <summary>
		/// The user side's strategy effect and the opponent side's, each in the same shape as a
		/// skill entry.
		/// </summary>
		public SoccerEndSkillDataResponse targetStrategyData;
		
		// スキルリスト
		public List<SoccerEndSkillDataResponse> skillDataList;
		/// <summary>
		/// Each list is paired with a target-prefixed counterpart for the opponent side.
		/// </summary>
		public List<SoccerEndSkillDataResponse> targetSkillDataList;
		
		// 技リスト
		public List<SoccerEndSkillDataResponse> wazaDataList;
		public List<SoccerEndSkillDataResponse> targetWazaDataList;
	}
	
	/// <summary>サッカー終了APIのレスポンスの模擬戦スキルデータ</summary>
	[Serializable]
	public class SoccerEndSkillDataResponse : JsonModel
	{
		// キャラリスト
		public List<SoccerEndSkillCharaDataResponse> charaDataList;
	
		// 影響ポイント
		public int paramType;
		/// <summary>
		/// Value of each side for the parameter identified by paramType.
		/// </summary>
		public int userParamValue;
		public int targetParamValue;
	
		// 前計算ポイント
		public int beforeUserParam;
		public int beforeTargetParam;
	
		// 発動後ポイント
		public int afterUserParam;
		public int afterTargetParam;
	}
	
	/// <summary>サッカー終了APIのレスポンスの模擬戦スキルデータのキャラデータ</summary>
	[Serializable]
	public class SoccerEndSkillCharaDataResponse : JsonModel
	{
		// キャラID
		public int charaId;
		
		// スキルID
		public int skillId;
	}
}
