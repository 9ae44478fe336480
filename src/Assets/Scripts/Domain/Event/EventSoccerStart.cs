/*
 * Sends the event soccer start request and acts on its reply. RequestSoccerStartAPI sends the
 * current story id. CallbackSoccerStartAPI stops on status 0 and hands status 2 to the CP recovery
 * callback. Otherwise it refreshes scenarios and story data, runs the optional callback, and
 * outside the tutorial loads either the Adv scene or SoccerConfirm. SetCPRecoveryCallback,
 * SetCallback and ReadScenario must be called before the reply arrives to take effect.
 */
using System;
using UnityEngine;
using Allavo.Data.Master;
using Allavo.Infrastructure.WebAPI.EventSoccer;
using Allavo.Domain.Core;
using Allavo.Domain.Scenario;
using Allavo.Domain.Story;
using Amazing.Unity;
using Allavo.Core;
using Allavo.View.Common;

namespace Allavo.Domain.Event
{
	public class EventSoccerStart
	{
        private bool _isTutorial;
		private Action _cpRecoveryCallback;
		private Action _callback;
        /// <summary>
        /// Set by ReadScenario; forces the start scenario to play even when it was already read.
        /// </summary>
        private bool _isReadScenario = false;

		public EventSoccerStart(bool isTutorial = false)
		{
			_isTutorial = isTutorial;
		}

		/// <summary>
		/// イベントサッカー開始API通信
		/// </summary>
		/// <param name="isCreateStoryData">未プレイフラグ</param>
		public void RequestSoccerStartAPI(int isCreateStoryData = 0)
		{
			// APIリクエスト作成
			EventSoccerStartAPIRequest request = new EventSoccerStartAPIRequest();
            int myStoryId = GlobalData.Instance.StoryUser.NowStoryId;
            request.story_id = myStoryId;
			// Passed straight into the request; the parameter defaults to 0.
			request.is_create = isCreateStoryData;

			// API通信
			EventSoccerStartAPI api = new EventSoccerStartAPI();
			api.Request(request, CallbackSoccerStartAPI);
		}

		/// <summary>
		/// イベントサッカー開始API通信結果
		/// </summary>
		private void CallbackSoccerStartAPI(EventSoccerStartResponse response)
		{
			// Status 0 ends here with no data updated and no scene change.
			if(response.status == 0) { return; }

			// CP回復必要な表示
			if(response.status == 2)
			{
				GlobalData.Instance.UpdateUser(response.userResponse);
				// Only this branch hides the loading screen.
				Loading.Instance.Hide(0.5f);

				// CP回復判定
				if(_cpRecoveryCallback != null)
				{
					_cpRecoveryCallback();
					return;
				}
				
				return;
			}

			// シナリオ一覧を更新
			GlobalData.Instance.ScenarioList.UpdateScenarios(response.scenarios);

			// ストーリーユーザーデータ一覧を更新
			GlobalData.Instance.StoryUser.UpdateStoryUser(response.story);

			// コールバック判定
			if( _callback != null)
			{
				// Runs after the scenario and story data are updated, so it sees the new state.
				_callback();
			}
			
			if (_isTutorial) { return; }

			// 続けてシナリオを読むか判定
            StoryUser storyUser = GlobalData.Instance.StoryUser;
            ScenarioList scenarioList = GlobalData.Instance.ScenarioList;
            string nextSceneName = "SoccerConfirm";
            // Looked up with NowStoryId after UpdateStoryUser, so it reflects the refreshed story
            // data.
            MasterEventStoryRecord eventStoryRecord = MasterDataManager.Instance.MasterEventStory.Find(storyUser.NowStoryId);
            // Example: with StartScenarioId 12 unread, Adv is set to play 12 and then go to
            // SoccerConfirm, and the Adv scene loads; with StartScenarioId 0 this step is skipped
            // and SoccerConfirm loads directly.
            if (!scenarioList.IsRead(eventStoryRecord.StartScenarioId) || _isReadScenario)
            {
                if (eventStoryRecord.StartScenarioId >= 1)
                {
                    // イベントストーリー開始時のシナリオ再生 
                    Adv adv = GlobalData.Instance.Adv;
                    adv.Reset();
                    adv.SetAdvId(eventStoryRecord.StartScenarioId);
					adv.SetNextSceneName("SoccerConfirm");
                    nextSceneName = "Adv";
                }
            }

			// サーバーデータで判定(相手がnullならサッカー選択は行わない)
			if (eventStoryRecord.TargetTeamId <= 0) { return; }

			// シーン遷移
			SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene(nextSceneName, false);
		}

		/// <summary>
		/// CP回復チェック
		/// </summary>
		public void SetCPRecoveryCallback(Action callback)
		{
			_cpRecoveryCallback = callback;
		}

		/// <summary>
		/// 次シーンロード
		/// </summary>
		public void SetCallback(Action callback)
		{
			_callback = callback;
		}

        /// <summary>
        /// 読んだフラグ
        /// </summary>
        public void ReadScenario()
        {
            _isReadScenario = true;
            // Also stores a flag in PlayerPrefs, which persists across sessions; this class only
            // writes it.
            PlayerPrefs.SetInt("MAIN_STORY_SCENARIO_READ", 1);
        }
    }
}
