using System;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.SoccerGameEncounter
{
	/// <summary>サッカーゲームエンカウント拒否APIのリクエストパラメータ</summary>
	[Serializable]
	public class SoccerGameEncounterRejectAPIRequest : RequestParameter
	{
		/// <summary>模擬戦相手ＩＤ</summary>
		public int manId;
		
	}
}
