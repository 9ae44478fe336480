using System;
using System.Collections.Generic;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.SoccerGame
{
	/// <summary>サッカーゲームシュート時のレスポンス</summary>
	[Serializable]
	public class SoccerGameShootResponse : JsonModel
	{

		/// <summary>キャラ別レスポンス</summary>
		public List<SoccerGameShootCharaResponse> shootCharaList;

		/// <summary>相手ゴールキーパーＩＤ</summary>
		public int enemyGoalKeeperId;

		/// <summary>相手守備ステータス</summary>
		public int enemyDefenseStatus;
		
	}
	
	/// <summary>サッカーゲームシュート実行キャラレスポンス</summary>
	[Serializable]
	public class SoccerGameShootCharaResponse : JsonModel
	{
		/// <summary>シュートアクションキャラＩＤ</summary>
		public int shootCharaId;

		/// <summary>シュート発動前ステータス</summary>
		public int shootStatusBefore;
		
		/// <summary>シュート発動後ステータス</summary>
		public int shootStatusAfter;

		/// <summary>技ＩＤ</summary>
		public int wazaId;

		/// <summary>貫通率</summary>
		public int penetrateRate;
		
	}
}
