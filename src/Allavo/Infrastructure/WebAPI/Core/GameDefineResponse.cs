/*
 * Holds server-defined tuning numbers for practice stat gains, the gift favorite rate and the
 * partner bond, read from JSON.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Core
{
	/// <summary>ゲームの定義値のレスポンス</summary>
	[Serializable]
	public class GameDefineResponse : JsonModel
	{
		public int practiceCharaStatusOne;
		public int practiceCharaStatusTwo;
		public int practiceCharaStatusThree;
		public int practiceCharaStatusUserRankBonus;
		/// <summary>
		/// The only float here; the others are ints.
		/// </summary>
		public float littlePresentFavoriteRate;
		public int partnerCharaAllavo;
	}
}
