/*
 * Describes the dribble phase the server prepared: the first dribbling character, each dribbling
 * character's stat before and after its move, and three numbered sets of opponent blockers and
 * field items. Each item entry carries an object type, an item ID, a count and integer x and y
 * positions.
 */
using System;
using System.Collections.Generic;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.SoccerGame
{
	/// <summary>サッカーゲームドリブル時のレスポンス</summary>
	[Serializable]
	public class SoccerGameDribbleResponse : JsonModel
	{

		/// <summary>キャラＩＤ</summary>
		public int dribbleFirstCharaId;

		/// <summary>キャラ別レスポンス</summary>
		public List<SoccerGameDribbleCharaResponse> dribbleCharaList;

		/// <summary>相手キャラ別ドリブル邪魔値</summary>
		public List<SoccerGameDribbleEnemyResponse> defenseEnemyDataList1;
		/// <summary>
		/// The three sets are separate fields, each matched by JsonUtility to its own JSON key.
		/// </summary>
		public List<SoccerGameDribbleEnemyResponse> defenseEnemyDataList2;
		public List<SoccerGameDribbleEnemyResponse> defenseEnemyDataList3;

		/// <summary>アイテムレスポンス</summary>
		public List<SoccerGameDribbleItemResponse> itemDataList1;
		/// <summary>
		/// The item lists follow the same 1-to-3 numbering as the blocker lists.
		/// </summary>
		public List<SoccerGameDribbleItemResponse> itemDataList2;
		/// <summary>
		/// A set whose key is missing from the JSON stays unset.
		/// </summary>
		public List<SoccerGameDribbleItemResponse> itemDataList3;

	}
	
	/// <summary>サッカーゲームドリブル実行キャラレスポンス</summary>
	[Serializable]
	public class SoccerGameDribbleCharaResponse : JsonModel
	{
		/// <summary>キャラＩＤ</summary>
		public int dribbleCharaId;

		/// <summary>ドリブル発動後ステータス</summary>
		public int dribbleStatusAfter;

		/// <summary>ドリブル発動前ステータス</summary>
		public int dribbleStatusBefore;

		/// <summary>技ＩＤ</summary>
		public int wazaId;

	}
	
	/// <summary>サッカーゲームドリブル相手キャラレスポンス</summary>
	[Serializable]
	public class SoccerGameDribbleEnemyResponse : JsonModel
	{
		/// <summary>キャラＩＤ</summary>
		public int enemyCharaId;

		/// <summary>ドリブルジャマステータス</summary>
		public int dribbleStatus;

	}
	
	/// <summary>サッカーゲームドリブル時アイテムレスポンス</summary>
	[Serializable]
	public class SoccerGameDribbleItemResponse : JsonModel
	{
		/// <summary>オブジェクトタイプ</summary>
		public int objectType;

		/// <summary>アイテムＩＤ</summary>
		public int itemId;

		/// <summary>アイテム取得数</summary>
		public int itemNum;

		/// <summary>ｘ座標</summary>
		public int positionX;
		
		/// <summary>ｙ座標</summary>
		public int positionY;

	}
}
