using System;
using System.Collections.Generic;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.SoccerGame
{
	/// <summary>サッカーゲームパス時のレスポンス</summary>
	[Serializable]
	public class SoccerGamePassResponse : JsonModel
	{
		/// <summary>キャラ別レスポンス</summary>
		public List<SoccerGamePassCharaResponse> passCharacterList;

		/// <summary>相手キャラデータリスト</summary>
		public List<SoccerGamePassEnemyResponse> defenseEnemyDataList;

	}
	
	/// <summary>サッカーゲームパス実行キャラレスポンス</summary>
	[Serializable]
	public class SoccerGamePassCharaResponse : JsonModel
	{
		/// <summary>キャラＩＤ</summary>
		public int charaId;

		/// <summary>パス発動後ステータス</summary>
		public int passStatusAfter;

		/// <summary>パス発動前ステータス</summary>
		public int passStatusBefore;

		/// <summary>技ＩＤ</summary>
		public int wazaId;

	}
	
	/// <summary>サッカーゲームパス相手キャラレスポンス</summary>
	[Serializable]
	public class SoccerGamePassEnemyResponse : JsonModel
	{
		/// <summary>キャラＩＤ</summary>
		public int enemyCharaId;

		/// <summary>パス邪魔ステータス</summary>
		public int passStatus;

		/// <summary>パス際の減退率</summary>
		public int scaleDownRate;

	}
}
