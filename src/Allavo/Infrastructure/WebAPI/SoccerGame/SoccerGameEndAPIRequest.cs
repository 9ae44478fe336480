using System;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.SoccerGame
{
	/// <summary>サッカーゲーム終了APIのリクエストパラメータ</summary>
	[Serializable]
	public class SoccerGameEndAPIRequest : RequestParameter
	{
		/// <summary>スコアID</summary>
		public int scoreId;
		
		/// <summary>オフェンス得点</summary>
		public int offenseScore;
		
		/// <summary>ディフェンス得点数</summary>
		public int defenseScore;
		
		/// <summary>使用したアイテムリスト</summary>
		public string itemList;

		/// <summary>プレイ中のキャラクター情報</summary>
		public string playCharaData = string.Empty;
	}
}
