/*
 * Fills the clubroom story panel with the story the user should see and starts that story on tap.
 * Initialize resolves the story ID against either the main story master or the event story master.
 * It caches the chapter, team, start scenario and symbol chara for later use, and it consumes the
 * one-shot new-story and reward flags in StoryUser. LoadAsset fetches the symbol chara icon
 * afterwards. The button handler uses the cached fields to choose between a scenario-only start,
 * an event match and a main match. The key button opens the chapter and then reruns Initialize.
 */
using System.Collections;
using Amazing;
using Amazing.Audio;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Event;
using Allavo.Domain.Soccer;
using Allavo.Domain.Story;
using Allavo.Scene;
using Allavo.View.Common;
using UnityEngine;

namespace Allavo.View.Clubroom
{
	/// <summary>
	/// クラブルーム上左端・ストーリーのView (表示するストーリーと、報酬獲得の情報バー)
	/// </summary>
	public class StoryView : MonoBehaviour
	{
		[SerializeField]
		private Transform _globalMenuParent;

		[SerializeField]
		private StorySelectView _storySelectView;

		[SerializeField]
		private BandInfoBar _bandInfoBar;

		private ClubroomScene _scene;

		// 表示しているストーリー (イベントストーリーにパートはない)
		private int _storyId;

		private int _partId;

		private int _chapterId;

		private int _targetTeamId;

		private int _startScenarioId;

		private int _symbolCharacterId;

		public Transform GlobalMenuParent { get { return _globalMenuParent; } }

		public bool IsBandInfoBar { get { return _bandInfoBar.IsShowBand(); } }

		public void Initialize(ClubroomScene scene)
		{
			_scene = scene;
			StoryUser storyUser = GlobalData.Instance.StoryUser;
			MasterDataManager master = Singleton<MasterDataManager>.Instance;

			// バナーや試合の結果で表示するストーリーが決まっていればそれを、なければ進行中のストーリーを表示する
			_storyId = storyUser.DisplayStoryId > 0 ? storyUser.DisplayStoryId : storyUser.NowStoryId;
			string title = null, startTime = null, endTime = null;
			int episodeId = 0, consumeCp = 0;
			// IDs below EVENT_STORY_ID are looked up in the main story master, and all other IDs
			// in the event story master.
			if (_storyId < Define.EVENT_STORY_ID)
			{
				MasterStoryRecord story = master.MasterStory.GetRecordList().Find(r => r.StoryId == _storyId);
				if (story != null)
				{
					MasterStoryEpisodeRecord episode = master.MasterStoryEpisode.Find(story.PartId, story.ChapterId, story.EpisodeId);
					_partId = story.PartId;
					_chapterId = story.ChapterId;
					episodeId = story.EpisodeId;
					title = episode.Title;
					// A story that has already been cleared costs AfterConsumeCp instead of
					// ConsumeCp.
					consumeCp = storyUser.IsClearStory(_storyId) ? story.AfterConsumeCp : story.ConsumeCp;
					_targetTeamId = story.TargetTeamId;
					_startScenarioId = story.StartScenarioId;
					_symbolCharacterId = episode.SymbolCharacterId;
					startTime = story.StartTime;
					endTime = story.EndTime;
				}
			}
			else
			{
				MasterEventStoryRecord story = master.MasterEventStory.GetRecordList().Find(r => r.EventStoryId == _storyId);
				if (story != null)
				{
					MasterEventStoryEpisodeRecord episode = master.MasterEventStoryEpisode.Find(story.EventId, story.ChapterId, story.EpisodeId);
					// This branch never assigns _partId, and the chapter key lock below applies
					// only when _partId is above 0.
					_chapterId = story.ChapterId;
					episodeId = story.EpisodeId;
					title = episode.Title;
					consumeCp = storyUser.IsClearStory(_storyId) ? story.AfterConsumeCp : story.ConsumeCp;
					_targetTeamId = story.TargetTeamId;
					_startScenarioId = story.StartScenarioId;
					_symbolCharacterId = episode.SymbolCharacterId;
					startTime = story.StartTime;
					endTime = story.EndTime;
				}
			}
			// title stays null when no record matches. That hides the selector and skips every
			// step that needs the record.
			_storySelectView.SetActive(title != null);
			if (title != null)
			{
				_storySelectView.SetText(string.Format("第{0}章 第{1}話", _chapterId, episodeId), title, consumeCp.ToString());
				_storySelectView.SetActiveNew(storyUser.NewStoryFlag);
				_storySelectView.SetSoccerIconActive(_targetTeamId > 0);
				_storySelectView.SetSymbolCharaActive(_symbolCharacterId > 0);
				_storySelectView.SetButtonCallBack(OnClickStoryButton);
				// 章キーで開けていない章は鍵ボタンで開けるまで、公開期間外のストーリーは公開まで始められない
				bool isLock = _partId > 0 && GlobalData.Instance.StoryChapterKey.IsLockStory(_partId, _chapterId);
				_storySelectView.SetKeyButtonCallBack(OnClickKeyButton);
				_storySelectView.SetKeyActive(isLock);
				// A locked chapter also shows Coming Soon. Otherwise Coming Soon follows whether
				// the current time lies between the story's start and end times.
				_storySelectView.SetComingSoonActive(isLock || !TimeUtil.IsTimeOfBetween(startTime, endTime, null));
				// NEW was set from the flag's current value just above, and clearing the flag here
				// means it shows only on the first Initialize after the flag was raised.
				storyUser.SetNewStoryFlag(false);
			}

			// ストーリーで報酬を獲得していたら情報バーで知らせる
			if (storyUser.GetRewardFlag)
			{
				// The reward notice is one-shot: the flag and the item name are reset right after
				// the bar is shown.
				_bandInfoBar.SetInfoText(storyUser.AddRewardItemName + " を入手しました");
				_bandInfoBar.ShowBandInfoBar();
				storyUser.SetGetRewardFlag(false);
				storyUser.SetAddRewardItemName(string.Empty);
			}
		}

		/// <summary>
		/// エピソードのシンボルキャラ
		/// </summary>
		public IEnumerator LoadAsset()
		{
			// Without a symbol chara there is nothing to load, so the coroutine ends at once.
			if (_symbolCharacterId <= 0)
			{
				yield break;
			}
			Sprite sprite = null;
			GameAssetManager.Instance.LoadCharaIconImage(_symbolCharacterId, asset => sprite = asset);
			// Waits one frame at a time until the load callback assigns the sprite.
			while (sprite == null)
			{
				yield return null;
			}
			_storySelectView.SetSymbolCharaSprite(sprite);
		}

		private void OnClickStoryButton()
		{
			AudioManager.Instance.PlaySE(DefineSE.CONFIRM);
			Loading.Instance.Show(0.0f);
			// The chosen story is recorded as the current story before any start request goes out.
			GlobalData.Instance.StoryUser.UpdateNowStoryId(_storyId);

			// 対戦相手のいないストーリーはシナリオだけを読む
			if (_targetTeamId <= 0)
			{
				StoryScenario storyScenario = new StoryScenario();
				storyScenario.SetCPRecoveryCallback(ShowCPRecovery);
				storyScenario.RequestStoryScenarioAPI();
				return;
			}

			// 始めのシナリオを読むなら、勝った後のストーリー終了シナリオも読む
			bool isReadScenario = !GlobalData.Instance.ScenarioList.IsRead(_startScenarioId);
			// Event story IDs use the event match start and all others use the main match start.
			// Both receive ShowCPRecovery as their CP recovery callback.
			if (_storyId >= Define.EVENT_STORY_ID)
			{
				EventSoccerStart eventSoccerStart = new EventSoccerStart();
				eventSoccerStart.SetCPRecoveryCallback(ShowCPRecovery);
				if (isReadScenario)
				{
					eventSoccerStart.ReadScenario();
				}
				eventSoccerStart.RequestSoccerStartAPI();
				return;
			}
			SoccerStart soccerStart = new SoccerStart();
			soccerStart.SetCPRecoveryCallback(ShowCPRecovery);
			if (isReadScenario)
			{
				soccerStart.ReadScenario();
			}
			soccerStart.RequestSoccerStartAPI();
		}

		/// <summary>
		/// 章キーで章を開ける
		/// </summary>
		private void OnClickKeyButton()
		{
			AudioManager.Instance.PlaySE(DefineSE.CONFIRM);
			StoryChapterKeyOpen storyChapterKeyOpen = new StoryChapterKeyOpen();
			// When the open callback runs, Initialize rebuilds the panel so that the lock and
			// Coming Soon states are refreshed.
			storyChapterKeyOpen.SetCallback(() => Initialize(_scene));
			storyChapterKeyOpen.RequestStoryChapterKeyOpenAPI(_partId, _chapterId);
		}

		private void ShowCPRecovery()
		{
			var cpRecovery = new CPRecoveryPopupWindowView(_scene);
			cpRecovery.SetParent(_scene.Canvas.transform);
			cpRecovery.Show(true);
		}
	}
}
