/*
 * Combines an event story record and an episode record into one episode view, plus open and clear
 * flags fixed at construction. Event, chapter, episode ids, title and symbol character come from
 * the episode record. Costs, rewards, opponent, scenarios, time window and rank limit come from
 * the story record. The parameterless constructor builds a closed, uncleared placeholder.
 */
using Allavo.Data.Master;

namespace Allavo.Domain.Event
{
	public class EventStoryEpisode
	{
		private bool _isClear;
		private bool _isNowOpen;

		private MasterEventStoryEpisodeRecord _episode;
		private MasterEventStoryRecord _story;

		public EventStoryEpisode(MasterEventStoryRecord story,
								 MasterEventStoryEpisodeRecord episode,
								 bool isNowOpen = false,
								 bool isClear = false)
		{
			_story = story;
			_episode = episode;
			_isClear = isClear;
			// Both flags are fixed here; no member changes them later.
			_isNowOpen = isNowOpen;
		}

		/// <summary>
		/// Placeholder built from fixed CSV fields, so lookups that miss can return an object whose
		/// getters work without null checks.
		/// </summary>
		public EventStoryEpisode()
		{
			string[] null_csv = {	"-1", "-1", "-1", "-1", "0", "0", "0", "0", 
									"-1", "-1", "-1", "-1", "-1", "-1", 
									string.Empty, string.Empty, string.Empty, string.Empty, string.Empty
								};
			string[] null_sopar_csv ={"-1", "-1", "-1", string.Empty, "0"};
			MasterEventStoryRecord story = new MasterEventStoryRecord(null_csv);
			MasterEventStoryEpisodeRecord episode = new MasterEventStoryEpisodeRecord(null_sopar_csv);

			_story = story;
			_episode = episode;
			_isClear = false;
			_isNowOpen = false;
		}

		/// <summary>
		/// イベントストーリーマスターデータ
		/// </summary>
		public int EventStoryId { get { return _story.EventStoryId; } }

		/// <summary>
		/// イベントマスターデータ
		/// </summary>
		public int EventId { get { return _episode.EventId; } }

		/// <summary>
		/// チャプターマスターデータ
		/// </summary>
		public int ChapterId { get { return _episode.ChapterId; } }

		/// <summary>
		/// エピソードマスターデータ
		/// </summary>
		public int EpisodeId { get { return _episode.EpisodeId; } }

		/// <summary>
		/// エピソードタイトル
		/// </summary>
		public string Title { get { return _episode.Title; } }

		/// <summary>
		/// Read from the episode record, not the story record.
		/// </summary>
		public int SymbolCharacterId { get { return _episode.SymbolCharacterId; } }

		/// <summary>
		/// CP
		/// </summary>
		public int ConsumeCp
		{
			// クリア後と後のCP判定
			get
			{
				// Example: ConsumeCp 10 and AfterConsumeCp 5 give 5 once the episode is cleared
				// and 10 before.
				int useCp = (_isClear) ? _story.AfterConsumeCp : _story.ConsumeCp;
				return useCp;
			}
		}

		/// <summary>
		/// 獲得MP
		/// </summary>
		public int GetMP { get { return _story.GetMP; } }

		/// <summary>
		/// 獲得EMP
		/// </summary>
		public int GetEMP { get { return _story.GetEMP; } }

		/// <summary>
		/// 対戦相手ID
		/// </summary>
		public int TargetTeamId { get { return _story.TargetTeamId; } }

		/// <summary>
		/// シナリオID 開始時
		/// </summary>
		public int StartScenarioId { get { return _story.StartScenarioId; } }

		/// <summary>
		/// シナリオID 終了時
		/// </summary>
		public int EndScenarioId { get { return _story.EndScenarioId; } }

		/// <summary>
		/// 開始時刻
		/// </summary>
		public string StartTime { get { return _story.StartTime; } }

		/// <summary>
		/// 終了時刻
		/// </summary>
		public string EndTime { get { return _story.EndTime; } }

		/// <summary>
		/// プレイ可能ユーザーレベル
		/// </summary>
		public int LimitUserRank { get { return _story.UserRankLimit; } }

		/// <summary>
		/// 解放判定
		/// </summary>
		public bool IsNowOpen { get { return _isNowOpen; } }
    }
}
