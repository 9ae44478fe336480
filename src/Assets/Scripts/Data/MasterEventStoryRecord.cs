/*
 * Holds one event story row, parsed from tab-split tokens into cost, reward, scenario, schedule
 * and rank-limit properties.
 */
namespace Allavo.Data.Master
{
    public class MasterEventStoryRecord
    {
        /// <summary>
        /// Columns 0 to 18 are required. The two rewards, the reward rate and the start and end
        /// times are kept as raw strings; every other column goes through int.Parse and throws
        /// FormatException if not numeric.
        /// </summary>
        public MasterEventStoryRecord(string[] data)
        {
			EventStoryId = int.Parse(data[0]);
            EventId = int.Parse(data[1]);
            ChapterId = int.Parse(data[2]);
            EpisodeId = int.Parse(data[3]);
            ConsumeCp = int.Parse(data[4]);
            AfterConsumeCp = int.Parse(data[5]);
            GetMP = int.Parse(data[6]);
            GetEMP = int.Parse(data[7]);
			GetEXP = int.Parse(data[8]);
            TargetTeamId = int.Parse(data[9]);
            TargetTeamType = int.Parse(data[10]);
            MangaFieldId = int.Parse(data[11]);
            StartScenarioId = int.Parse(data[12]);
            EndScenarioId = int.Parse(data[13]);
            // Reward cells are stored exactly as read, with no splitting or parsing here.
            FirstReward = data[14];
			AfterReward = data[15];
			AfterRewardRate = data[16];
			StartTime = data[17];
			EndTime = data[18];
			// Column 19 is optional: a row of exactly 19 tokens gets UserRankLimit 0, and a row of
			// 20 or more parses token 19.
			if (data.Length >= 20) {
				UserRankLimit = int.Parse(data[19]);
			}
			else {
				UserRankLimit = 0;
			}
        }

		public int EventStoryId { get; private set; }		// EventStoryID = EventID(2桁) + EventID(2桁) + ID(2桁)
		public int EventId { get; private set; }			// イベントID
		public int ChapterId { get; private set; }			// チャプターID
		public int EpisodeId { get; private set; }			// エピソードID
		public int ConsumeCp { get; private set; }			// 消費CP
		public int AfterConsumeCp { get; private set; }		// 2回目以降の消費CP
		public int GetMP { get; private set; }				// 獲得MP
		public int GetEMP { get; private set; }				// 獲得EMP
		public int GetEXP { get; private set; }				// 獲得EXP
		public int TargetTeamId { get; private set; }		// 「敵チーム？ライバルチーム？設定」対象
		public int TargetTeamType { get; private set; }		// 対象の敵チームの１か２か（１→一人目、２→二人目）
		public int MangaFieldId {get; private set; }		// 漫画背景
		public int StartScenarioId { get; private set; }	// シナリオID（開始前）
		public int EndScenarioId { get; private set; }		// シナリオID（終了後）
		public string FirstReward { get; private set; }		// 初回報酬
		public string AfterReward { get; private set; }		// 初回以降報酬
		public string AfterRewardRate { get; private set;}	// 初回以降報酬抽選確率
		public string StartTime { get; private set; }		// 公開開始値
		public string EndTime { get; private set; }			// 公開終了値
		public int UserRankLimit { get; private set; }		// このクエストを挑戦できる最低ユーザーランク
    }
}
