/*
 * Keeps the player's story progress records and the transient story-screen state: the current
 * story, reward and display flags, selected team, result id and return scene name. Records are
 * found by a linear search on storyId, and a story's flags are read from its record. The
 * GetNowStory methods read master data for NowStoryId, choosing the event-story table when the id
 * is at or above Define.EVENT_STORY_ID and the regular table otherwise. A debug override for the
 * manga response is armed by SetDebugManga, applied at most once by DebugManga, and cleared by
 * InitDebugManga.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using Amazing;
using Allavo.Domain.Core;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Infrastructure.WebAPI.Story;
using Allavo.Infrastructure.WebAPI.Soccer;

namespace Allavo.Domain.Story
{
	/// <summary>
	/// ストーリー情報ドメイン
	/// </summary>
	public class StoryUser
	{
		#region Private Menber
		/// <summary>
		/// Holds the list reference passed in, not a copy, so the caller's list and this one are
		/// the same object and changes show in both.
		/// </summary>
		private List<StoryResponse> _storyList;		// myList

		/// <summary>
		/// Debug override state, filled by SetDebugManga and reset by InitDebugManga; the text
		/// values are int flags where 1 means on.
		/// </summary>
		private bool _isDebug = false;
		private SoccerMangaResponse _debugMangaData = null;
		private int _mainCommentId = 0;
		private int _otherCommentId = 0;
		private int _isCommonText = 0;
		private int _isResetText = 0;
		private int _isUnlockText = 0;
		#endregion

		#region Public Method

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public StoryUser(List<StoryResponse> storys)
		{
			// AddRewardItemName is not assigned here, so it stays null until SetAddRewardItemName
			// is called.
			_storyList = storys;
			NewStoryFlag = false;
			GetRewardFlag = false;
			AddCharacterName = string.Empty;
			AddCharacterId = -1;
			DisplayStoryId = -1;
			ResetReturnSceneName();

			// With an empty list NowStoryId keeps the int default of 0; otherwise it starts at the
			// first record's storyId, whatever the list's order.
			if (storys.Count > 0)
			{
				UpdateNowStoryId(storys[0].storyId);
			}

			// 初期値は１
			SelectTeamId = 1;
		}

		/// <summary>
		/// 進行中のステージID
		/// </summary>
		public int NowStoryId { get; private set; }

		/// <summary>
		/// ステージ更新ステータス更新
		/// </summary>
		public bool NewStoryFlag { get; private set; }

		/// <summary>
		/// ステージ更新した報酬取得フラグ更新
		/// </summary>
		public bool GetRewardFlag { get; private set; }

		/// <summary>
		/// ステージ更新した報酬アイテム名
		/// </summary>
		public string AddRewardItemName { get; private set; }

		/// <summary>
		/// ステージ更新した報酬キャラクター名
		/// </summary>
		public string AddCharacterName { get; private set; }

		/// <summary>
		/// ステージ更新した報酬キャラクターId
		/// </summary>
		public int AddCharacterId { get; private set; }

		/// <summary>
		/// 最後に表示したストーリーID
		/// </summary>
		public int DisplayStoryId { get; private set; }

		/// <summary>
		/// 選択したチーム内のID
		/// </summary>
		public int SelectTeamId { get; private set; }

		/// <summary>
		/// 次回の問題化を回避する為、クラブハウス以外を参照した際に、クラブハウスに戻らずにスカウトホーム画面に戻ったかの判定を行う。
		/// </summary>
		public string ReturnSceneName { get; private set; }

		/// <summary>
		/// リザルトID
		/// </summary>
		public int NowSoccerResultId { get; private set; }

		/// <summary>
		/// 外伝のフェードアウト演出を一部変更するための判定
		/// </summary>
		public bool IsResetText
		{
			// Only the exact value 1 counts as true, so 2 or -1 read as false here even though
			// DebugManga treats any value of 1 or more as set.
			get { return _isResetText == 1; }
		}

		/// <summary>
		/// 勇退のフェードアウト演出を一部変更するための判定
		/// </summary>
		public bool IsUnlockText
		{
			get{ return _isUnlockText == 1; }
		}

		/// <summary>
		/// ストーリー１件更新
		/// </summary>
		public void UpdateStoryUser(StoryResponse story)
		{
			// Replaces the record with the same storyId in place, keeping its position, or appends
			// the record when none matches.
			StoryResponse response = GetStoryResponse(story.storyId);
			if (response == null)
			{
				_storyList.Add(story);
				return;
			}
			else
			{
				int index = _storyList.IndexOf(response);
				_storyList[index] = story;
			}

		}

		/// <summary>
		/// ストーリー全件更新
		/// </summary>
		public void UpdateStoryUserAll(List<StoryResponse> stories)
		{
			// Swaps in the given list reference wholesale; nothing from the previous list is
			// merged or kept.
			_storyList = stories;
		}

		/// <summary>
		/// ストーリーの解放有無
		/// </summary>
		public bool IsUnLockStory(int storyId)
		{
			StoryResponse response = GetStoryResponse(storyId);
			if (response == null)
			{
				return false;
			}
			// An unlockFlag of 0 is what this method reports as true; a missing record or any
			// other flag value gives false.
			if (response.unlockFlag == 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// 外伝、再会ストーリー登場条件実行するか
		/// </summary>
		public bool IsAppearStory(int storyId)
		{
			// Only checks whether a record exists for storyId: a record, whatever its flags, gives
			// true, and no record gives false.
			StoryResponse response = GetStoryResponse(storyId);
			if( response == null )
			{
				// レスポンスがない = 実行履歴がないので実行
				return false;
			}

			// 実行履歴が存在する場合は実行しない
			return true;
		}

		/// <summary>
		/// ストーリーのクリア有無
		/// </summary>
		public bool IsClearStory(int storyId)
		{
			StoryResponse response = GetStoryResponse(storyId);

			// A missing record counts as not cleared; only clearFlag equal to 1 gives true.
			if(response != null && response.clearFlag == 1){
				return true;
			}

			return false;
		}

		/// <summary>
		/// 現在開催しているstoryIdを更新する
		/// </summary>
		public void UpdateNowStoryId(int storyId)
		{
			NowStoryId = storyId;
		}

		/// <summary>
		/// 現在進行中のリザルトIDを更新する
		/// </summary>
		public void UpdateNowSoccerResultId(int resultId)
		{
			NowSoccerResultId = resultId;
		}

		/// <summary>
		/// ステージ更新した表示フラグ更新
		/// </summary>
		public void SetNewStoryFlag(bool setFlag)
		{
			NewStoryFlag = setFlag;
		}
		/// <summary>
		/// リザルトに表示する報酬を保持する
		/// </summary>
		public void SetGetRewardFlag(bool setFlag)
		{
			GetRewardFlag = setFlag;
		}
		/// <summary>
		/// ステージ更新した報酬アイテム名更新
		/// </summary>
		public void SetAddRewardItemName(string itemName)
		{
			AddRewardItemName = itemName;
		}
		/// <summary>
		/// ステージ更新した報酬キャラクター名更新
		/// </summary>
		public void SetAddCharacterName(string characterName)
		{
			AddCharacterName = characterName;
		}
		/// <summary>
		/// ステージ更新した報酬キャラクターId更新
		/// </summary>
		public void SetAddCharacterId(int charaId)
		{
			AddCharacterId = charaId;
		}
		/// <summary>
		/// 最後に表示したストーリーIDの更新
		/// </summary>
		public void SetDisplayStoryId(int storyId)
		{
			DisplayStoryId = storyId;
		}
		/// <summary>
		/// 選択したチーム内のIDの更新
		/// </summary>
		public void UpdateSelectTeamId(int teamId)
		{
			SelectTeamId = teamId;
		}

		/// <summary>
		/// 解放可能なストーリー内のID
		/// </summary>
		public List<int> GetUnLockStoryIdList()
		{
			List<int> list = new List<int>();
			// Keeps list order and includes event stories as well as regular ones.
			for (int i = 0; i < _storyList.Count; ++i) {
				if(_storyList[i].unlockFlag == 0){
					list.Add(_storyList[i].storyId);
				}
			}

			return list;
		}

		/// <summary>
		/// 解放可能な外伝ストーリー内のID
		/// </summary>
		public int GetUnLockEventStoryId()
		{
			int storyId = -1;
			for (int i = 0; i < _storyList.Count; ++i) {
				// The last matching record in list order wins, so with two unlocked event stories
				// the later one is returned; -1 means none was found.
				if(_storyList[i].unlockFlag == 0 && _storyList[i].storyId >= Define.EVENT_STORY_ID){
					// 現在は１つのイベントだけだが、表記の都合上上書きしておく
					storyId = _storyList[i].storyId;
				}
			}

			return storyId;
		}

		/// <summary>
		/// The master record is used without a null check, so NowStoryId has to be present in the
		/// master table chosen by the EVENT_STORY_ID threshold; the five GetNowStory methods below
		/// follow the same pattern.
		/// </summary>
		public int GetNowStoryConsumeCP()
		{
			int cp = 0;
			if (NowStoryId >= Define.EVENT_STORY_ID)
			{
				MasterEventStoryRecord record = MasterDataManager.Instance.MasterEventStory.Find(NowStoryId);
				cp = record.ConsumeCp;
			}
			else
			{
				MasterStoryRecord record = MasterDataManager.Instance.MasterStory.Find(NowStoryId);
				cp = record.ConsumeCp;
			}
			return cp;
		}

		public int GetNowStoryTargetTeamId()
		{
			int teamId = 0;
			if (NowStoryId >= Define.EVENT_STORY_ID)
			{
				MasterEventStoryRecord record = MasterDataManager.Instance.MasterEventStory.Find(NowStoryId);
				teamId = record.TargetTeamId;
			}
			else
			{
				MasterStoryRecord record = MasterDataManager.Instance.MasterStory.Find(NowStoryId);
				teamId = record.TargetTeamId;
			}
			return teamId;
		}

		public int GetNowStoryTargetTeamType()
		{
			int teamType = 0;
			if(NowStoryId >= Define.EVENT_STORY_ID){
				MasterEventStoryRecord record = MasterDataManager.Instance.MasterEventStory.Find(NowStoryId);
				teamType = record.TargetTeamType;
			}
			else{
				MasterStoryRecord record = MasterDataManager.Instance.MasterStory.Find(NowStoryId);
				teamType = record.TargetTeamType;
			}
			return teamType;
		}

		public int GetNowStoryEndScenarioId()
		{
			int scenarioId = 0;
			if(NowStoryId >= Define.EVENT_STORY_ID){
				MasterEventStoryRecord record = MasterDataManager.Instance.MasterEventStory.Find(NowStoryId);
				scenarioId = record.EndScenarioId;
			}
			else
			{
				MasterStoryRecord record = MasterDataManager.Instance.MasterStory.Find(NowStoryId);
				scenarioId = record.EndScenarioId;
			}
			return scenarioId;
		}

		public string GetNowStoryFirstReward()
		{
			string firstReward = string.Empty;
			if(NowStoryId >= Define.EVENT_STORY_ID){
				MasterEventStoryRecord record = MasterDataManager.Instance.MasterEventStory.Find(NowStoryId);
				firstReward = record.FirstReward;
			}
			else{
				MasterStoryRecord record = MasterDataManager.Instance.MasterStory.Find(NowStoryId);
				firstReward = record.FirstReward;
			}
			return firstReward;
		}

		public string GetNowStoryAfterReward()
		{
			string afterReward = string.Empty;
			if(NowStoryId >= Define.EVENT_STORY_ID){
				MasterEventStoryRecord record = MasterDataManager.Instance.MasterEventStory.Find(NowStoryId);
				afterReward = record.AfterReward;
			}
			else{
				MasterStoryRecord record = MasterDataManager.Instance.MasterStory.Find(NowStoryId);
				afterReward = record.AfterReward;
			}
			return afterReward;
		}

		/// <summary>
		/// 次回の問題化を回避する為、クラブハウス以外を参照した際に、クラブハウスに戻らずにスカウトホーム画面に戻ったかの判定を行う。
		/// </summary>
		public void SetReturnSceneName(string sceneName)
		{
			ReturnSceneName = sceneName;
		}

		/// <summary>
		/// 戻ってくるシーン名のリセット用関数
		/// </summary>
		public void ResetReturnSceneName()
		{
			// The constructor also calls this, so a new instance starts with "Clubroom" as its
			// return scene.
			ReturnSceneName = "Clubroom";
		}

		#endregion

		#region Private Method

		/// <summary>
		/// ストーリーIDに一致するStoryResponseを返す
		/// </summary>
		private StoryResponse GetStoryResponse(int storyId)
		{
			// Returns the first record with a matching storyId, or null.
			for (int i = 0; i < _storyList.Count; ++i)
			{
				if (_storyList[i].storyId == storyId)
				{
					return _storyList[i];
				}
			}

			return null;
		}

		#endregion

		/// <summary>
		/// Skips event stories and uncleared stories and keeps the largest remaining storyId; for
		/// cleared ids 3, 7 and 5 the result is 7, and with none cleared it is 0.
		/// </summary>
		public int GetNewestStoryId()
		{
			int lastId = 0;
			for (int i = 0; i < _storyList.Count; ++i) {
				StoryResponse response = _storyList [i];
				if (response.storyId >= Define.EVENT_STORY_ID) {
					continue;
				}
				if (response.clearFlag == 0) {
					continue;
				}
				if (_storyList [i].storyId > lastId)
					lastId = _storyList [i].storyId;
			}
			return lastId;
		}

		

		/// <summary>
		/// Arms the override; nothing changes until DebugManga is called.
		/// </summary>
		public void SetDebugManga(SoccerMangaResponse _manga,int mainCommentId,int otherCommentId,int isCommonText,int isResetText,int isUnlockText)
		{
			_isDebug = true;
			_debugMangaData = _manga;
			_mainCommentId = mainCommentId;
			_otherCommentId = otherCommentId;
			_isCommonText = isCommonText;
			_isResetText = isResetText;
			_isUnlockText = isUnlockText;
		}

		public void InitDebugManga()
		{
			_isDebug = false;
			_debugMangaData = null;
			_mainCommentId = 0;
			_otherCommentId = 0;
			_isCommonText = 0;
			_isResetText = 0;
			_isUnlockText = 0;
		}

		/// <summary>
		/// Replaces the caller's response through ref only while armed, then disarms, so the
		/// override is applied once per SetDebugManga. Values below 1 leave the stored PlayerPrefs
		/// keys untouched. Because only _isDebug is reset, IsResetText and IsUnlockText keep
		/// returning the debug values until InitDebugManga.
		/// </summary>
		public void DebugManga(ref SoccerMangaResponse soccerManga)
		{
			if (_isDebug == false)
				return;
			soccerManga = _debugMangaData;

			if (_mainCommentId >= 1)
				PlayerPrefs.SetInt("SoccerMangaTextVariationMain", _mainCommentId);
			if (_otherCommentId >= 1)
				PlayerPrefs.SetInt("SoccerMangaTextVariationOther", _otherCommentId);
			if (_isCommonText >= 1)
				PlayerPrefs.SetInt("SoccerMangaTextTargetCommon", _isCommonText);
			if (_isResetText >= 1)
				PlayerPrefs.SetInt("SoccerMangaTextTargetCommon", _isCommonText);
			if (_isUnlockText >= 1)
				PlayerPrefs.SetInt("SoccerMangaTextTargetCommon", _isCommonText);
			_isDebug = false;
		}


	}
}
