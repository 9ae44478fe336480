/*
 * Describes how to draw the match comic: its type, a loss flag, kind, variation, ground and place
 * types, the featured move, and the characters with their side and relation. A separate
 * dictionary-keyed class groups player entries.
 */
using System;
using System.Collections.Generic;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Soccer
{
	/// <summary>プレイヤー描画情報レスポンス</summary>
	[Serializable]
	public class SoccerMangaPlayerResponse : JsonModel
	{
		/// <summary>
		/// The side this player belongs to and its relation value, both plain ints.
		/// </summary>
		public int affiliation;
		public int relation;
		public int charaId;
	}
	
	/// <summary>プレイヤー描画情報配列</summary>
	[Serializable]
	public class SoccerMangAffiliationByPlayerResponse : JsonModel
	{
		// プレイヤー描画情報
		public Dictionary<int, SoccerMangaPlayerResponse> relationByDic;
	}
	
	/// <summary>サッカー漫画生成パラメータ情報</summary>
	[Serializable]
	public class SoccerMangaResponse : JsonModel
	{
		/// <summary>漫画種別</summary>
		public int mangaType;

		/// <summary>試合結果（敗北）</summary>
		public int isFailed;

		/// <summary>種別</summary>
		public int kind;

		/// <summary>行動種別</summary>
		public int variation; 

		/// <summary>場所種別</summary>
		public int groundType;

		/// <summary>戦闘フィールド種別</summary>
		public int placeType;

		/// <summary>技のID</summary>
		public int wazaId;

		/// <summary>キャラID</summary>
		public List<SoccerMangaPlayerResponse> charaDataList;
	}
}
