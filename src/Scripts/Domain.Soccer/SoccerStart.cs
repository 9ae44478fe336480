/*
 * Sends the match-start request for the current story and acts on the reply. Any callbacks, and
 * ReadScenario if it is wanted, must be set before the response arrives. On a normal reply the
 * class stores scenarios and the story, then runs the start callback. Outside tutorials it then
 * loads either the story's start scenario as Adv, which leads on to SoccerConfirm, or
 * SoccerConfirm directly.
 */
using UnityEngine;
using System;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Scenario;
using Allavo.Domain.Story;
using Allavo.Domain.Team;
using Allavo.Infrastructure.WebAPI.Soccer;
using Allavo.View.Common;

namespace Allavo.Domain.Soccer {

	/// <summary>
	/// サッカーゲームを開始するの時の情報を管理するクラス.
	/// </summary>
	public class SoccerStart {

		/// <summary>コンストラクタ.</summary>
		public SoccerStart(bool isTutorial=false) {
			_isTutorial = isTutorial;
		}

		/// <summary>サッカーゲーム開始API.</summary>
		public void RequestSoccerStartAPI() {
			var parameter = new SoccerStartAPIRequest();
			int storyId = GlobalData.Instance.StoryUser.NowStoryId;
			parameter.story_id = storyId;
			var webAPI = new SoccerStartAPI();
			webAPI.Request(parameter, CallbackSoccerStartAPI);
		}

		private bool _isTutorial;
		private Action _cpRecoveryCallback;
		private Action _callback;
		private bool _isReadScenario;

		//! サッカーゲーム開始APIのコールバック
		private void CallbackSoccerStartAPI(SoccerStartResponse response) {
			// 失敗していたら何もしない
			if (response.status == 0) {
				return;
			}
			// Status 2 refreshes user data, hides the loading screen over 0.5 and runs the
			// recovery callback. It does not store scenarios or the story.
			if (response.status == 2) {
				GlobalData.Instance.UpdateUser(response.userResponse);
				Loading loading = SingletonMonoBehaviour<Loading>.Instance;
				loading.Hide(0.5f);
				if (_cpRecoveryCallback != null) {
					_cpRecoveryCallback();
				}
				return;
			}

			// 読んだシナリオ情報を格納
			GlobalData.Instance.ScenarioList.UpdateScenarios(response.scenarios);

			// ストーリー情報を格納
			GlobalData.Instance.StoryUser.UpdateStoryUser(response.story);

			if (_callback != null) {
				// Runs after the scenarios and story are stored, and before the tutorial check, so
				// it also runs in tutorials.
				_callback();
			}

			// チュートリアルの場合次のシーン遷移は行わない
			if (_isTutorial) {
				return;
			}

			// 始まりシーンのシナリオを表示
			StoryUser			storyUser = GlobalData.Instance.StoryUser;
			ScenarioList	scenarioList = GlobalData.Instance.ScenarioList;
			string nextScene = "SoccerConfirm";

			MasterStoryRecord masterStory = MasterDataManager.Instance.MasterStory.Find( storyUser.NowStoryId );

			//まだ読んでないか、読みたいフラグが立っているかチェック
			if ( !scenarioList.IsRead( masterStory.StartScenarioId ) || _isReadScenario) {
				if ( masterStory.StartScenarioId >= 1 ) {
					Adv adv = GlobalData.Instance.Adv;
					adv.Reset();
					adv.SetAdvId(masterStory.StartScenarioId);
					adv.SetNextSceneName("SoccerConfirm");
					nextScene = "Adv";
				}
			}

			// 対戦相手がいない場合はシーン遷移しない
			if( masterStory.TargetTeamId <= 0 ) {
				return;
			}

			// SoccerConfirmに移動
			SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene(nextScene,false);
		}

		/// <summary>CP枯渇で再戦したい場合に呼ばれるコールバック.</summary>
		public void SetCPRecoveryCallback(Action callback) {
			_cpRecoveryCallback = callback;
		}

		public void SetCallback(Action callback) {
			_callback = callback;
		}

		/// <summary>ストーリーの始めのシナリオを読む.</summary>
		public void ReadScenario() {
			_isReadScenario = true;
			// Besides setting the flag on this instance, the call writes 1 to this PlayerPrefs
			// key. The key is not read here.
			PlayerPrefs.SetInt("MAIN_STORY_SCENARIO_READ",1);
		}

	}
}
