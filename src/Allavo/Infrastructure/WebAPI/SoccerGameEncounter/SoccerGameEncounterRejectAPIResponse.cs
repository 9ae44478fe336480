using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.SoccerGameEncounter
{
	/// <summary>サッカーゲームエンカウント拒否APIのレスポンス</summary>
	[Serializable]
	public class SoccerGameEncounterRejectAPIResponse : JsonModel
	{
		/// <summary>拒否したエンカウント中の人ＩＤ</summary>
		public int rejectManId = -1;

	}
}
