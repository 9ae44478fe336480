/*
 * Picks serif text for a character. UpdateSerifList reads the character's master serif records and
 * keeps those that match the current time zone and season, an upcoming birthday, the worn costume
 * and unlocked voices, then totals their rates. GetRandomSerif draws from that filtered list
 * weighted by rate and records the chosen serif id. The filter is fixed when UpdateSerifList runs,
 * so it has to be called again when the clock, the costume or the unlocked voices change.
 */
using UnityEngine;
using System;
using Amazing;

using Allavo.Data.Master;
using Allavo.Domain.Core;
using System.Collections.Generic;

namespace Allavo.Domain.Chara {

	public class ClubroomChara {

		public enum CharaSerifMonth {
			All = 0,
			Spring = 1,
			Summer = 2,
			Autumn = 3,
			Winter = 4,
		}

		public enum CharaSerifTime {
			All = 0,
			Morning = 1,
			Noon = 2,
			Night = 3,
		}

		public int CharaId { get; private set; }
		public int MainCharaId { get; private set; }
		/// <summary>
		/// Id of the serif last returned by GetRandomSerif; it stays 0 until one is picked.
		/// </summary>
		public int NowSerifId { get; private set; }

		/// <summary>
		/// Sum of Rate over the filtered records, used as the upper bound of the random draw.
		/// </summary>
		private int _rateSum;
		private List<MasterClubroomCharaSerifRecord> _masterClubroomCharaSerifRecords = new List<MasterClubroomCharaSerifRecord>();

		public ClubroomChara (int charaId, int mainCharaId = 0) {
			CharaId = charaId;
			MainCharaId = mainCharaId;
			NowSerifId = 0;

			UpdateSerifList ();
		}

		/// <summary>
		/// Assumes GlobalData's character list holds this character, and also the main character
		/// when MainCharaId is set.
		/// </summary>
		public void UpdateSerifList () {

			// 常設セリフ
			Allavo.Domain.Core.MasterDataManager masterData = MasterDataManager.Instance;
			masterData.LoadMasterClubroomCharaSerif ();

			List<MasterClubroomCharaSerifRecord> masterClubroomCharaSerifRecords = masterData.MasterClubroomCharaSerif.FindByCharaId (CharaId);

			TimeFormatter.TimeZone timeZone = TimeUtil.GetTimeZone ();
			TimeFormatter.Season season = TimeUtil.GetSeason ();

			// コスチューム確認用のコスチュームID作成
			int costumeId = GlobalData.Instance.CharaList.GetChara (CharaId).Costume.CostumeId;
			// With a main character, the costume checked is this character's id combined with the
			// main character's costume month and number. For example, main costume 1020305 and
			// CharaId 7 give "0070305", parsed to 70305.
			if (MainCharaId != 0) {
				int mainCostumeId = GlobalData.Instance.CharaList.GetChara (MainCharaId).Costume.CostumeId;
				CostumeId deconstruction = new CostumeId (mainCostumeId);
				CostumeId result = new CostumeId (CharaId, deconstruction.Month, deconstruction.No);
				costumeId = result.Id;
			}

			// Cleared before refilling so that repeated calls do not accumulate records.
			_masterClubroomCharaSerifRecords.Clear ();
				
			for (int i = 0; i < masterClubroomCharaSerifRecords.Count; i++) {

				MasterClubroomCharaSerifRecord master = masterClubroomCharaSerifRecords [i];
					
				// 時間帯確認
				bool checkTimeZone = CheckTimeZone (master.Time, timeZone);

				// 四季確認
				bool checkSeason = CheckSeason (master.Month, season);

				//誕生日確認
				bool checkBirthday = true;
				if (master.Birthday != string.Empty) {//設定されているなら指定日かチェック
					checkBirthday = CheckBirthday (master.Birthday);
				}

				// コストューム確認
				bool checkCostume = true;
				// A record costume id of 0 matches any costume.
				if (master.CostumeId != 0 && master.CostumeId != costumeId) {//設定されてるならチェック
					checkCostume = false;
				}

				// 音声開放確認
				bool checkVoiceOpen = true;
				if (master.IsVoiceOpen != 0) {
					checkVoiceOpen = CheckVoiceOpen(master.SerifId);
				}

				if (checkTimeZone && checkSeason && checkBirthday && checkCostume && checkVoiceOpen) {
					_masterClubroomCharaSerifRecords.Add (master);
				}
			}

			// セリフのレートを計算しておく
			_rateSum = 0;
			for (int i = 0; i < _masterClubroomCharaSerifRecords.Count; i++) {
				_rateSum += _masterClubroomCharaSerifRecords [i].Rate;
			}

		}

		public string GetRandomSerif() {

			// Random.Range with ints excludes the upper bound. For example, rates 10 and 30 give a
			// draw of 0 to 39: 0–9 picks the first and 10–39 the second, and a record with rate 0
			// is never picked. With a total of 0 the draw is 0, no record qualifies, an empty
			// string is returned and NowSerifId is left unchanged.
			int ran = UnityEngine.Random.Range (0, _rateSum);
			int weight = 0;
			for (int i = 0; i < _masterClubroomCharaSerifRecords.Count; i++) {
				weight += _masterClubroomCharaSerifRecords [i].Rate;
				if (weight > ran) {
					NowSerifId = _masterClubroomCharaSerifRecords[i].SerifId;
					return _masterClubroomCharaSerifRecords [i].Serif;
				}
			}

			return string.Empty;
		}

		private bool CheckTimeZone(int time, TimeFormatter.TimeZone timeZone ) {

			// Code 0 matches any time zone; other codes must equal the current one, and an unknown
			// code matches none.
			if (time == (int)CharaSerifTime.All) {
				return true;
			}

			if (time == (int)CharaSerifTime.Morning && timeZone == TimeFormatter.TimeZone.Morning) {
				return true;
			}

			if (time == (int)CharaSerifTime.Noon && timeZone == TimeFormatter.TimeZone.Noon) {
				return true;
			}

			if (time == (int)CharaSerifTime.Night && timeZone == TimeFormatter.TimeZone.Night) {
				return true;
			}

			return false;
		}

		private bool CheckSeason(int month, TimeFormatter.Season season ) {

			if (month == (int)CharaSerifMonth.All) {
				return true;
			}

			if (month == (int)CharaSerifMonth.Spring && season == TimeFormatter.Season.Spring) {
				return true;
			}

			if (month == (int)CharaSerifMonth.Summer && season == TimeFormatter.Season.Summer) {
				return true;
			}

			if (month == (int)CharaSerifMonth.Autumn && season == TimeFormatter.Season.Autumn) {
				return true;
			}

			if (month == (int)CharaSerifMonth.Winter && season == TimeFormatter.Season.Winter) {
				return true;
			}

			return false;
		}

		private bool CheckBirthday(string birthday) {

			// Expects "month/day", for example "3/10"; a string without "/" or with non-numeric
			// parts makes the indexing or Int32.Parse throw.
			string[] dates = birthday.Split('/');

			int month = Int32.Parse(dates[0]);
			int date = Int32.Parse(dates[1]);

			// Checks the next 1 to 14 days but not today: on March 1, "3/10" matches and "3/1"
			// does not.
			for (int i = 1; i <= 14; i++) {

				DateTimeOffset _dt = TimeUtil.GetNowDateTime ().AddDays(i);

				if (_dt.Month == month && _dt.Day == date) {
					return true;
				}
			}
			return false;
		}
			
		/**
		 * @brief 再生開放済みか確認
		 * */
		private bool CheckVoiceOpen(int serifId) {

			bool isOpen = GlobalData.Instance.VoiceList.IsReleaseVoice (serifId);

			return isOpen;
		}
	}
}
