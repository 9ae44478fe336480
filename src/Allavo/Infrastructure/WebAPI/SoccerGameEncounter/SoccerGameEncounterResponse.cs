using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.SoccerGameEncounter
{
	/// <summary>サッカーゲームエンカウントレスポンス</summary>
	[Serializable]
	public class SoccerGameEncounterResponse : JsonModel
	{
		/// <summary>人ＩＤ</summary>
		public int manId;

		/// <summary>エンカウント相手ＩＤ</summary>
		public int encounterEnemyId;

		/// <summary>エンカウント時間</summary>
		public int encounterTime;
		
		/// <summary>制限時間</summary>
		public int soccerGameLimitTime;
	}
}
