/*
 * Wraps one practice-match encounter response and decides whether a match against it can still be
 * played. The deadline is the encounter time plus the time limit, or -1 when the limit is zero or
 * negative.
 */
using Amazing;
using Allavo.Infrastructure.WebAPI.SoccerGameEncounter;

namespace Allavo.Domain.SoccerGameEncounter
{
	/// <summary>
	/// 練習試合の相手との遭遇.
	/// </summary>
	public class Encounter
	{
		public Encounter(SoccerGameEncounterResponse response)
		{
			_response = response;
		}

		public int ManId { get { return _response.manId; } }						// 人ID
		public int EncounterEnemyId { get { return _response.encounterEnemyId; } }	// 相手チームID（-1は無効）
		public int EncounterTime { get { return _response.encounterTime; } }		// 遭遇した時刻

		/// <summary>
		/// 試合できる期限（UNIX時間）、制限時間がなければ-1
		/// </summary>
		public long GetLimitTime()
		{
			if (_response.soccerGameLimitTime <= 0)
			{
				return -1;
			}
			// Cast to long before adding so the sum does not overflow int. For example, 1000 plus
			// 600 gives 1600.
			return (long)_response.encounterTime + _response.soccerGameLimitTime;
		}

		/// <summary>
		/// 練習試合できるか（期限内か）
		/// </summary>
		public bool IsSoccerGame()
		{
			if (EncounterEnemyId == -1)
			{
				return false;
			}
			long limitTime = GetLimitTime();
			// A deadline of -1 means there is no deadline, so the encounter stays playable.
			// Otherwise the current Unix time must be strictly before the deadline.
			return limitTime == -1 || TimeUtil.GetNowUnixTime() < limitTime;
		}

		private SoccerGameEncounterResponse _response;
	}
}
