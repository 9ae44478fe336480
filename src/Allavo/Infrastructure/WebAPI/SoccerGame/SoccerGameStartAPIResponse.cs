using System;
using System.Collections.Generic;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.SoccerGame
{
	/// <summary>サッカーゲームスタートAPIのレスポンス</summary>
	[Serializable]
	public class SoccerGameStartAPIResponse : JsonModel
	{
	
		/// <summary>ゲーム開始可否</summary>
		public int startGame;

		/// <summary>相手作戦ＩＤ</summary>
		public int enemyTeamId;

		/// <summary>スキルリスト</summary>
		public List<SoccerGameSkillCharaDataResponse> skillDataList;

		/// <summary>ドリブル場位置データ</summary>
		public SoccerGameDribbleResponse dribbleData;

		/// <summary>パス場位置データ</summary>
		public SoccerGamePassResponse passData;

		/// <summary>シュート場位置データ</summary>
		public SoccerGameShootResponse shootData;

		/// <summary>防御場位置データ</summary>
		public SoccerGameDefenseResponse defenseData;
	}
}
