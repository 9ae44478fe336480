/*
 * Holds the global menu badge counts parsed from the login JSON and turns them into badge text.
 * The constructor stamps the time of the last daily check. UpdateDailyChallenge compares against
 * that stamp to raise the NEW flag for challenges once a daily boundary has passed.
 * GetChallengeNumText shows a count first and falls back to that flag only when the count is zero
 * or less.
 */
using System;
using UnityEngine;

using Amazing;

namespace Allavo.Domain.Core {
    // グローバルメニューのバッジ情報（ログイン時の globalMenuResponse、JSON）
    public class GlobalMenu {

        public GlobalMenu(string response) {
            // A null or empty response yields a Data with every field at its default, so post and
            // challenge counts start at zero and their badges are empty.
            _data = string.IsNullOrEmpty(response) ? new Data() : JsonUtility.FromJson<Data>(response);
            // This is the starting point for the daily-boundary check in UpdateDailyChallenge.
            _dailyCheckedAt = TimeUtil.GetNowUnixTime();
        }

        // 今日のデイリーガチャがまだ引ける
        public bool IsDailyGacha {
            get { return !TimeUtil.IsSameDaily(_data.dailyGachaUpdatedAt, TimeUtil.GetNowUnixTime()); }
        }

        // 受け取っていないプレゼントの数（なければ空）
        public string GetPostNumText() {
            return _data.postNum > 0 ? _data.postNum.ToString() : string.Empty;
        }

        // 受け取れるチャレンジの数、デイリー更新後なら NEW（なければ空）
        public string GetChallengeNumText() {
            if (_data.challengeNum > 0) {
                return _data.challengeNum.ToString();
            }
            return _isUpdateChallenge ? "NEW" : string.Empty;
        }

        // isSet が false なら num を加算する
        public void UpdateChallengeNum(int num, bool isSet = true) {
            // The result is clamped at zero: with isSet false, a count of 2 plus -5 gives 0, not
            // -3.
            _data.challengeNum = Math.Max(0, isSet ? num : _data.challengeNum + num);
        }

        public void SetUpdateChallengeFlg(bool isUpdate) {
            _isUpdateChallenge = isUpdate;
        }

        // デイリーの切り替えを跨いだらチャレンジが更新されている
        public void UpdateDailyChallenge() {
            long now = TimeUtil.GetNowUnixTime();
            if (!TimeUtil.IsSameDaily(_dailyCheckedAt, now)) {
                _isUpdateChallenge = true;
            }
            // The stamp moves forward on every call, so one boundary crossing raises the flag only
            // once. The flag stays set until SetUpdateChallengeFlg clears it.
            _dailyCheckedAt = now;
        }

        public void UpdateDailyGachaTime(long dailyUpdatedAt) {
            _data.dailyGachaUpdatedAt = dailyUpdatedAt;
        }

        [Serializable]
        private class Data {
            public int postNum;
            public int challengeNum;
            public long dailyGachaUpdatedAt;
        }

        private Data _data;
        private long _dailyCheckedAt;
        private bool _isUpdateChallenge;
    }
}
