/*
 * Fills up to three episode buttons for one chapter of an event story, then handles their clicks
 * by checking CP: enough CP starts the soccer request, too little opens the CP recovery popup.
 * Initialize must run first, because the click handler reads the story and start helper it
 * creates. After the buttons are set, a pending reward notice is shown on the band bar, and an
 * emblem notice follows once the bar is gone; both wait for boot and loading to finish.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Amazing.Audio;
using Amazing.Unity;
using AssetBundles;
using Allavo.View.Common;

using System;
using System.Collections;
using System.Collections.Generic;
using Allavo.Core;
using Allavo.Scene;
using Allavo.Domain.Core;
using Allavo.Domain.Event;

namespace Allavo.View.EventMap
{
	public class EventMapSoccerView : ViewMonoBehaviour 
	{
		[SerializeField]
		private BandInfoBar							_bandInfoBar;			// 通知バー

		[SerializeField]
		private EventMapSoccerButtonView[]			_eventButton = new EventMapSoccerButtonView[3];		// イベントビュー

		[SerializeField]
		private UserSStarView						_userSStarView;			// 称号

		private CPRecoveryPopupWindowView			_cpRecoveryPopupWindowView;

		private EventMapScene						_eventMapScene;
		private EventStory							_eventStory;
		private EventSoccerStart					_eventSoccerStart;

		public void Initialize(EventMapScene eventMapScene, int eventId, int chapterId, Action callback )
		{
			_eventMapScene = eventMapScene;

			// 開始処理
			_eventSoccerStart = new EventSoccerStart( false );
			_eventSoccerStart.SetCPRecoveryCallback( OpenRecoveryWindow );
			_eventSoccerStart.SetCallback( callback );

			_eventStory = new EventStory( EventStoryType.EventMap,  eventId, false );
			_eventStory.SetNowPart ( eventId );

			_eventStory.NowPart.SetNowChapter ( chapterId );

			// A -1 id means the part or chapter was not found; every button is hidden and the
			// reward, story flag and emblem steps below are skipped.
			if( _eventStory.NowPart.EventId == -1 || _eventStory.NowPart.NowChapter.EventId == -1 )
			{
				for( int idx = 0; idx < _eventButton.Length; ++idx )
				{
					_eventButton[idx].gameObject.SetActive( false );
				}
				return;
			}

			int userRank = GlobalData.Instance.User.Rank;

			List<EventStoryEpisode> eventStoryEpisodeList = _eventStory.NowPart.NowChapter.GetEpisodeList();

			for( int idx = 0; idx < eventStoryEpisodeList.Count; ++idx )
			{
				if( _eventButton.Length <= idx )
				{
					// 押すボタンの数以上ボタンオブジェクトへのアクセス
					break;
				}

				EventStoryEpisode storyEpisode = eventStoryEpisodeList[idx];
				EventMapSoccerButtonView eventButton = _eventButton[idx];

				// Episodes outside their start and end time get a hidden button but still use up
				// their slot, so the button index always equals the episode index.
				if( !Amazing.TimeUtil.IsTimeOfBetween( storyEpisode.StartTime, storyEpisode.EndTime ) )
				{
					eventButton.gameObject.SetActive( false );
					continue;	// 期間外なのでイベントボタンを表示しない
				}

				if( !eventButton.gameObject.activeSelf )
				{
					eventButton.gameObject.SetActive( true );
				}

				eventButton.SetEventTitle( _eventStory.NowPart.NowChapter.Title );
				eventButton.SetEventClassName( storyEpisode.Title );

				int episodeId = storyEpisode.EpisodeId;
				// The delegate captures episodeId, which is declared per iteration, so each button
				// reports its own episode.
				eventButton.SetButtonCallback( delegate()
					{
						OnEventButton( episodeId );
					} );

				eventButton.SetMP( storyEpisode.GetMP );

				int needCP = storyEpisode.ConsumeCp;
				eventButton.SetConsumeCP( needCP );

				eventButton.SetLmitUserRank( storyEpisode.LimitUserRank, userRank );

			}

			if(GlobalData.Instance.StoryUser.GetRewardFlag)
			{
				// The text is built before the flag and item name are cleared, so the notice shows
				// once and then the fields reset.
				string infoBarText = GlobalData.Instance.StoryUser.AddRewardItemName + " を入手しました";
				StartCoroutine( ShowWaiteBandInfoBar( infoBarText ) );
				GlobalData.Instance.StoryUser.SetGetRewardFlag( false ); //　獲得報酬フラグを降ろす
				GlobalData.Instance.StoryUser.SetAddRewardItemName( string.Empty ); // 加算された報酬名
			}

			if(GlobalData.Instance.StoryUser.NewStoryFlag)
			{
				GlobalData.Instance.StoryUser.SetNewStoryFlag( false ); // 新規ストーリーフラグを降ろす
			}

			StartCoroutine( ShowEmblmeNotice() );

			_userSStarView.Refresh();
		}


		private IEnumerator ShowWaiteBandInfoBar( string infobarText )
		{
			while( !BootLoader.Instance.IsReady() )
			{
				yield return null;
			}

			while( Loading.Instance.IsLoading )
			{
				yield return null;
			}

			_bandInfoBar.SetInfoText( infobarText );
			_bandInfoBar.ShowBandInfoBar();
		}

		private IEnumerator ShowEmblmeNotice()
		{
			//まだアセットバンドルの準備ができていないなら待機
			while( !BootLoader.Instance.IsReady() )
			{
				yield return null;
			}

			//まだローディング中なら待機
			while( Loading.Instance.IsLoading )
			{
				yield return null;
			}

			// One more frame lets the reward band, whose coroutine started in the same frame,
			// become visible before IsShowBand is polled.
			yield return null;

			while( _bandInfoBar.IsShowBand() )
			{
				yield return null;
			}

			// 称号アップの通知
			StartCoroutine( _eventMapScene.ShowEmblemNotice() );
		}

		public void OnEventButton( int id )
		{
			AudioManager.Instance.PlaySE((int)AudioManager.SE.SELECT);

			EventStoryEpisode eventStoryEpisode = _eventStory.NowPart.NowChapter.GetEpisode( id );
			if( eventStoryEpisode.EpisodeId < 0 )
			{
				// 見つからなかった
				return;
			}

			int nowCP = GlobalData.Instance.User.GetCP();

			int needCP = eventStoryEpisode.ConsumeCp;
			// Example: 30 CP against a cost of 25 gives diff 5 and starts; a cost of exactly 30
			// gives 0 and also starts; a cost of 35 opens recovery.
			int diff = nowCP - needCP;
			if( 0 <= diff )
			{
				Loading.Instance.Show();

				GlobalData.Instance.StoryUser.UpdateNowStoryId( eventStoryEpisode.EventStoryId );

				_eventSoccerStart.RequestSoccerStartAPI( EventStartHelper.EventRequestType.EVENTMAP ); // ＣＰがあるのでサッカーを開始するAPI
				return;
			}

			OpenRecoveryWindow();
		}
			
		/// <summary>
		/// Runs after CP recovery; the CP and S-star views are looked up by type each time and
		/// refreshed only if one exists in the scene.
		/// </summary>
		private void CallbackUserRecoveryCpAPI()
		{
			UserCPView cpView = GameObject.FindObjectOfType<UserCPView>();
			if( cpView != null )
			{
				cpView.Refresh();
			}

			UserSStarView sstarView = GameObject.FindObjectOfType<UserSStarView>();
			if( sstarView != null )
			{
				sstarView.Refresh();
			}
		}

		private void OpenRecoveryWindow()
		{
			// Built once on first need and reused afterwards, parented beside this view under its
			// parent transform.
			if (_cpRecoveryPopupWindowView == null) {
				_cpRecoveryPopupWindowView = new CPRecoveryPopupWindowView (this);
				_cpRecoveryPopupWindowView.SetCallbackUserRecoveryCpAPI (CallbackUserRecoveryCpAPI);

				_cpRecoveryPopupWindowView.SetParent( this.gameObject.transform.parent );
			}

			_cpRecoveryPopupWindowView.Show( true );
		}
	}
}
