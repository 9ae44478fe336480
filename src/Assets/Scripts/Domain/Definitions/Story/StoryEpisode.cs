/*
 * Pairs a story master row (costs, MP, team, scenario IDs, time window) with an episode master row
 * (IDs, title, character), plus two per-user flags fixed at construction: cleared and currently
 * open. Properties read straight through to the two records, except ConsumeCp, which depends on
 * the clear flag. The parameterless constructor builds a closed, uncleared placeholder from fixed
 * field values, and chapter lookups that miss return it.
 */
using Allavo.Data.Master;

namespace Allavo.Domain.Story
{
    /// <summary>エピソード</summary>
    public class StoryEpisode
    {
        /* ========== //
        //  参照型  //
        // ========== */
        private MasterStoryEpisodeRecord _episode;      // エピソードのマスターデータ
        /// <summary>
        /// Supplies StoryId and the cost, reward, team, scenario and time fields; the episode
        /// record supplies IDs, title and character.
        /// </summary>
        private MasterStoryRecord _story;               // ストーリーのマスターデータ

        /* ========== //
        //  値型    //
        // ========== */
        private bool _isClear;      // エピソードをクリアしているか
        /// <summary>
        /// StoryChapter.SetIsNowOpen reads this through IsNowOpen, but only for the chapter's first
        /// episode.
        /// </summary>
        private bool _isNowOpen;    // 現在出現中のエピソードか

        /// <summary>コンストラクタ</summary>
        /// <param name="story">ストーリーのマスターデータ</param>
        /// <param name="episode">エピソードのマスターデータ</param>
        /// <param name="isNowOpen">現在出現中のエピソードかどうか</param>
        /// <param name="isClear">エピソードをクリアしているか</param>
        public StoryEpisode(MasterStoryRecord story, MasterStoryEpisodeRecord episode, bool isNowOpen = false, bool isClear = false)
        {
            // Both flags are set once here. Later changes to clear or time state do not show until
            // the tree is rebuilt.
            _story = story;
            _episode = episode;

            _isClear = isClear;
            _isNowOpen = isNowOpen;
        }

        /// <summary>コンストラクタ</summary>
        public StoryEpisode()
        {
            // Fixed field values for the placeholder's story record. The placeholder's episode
            // record gets its own values on the next line.
            string[] storyRecord = new string[]{"-1", "-1", "-1", "-1", "0", "0", "0", "-1", "-1", "-1", "-1", "-1", "-1", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty};
            string[] episodeRecord = new string[]{"-1", "-1", "-1", string.Empty, "0"};

            MasterStoryRecord story = new MasterStoryRecord(storyRecord);
            MasterStoryEpisodeRecord episode = new MasterStoryEpisodeRecord(episodeRecord);

            _story = story;
            _episode = episode;

            _isClear = false;
            _isNowOpen = false;
        }

        /// <summary>ストーリーID</summary>
        public int StoryId { get { return _story.StoryId; } }

        /// <summary>パートID</summary>
        public int PartId { get { return _episode.PartId; } }

        /// <summary>チャプターID</summary>
        public int ChapterId { get { return _episode.ChapterId; } }

        /// <summary>エピソードID</summary>
        public int EpisodeId { get { return _episode.EpisodeId; } }

        /// <summary>タイトル</summary>
        public string Title { get { return _episode.Title; } }

        /// <summary>シンボルキャラクターのID</summary>
        public int SymbolCharacterId { get { return _episode.SymbolCharacterId; } }

        /// <summary>消費CP</summary>
        public int ConsumeCp
        {
            // A cleared episode costs AfterConsumeCp, any other costs ConsumeCp. With ConsumeCp 10
            // and AfterConsumeCp 5, a cleared episode reports 5. The flag is fixed at
            // construction, so the cost only changes when the episode is rebuilt.
            get
            {
                // クリア後ならクリア後に消費するCPを、どちらでもないなら最初に消費するCPを取得する
                int consumeCp = _isClear ? _story.AfterConsumeCp : _story.ConsumeCp;
                return consumeCp;
            }
        }

        /// <summary>獲得MP</summary>
        public int GetMP { get { return _story.GetMP; } }

        /// <summary>ターゲットとなるチームのID</summary>
        public int TargetTeamId { get { return _story.TargetTeamId; } }

        /// <summary>開始シナリオのID</summary>
        public int StartScenarioId { get { return _story.StartScenarioId; } }

        /// <summary>終了後シナリオのID</summary>
        public int EndScenarioId { get { return _story.EndScenarioId; } }

        /// <summary>出現時間：始まり</summary>
        public string StartTime { get { return _story.StartTime; } }

        /// <summary>出現時間：終わり</summary>
        public string EndTime { get { return _story.EndTime; } }

        /// <summary>現在出現中のエピソードか</summary>
        public bool IsNowOpen { get { return _isNowOpen; } }
    }
}
