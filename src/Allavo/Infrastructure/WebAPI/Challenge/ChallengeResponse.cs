/*
 * Holds one challenge's progress, claim flag and next reset time as parsed from JSON; list,
 * receive and club-room replies reuse it.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Challenge
{
	/// <summary>ユーザーのチャレンジ状態のレスポンス</summary>
	[Serializable]
	public class ChallengeResponse : JsonModel
	{
		public int challengeId;
		public int value;			// 達成値
		public int receiveFlg;		// 報酬受取済み
		public long nextTime;		// 次にリセットされる時刻 (unix time)
	}
}
