/*
 * One episode button on the event map screen, filled in by its owner: title texts, CP cost, a
 * visibility toggle for the movie-play window and a rank gate that can block the button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Amazing.Unity;
using AssetBundles;
using Allavo.View.Common;

using Allavo.Core;
using Allavo.Scene;
using Allavo.Domain.Core;
using Allavo.Domain.Event;

namespace Allavo.View.EventMap
{
	public class EventMapSoccerButtonView : ViewMonoBehaviour 
	{
		[SerializeField]
		private Text						_eventTitleText;		// イベントタイトルテキスト
		[SerializeField]
		private Text						_eventClassText;		// イベント名テキスト
		[SerializeField]
		private Text						_consumeCPText;			// 消費CPテキスト
		[SerializeField]
		private GameObject					_limitUserRankMaskPanel;
		[SerializeField]
		private GameObject					_messageMPWindow;		// 残りムービープレイ回数
		[SerializeField]
		private Text						_limitUserRankText;		// ユーザーランク制限テキスト
		[SerializeField]
		private Button						_button;				// 参加可能ボタン

		public void SetEventTitle( string chapterTitle )
		{
			_eventTitleText.text = chapterTitle;
		}

		public void SetEventClassName( string episodeTitle )
		{
			_eventClassText.text = episodeTitle;
		}

		public void SetConsumeCP( int consumeCP )
		{
			_consumeCPText.SetText( "消費CP {0}", consumeCP );
		}

		public void SetMP( int mp )
		{
			// Only visibility depends on mp: zero or below hides the window, any positive value
			// shows it.
			if( mp <= 0 )
			{
				if( _messageMPWindow.activeSelf )
				{
					_messageMPWindow.SetActive (false);
				}
				return;
			}

			if( !_messageMPWindow.activeSelf )
			{
				_messageMPWindow.SetActive( true );
			}
		}

		public void SetButtonCallback( UnityAction callback )
		{
			// Listeners added from script are cleared first, so calling this again replaces the
			// click action instead of stacking a second one.
			_button.onClick.RemoveAllListeners();
			_button.onClick.AddListener( callback );
		}

		// ユーザーランクによる制限
		public void SetLmitUserRank( int limitRank, int userRank )
		{
			// Example: limit 10 with user rank 12 unlocks; limit 15 with rank 12 shows the mask,
			// disables the Button component so it stops handling clicks, and prints 15.
			if( limitRank <= userRank )
			{
				_limitUserRankMaskPanel.SetActive( false );
				_button.enabled = true;
			}
			else
			{
				_limitUserRankMaskPanel.SetActive( true );
				_button.enabled = false;

				int rankNumber = limitRank;
				_limitUserRankText.SetText( "監督ランク{0}以上で\n参加可能", rankNumber );
			}
		}
	}
}
