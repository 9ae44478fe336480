/*
 * Wraps server challenge responses with read accessors, computes the text of the next daily and
 * weekly deadline from the current time, and keeps a list of challenges keyed by id. ChallengeList
 * is filled from a response array, and UpdatChallenge then replaces or appends single entries as
 * new responses arrive. GetClearChallengeNum joins each unclaimed entry with its master record
 * from MasterDataManager. It counts those whose progress reaches the master's condition value
 * while the challenge is still within its period. Deadlines use a reset hour of 4 and a limit
 * clock time of 03:59:59, the last second before reset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Amazing;

using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Challenge;

namespace Allavo.Domain.Challenge {
	public class Challenge {

		/// <summary>
		/// Values are compared as ints against the master record's challengeConditionId; LOGIN and
		/// PRACTICE_EVENT are the two that GetClearChallengeNum handles for special challenges.
		/// </summary>
		public enum ChallengeConditionId {
			SOCCER					= 1,
			PRACTICE				= 2,
			PRESENT					= 3,
			SOCCER_WEEKLY			= 101,
			PRACTICE_WEEKLY 		= 102,
			PRESENT_WEEKLY			= 103,
			LOGIN 					= 201,
			PRACTICE_EVENT 			= 1001,
		}

		public enum ChallengeType {
			DAILY = 1,
			WEEKLY,
			SPECIAL,
		}

		private ChallengeResponse _challenge;

		public Challenge (ChallengeResponse challenge) {
			_challenge = challenge;
		}

		public int ChallengeId {
			get { return _challenge.challengeId; }
		}

		public int ChallengeValue {
			get { return _challenge.value; }
		}

		public int ChallengeReceiveFlg {
			get { return _challenge.receiveFlg; }
		}

		public string ChallengeNextTime {
			get {
				// nextTime goes through TimeUtil.ToDateTimeOffset and is formatted as "yyyy-MM-dd
				// HH:mm:ss", the string GetClearChallengeNum hands to TimeUtil.IsTimeOfBetween.
				return TimeUtil.ToDateTimeOffset (_challenge.nextTime).ToString ("yyyy-MM-dd HH:mm:ss");
			}
		}

	}

	public class ChallengeDate {

		private DateTimeOffset _dateTimeOffset;

		/// <summary>
		/// The reset hour and the limit text belong together, because the limit is the second
		/// before this hour; changing one without the other makes the shown deadline disagree with
		/// the reset.
		/// </summary>
		public int DAILYANDWEEKLY_RESET_TIME = 4;
		public string DAILYANDWEEKLY_LIMIT_TIME = "03:59:59";

		/// <summary>
		/// The current time is captured once here, and both limit methods work from this snapshot,
		/// so a long-lived instance keeps reporting the deadline for the moment it was created.
		/// </summary>
		public ChallengeDate() {
			_dateTimeOffset = TimeUtil.GetNowDateTime ();
		}

		public string GetLimitDailyTimeText() {

			string limitTimeString = string.Empty;

			int resetHour = DAILYANDWEEKLY_RESET_TIME;

			DateTimeOffset dt = _dateTimeOffset;
			// At or after 04:00 the current day's window has closed, so the limit moves to
			// tomorrow. For example, 10:00 on the 5th gives the 6th at 03:59:59, while 02:00 on
			// the 5th gives the 5th.
			if (dt.Hour >= resetHour) {
				dt = dt.AddDays(1);					
			}

			string year = dt.Year.ToString();
			string month = string.Format ("{0:D2}", dt.Month);
			string day = string.Format ("{0:D2}", dt.Day);

			limitTimeString = year + "/" + month + "/" + day + " " + DAILYANDWEEKLY_LIMIT_TIME;

			return limitTimeString;
		}

		public string GetLimitWeeklyTimeText() {
				
			string limitTimeString = string.Empty;

			int resetHour = DAILYANDWEEKLY_RESET_TIME;

			DateTimeOffset dt = _dateTimeOffset;

			int weeknum = TimeUtil.GetWeekNumber (dt);	
			int addDay = 0;

			int mon = 1;
			int sat = 6;
			// Treating 1 as Monday, as the code does, the count reduces to (7 - weeknum) % 7 + 1
			// days. For example, weeknum 3 gives (6 - 3 + 1) % 7 + 1 = 5 and weeknum 0 gives 1,
			// both landing on Monday; the hour is not looked at on these days.
			if (weeknum != mon) {
				// 月曜日以外だったら月曜まで何日か数える
				addDay = (sat - weeknum + mon) % 7 + 1;
			} else {
				// On Monday before 04:00 the weekly window is still open, so today's 03:59:59 is
				// the limit; from 04:00 on, the limit is the following Monday.
				if (dt.Hour < resetHour) {
					addDay = 0; // 周回可能時間になっているのでそのまま
				} else {
					addDay = 7;	// 周回不可な時間なので、翌週
				}
			}

			dt = dt.AddDays (addDay);

			string year = dt.Year.ToString();
			string month = string.Format ("{0:D2}", dt.Month);
			string day = string.Format ("{0:D2}", dt.Day);

			limitTimeString = year + "/" + month + "/" + day + " " + DAILYANDWEEKLY_LIMIT_TIME;

			return limitTimeString;
		}
	}


	public class ChallengeList {

		private List<Challenge> _challenges = new List<Challenge> ();

		public ChallengeList (ChallengeResponse[] challenges) {

			_challenges = new List<Challenge> ();

			for (int i = 0; i < challenges.Length; i++) {
				_challenges.Add (new Challenge (challenges [i]));
			}
		}

		/// <summary>
		/// Replaces the entry with the same challenge id in place, keeping its position, or appends
		/// it when the id is new.
		/// </summary>
		public void UpdatChallenge (ChallengeResponse challengeResponse) {

			var challnege = new Challenge (challengeResponse);
			for (int i = 0; i < _challenges.Count; i++) {

				if (_challenges [i].ChallengeId == challengeResponse.challengeId) {
					_challenges [i] = challnege;
					return;
				}
			}

			_challenges.Add (challnege);
		}

		/// <summary>
		/// Returns the internal list itself, so callers that modify it change this object's
		/// contents.
		/// </summary>
		public List<Challenge> GetChallengeAll () {
			return _challenges;
		}

		public Challenge GetChallenge (int challengeId) {

			for (int i = 0; i < _challenges.Count; i++) {

				if (_challenges [i].ChallengeId == challengeId) {
					return _challenges [i];
				}
			}
			return null;
		}

		// 達成済みでかつ、期限内の報酬受け取り可のクエストの数
		public int GetClearChallengeNum(int challengeType = -1) {
			int num = 0;
			MasterDataManager mdm = MasterDataManager.Instance;
			for (int i = 0; i < _challenges.Count; i++) {

				// A positive receive flag marks the reward as already taken, so the challenge is
				// skipped.
				if (_challenges [i].ChallengeReceiveFlg > 0) {
					continue;
				}
					
				var master = mdm.MasterChallenge.Find (_challenges [i].ChallengeId);

				// -1 means no type filter; otherwise only master records of that type are counted.
				if (challengeType != -1 && challengeType != master.challengeType) {
					continue;
				}
					
				bool isLimit = false;
				// Special challenges are within their period by master dates (LOGIN) or by the
				// event being present in the global event list (PRACTICE_EVENT). Any other
				// condition id leaves isLimit false, so this method does not count it.
				if (master.challengeType == (int)Challenge.ChallengeType.SPECIAL) {
					switch (master.challengeConditionId) {
					case (int)Challenge.ChallengeConditionId.LOGIN:
						if (TimeUtil.IsTimeOfBetween (master.startDate, master.endDate)) {
							isLimit = true;
						}
						break;
					case (int)Challenge.ChallengeConditionId.PRACTICE_EVENT:
						Domain.Event.MasterEvent masterEvent = GlobalData.Instance.MasterEventList.GetEvent (master.eventId);
						if (masterEvent != null) {
							isLimit = true;
						}
						break;
					default:
						break;
					}
					
				} else {
					// Daily and weekly challenges are within their period when
					// TimeUtil.IsTimeOfBetween accepts the current local time and the challenge's
					// next time.
					string nowTime = TimeUtil.GetNowDateTime ().DateTime.ToString();
					string nextTime =_challenges [i].ChallengeNextTime;
					if (TimeUtil.IsTimeOfBetween (nowTime, nextTime)) {
						isLimit = true;
					}
				}

				if (isLimit) {
					// Progress equal to the condition value counts; for example, value 3 against a
					// condition value of 3 is counted.
					if (_challenges [i].ChallengeValue >= master.challengeConditionValue ) {
						num++;
					}
				}
			}
			return num;
		}
	}
}
