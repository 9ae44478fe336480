/*
 * Builds and caches the room dialogue lines (serifs) for a main character and an optional sub
 * character. The constructor and UpdateSubCharaId call UpdateSerifList. It loads the room serif
 * master data, takes the records for the character id and keeps each record only if its
 * time-of-day, season, birthday window and unlock condition all pass at that moment.
 * GetRandomSerif picks one line from the matching cache, weighted by each record's Rate. The clock
 * is read only when a list is built, so a cached list does not follow later changes of time zone
 * or season.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Amazing;
using Allavo;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Gacha;
using Allavo.Domain.Soccer;

namespace Allavo.Domain.Chara
{

	public class RoomChara
	{
		//---------------------------------------------
		// プロパティ
		//---------------------------------------------

		public int CharaId 		{ get; private set; }
		public int SubCharaId	{ get; private set; }

		//---------------------------------------------
		// 生成
		//---------------------------------------------

		public RoomChara(int charaId)
		{
			CharaId = charaId;
			// The field initializer runs before this body, so the main character's list starts
			// empty here and is filled only once.
			UpdateSerifList(CharaId, ref _charaSerifRecords);
		}

		public void UpdateSubCharaId(int charaId, int subCharaId)
		{
			SubCharaId = subCharaId;
			// Clearing first drops the previous sub character's lines; the main character's list
			// has no such reset path.
			_subCharaSerifRecords.Clear();
			UpdateSerifList(SubCharaId, ref _subCharaSerifRecords);
		}

		/// <summary>
		/// Matching records are appended to the given list in the dictionary's enumeration order;
		/// nothing is removed here.
		/// </summary>
		private void UpdateSerifList(int charaId,ref List<MasterRoomCharaSerifRecord> selifList)
		{
			MasterDataManager masterDataManager = Singleton<MasterDataManager>.Instance;
			masterDataManager.LoadMasterRoomCharaSerif();

			Dictionary<int, MasterRoomCharaSerifRecord> masterRoomCharaSerifRecord =
				masterDataManager.MasterRoomCharaSerif.FindByCharaId(charaId);

			//時間、時期取得
			TimeFormatter.TimeZone timeZone = TimeUtil.GetTimeZone();
			TimeFormatter.Season   season   = TimeUtil.GetSeason();

			//キャラのMasterから時間、時期条件に適したリストを作る。
			foreach(var masterData in masterRoomCharaSerifRecord){
				var serif = masterData.Value;

				//時間、時期、誕生日の確認
				bool isTimeZone	 = CheckTimeZone(serif.Time,timeZone);
				bool isSesion 	 = CheckSeason(serif.Month,season);
				bool isBirthday	 = true;
				// An empty Birthday means the line has no birthday restriction.
				if(serif.Birthday != string.Empty){
					isBirthday	 = CheckBirthday(serif.Birthday);
				}

				// The unlock check runs even for records that fail the time or season test,
				// because all four flags are computed before they are combined.
				bool isUnLock = IsSerifUnLock(serif.UnlockConditionId, serif.UnlockConditionValue);

				if(isTimeZone && isSesion && isBirthday && isUnLock){ selifList.Add(serif); }

			}
		}

		//---------------------------------- 取得系 ------------------------------------
		//セリフリストから確率を考慮してランダムに返す。
		public string GetRandomSerif(int charaId)
		{
			List<MasterRoomCharaSerifRecord> serifList = null;

			if (charaId == CharaId) { serifList = _charaSerifRecords; }
			// This test runs second, so when charaId equals both ids the sub character's list is
			// used. SubCharaId stays 0 until UpdateSubCharaId is called.
			if (charaId == SubCharaId) { serifList = _subCharaSerifRecords; }

			if(serifList != null)
			{
				//ランダム取得
				int rateSum = 0;
				foreach (var record in serifList) { rateSum += record.Rate; }
				// Unity's integer Random.Range excludes the max, so with rates 3 and 1 (sum 4) the
				// draw is 0 to 3. Draws 0 to 2 return the first line because the running sum 3
				// exceeds them, and a draw of 3 returns the second. An empty list or all-zero
				// rates give a sum of 0, and the loop then returns nothing.
				int random 	 = UnityEngine.Random.Range(0, rateSum); ;
				int nowrate 	 = 0; ;
				for(int count = 0; count < serifList.Count; count++)
				{
					nowrate 	 += serifList[count].Rate;

					if(nowrate > random) { return serifList[count].Serif; }
				}
			}

			// This is reached for an unknown character id or when no weighted pick happens.
			return string.Empty;
		}

		//---------------------------------- 検証系 ------------------------------------
		private bool CheckTimeZone(int time, TimeFormatter.TimeZone timeZone) 
		{
			//共通
			if (time == (int)RoomTimeZone.All) { return true; }

			//朝
			if (time == (int)RoomTimeZone.Morning)
			{
				if (timeZone == TimeFormatter.TimeZone.Morning) { return true; }
			}

			//昼
			if (time == (int)RoomTimeZone.Noon)
			{
				if (timeZone == TimeFormatter.TimeZone.Noon) { return true; }
			}

			//夜
			if (time == (int)RoomTimeZone.Night)
			{
				if (timeZone == TimeFormatter.TimeZone.Night) { return true; }
			}

			// Any time value other than All or the one matching the current zone is rejected,
			// including unknown codes.
			return false;
		}

		/// <summary>
		/// Here month holds a RoomSeason code compared against the current season, not a calendar
		/// month; All passes in every season.
		/// </summary>
		private bool CheckSeason(int month, TimeFormatter.Season season)
		{
			//共通
			if (month == (int)RoomSeason.All) { return true; }

			//春
			if (month == (int)RoomSeason.Sping)
			{
				if (season == TimeFormatter.Season.Spring) { return true; }
			}

			//夏
			if (month == (int)RoomSeason.Summer)
			{
				if (season == TimeFormatter.Season.Summer) { return true; }
			}

			//秋
			if (month == (int)RoomSeason.Autumn)
			{
				if (season == TimeFormatter.Season.Autumn) { return true; }
			}

			//冬
			if (month == (int)RoomSeason.Winter)
			{
				if (season == TimeFormatter.Season.Winter) { return true; }
			}

			return false;
		}

		/// <summary>
		/// The string must read "month/day". The window covers the next 14 days, starting tomorrow
		/// and leaving today out. With "3/10" on March 1, AddDays(9) matches and the check passes;
		/// on March 10 the window is March 11 to 24, so it fails.
		/// </summary>
		private bool CheckBirthday(string birthday)
		{
			string[] arr = birthday.Split('/');
			int month  = int.Parse(arr[0]);
			int day = int.Parse(arr[1]);

			for (int count = 1; count <= DAY_BIRTHDAYSERIF; count++)
			{
				DateTimeOffset date = TimeUtil.GetNowDateTime().AddDays(count);

				if (date.Month == month && date.Day == day) { return true; }
			}

			return false;
		}

		public bool IsSerifUnLock(int unlockConditionId, int unlockConditionValue) {
			bool isUnLock = false;

			switch ((RoomSerifUnLockCondition)unlockConditionId) {
			case RoomSerifUnLockCondition.Voice:
				isUnLock = SoccerMangaCondition.CheckVoice(unlockConditionValue);
				break;
			case RoomSerifUnLockCondition.Story:
				isUnLock = SoccerMangaCondition.CheckStory(unlockConditionValue);
				break;
			case RoomSerifUnLockCondition.Scenario:
				isUnLock = SoccerMangaCondition.CheckScenario(unlockConditionValue);
				break;
			// Condition ids other than Voice, Story and Scenario count as unlocked.
			default:
				isUnLock = true;
				break;
			}

			return isUnLock;
		}

		//---------------------------------------------
		// データ
		//---------------------------------------------

		private const int DAY_BIRTHDAYSERIF = 14;

		private List<MasterRoomCharaSerifRecord> _charaSerifRecords = new List<MasterRoomCharaSerifRecord>();
		private List<MasterRoomCharaSerifRecord> _subCharaSerifRecords = new List<MasterRoomCharaSerifRecord>();
	}

}
