using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.SoccerGame
{
	/// <summary>サッカーゲーム防御時のレスポンス</summary>
	[Serializable]
	public class SoccerGameDefenseResponse : JsonModel
	{

		/// <summary>防御実行時のキャラＩＤ</summary>
		public int defenseCharaId;
		
		/// <summary>防御発動後ステータス</summary>
		public int defenseStatusAfter;

		/// <summary>防御発動前ステータス</summary>
		public int defenseStatusBefore;

		/// <summary>技ＩＤ</summary>
		public int wazaId;

		/// <summary>相手がどのキャラでシュート妨害しにくるか</summary>
		public int enemyForwardCharaID;
		
		/// <summary>相手のシュート値</summary>
		public int enemyShootStatus;

		/// <summary>減速率</summary>
		public int speedDownRate;
		
	}
	
	/// <summary>サッカーゲーム防御技発動時の救援レスポンス</summary>
	[Serializable]
	public class SoccerGameDefenseHelpResponse : JsonModel
	{
		/// <summary>ヘルプキャラID</summary>
		public int helpCharaId;
	
		/// <summary>防御ステータス</summary>
		public int helpDefenseStatus;
		
		/// <summary>技ＩＤ</summary>
		public int helpWazaId;

		/// <summary>スケール率</summary>
		public int helpZoneScaleUpRate;
		
	}
}
