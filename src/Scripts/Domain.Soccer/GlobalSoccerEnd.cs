/*
 * Keeps one shared record of how a soccer match ended, together with the voice ids entered during
 * play. The constructor runs Reset. Reset clears the end state, loads the story and event story
 * master data, and starts a new voice list. RequestSoccerEndAPI builds a request from the current
 * story user and sends it. Its callback saves the result id and strategy to PlayerPrefs and marks
 * the request as answered. It then wraps the response in SoccerEnd and applies it to GlobalData.
 * Reset must run before the next match, or later requests return at once.
 */
using System.Collections.Generic;
using UnityEngine;
using Amazing;
using Allavo.Domain.Core;
using Allavo.Domain.Story;
using Allavo.Infrastructure.WebAPI.Soccer;

namespace Allavo.Domain.Soccer {
	/// <summary>
	/// サッカーゲームの終了時の情報.
	/// </summary>
	public class GlobalSoccerEnd : Singleton<GlobalSoccerEnd> {
		
		/// <summary>コンストラクタ</summary>
		public GlobalSoccerEnd() {
			Reset();
		}

		/// <summary>終了のAPIを呼んだかどうか</summary>
		public bool IsEndAPI { get; private set; }

		/// <summary>終了時のAPIの応答.</summary>
		public SoccerEnd SoccerResultData { get; private set; }

		private List<int> _useVoiceIdList;	// サッカーゲーム中に使用した「ボイスID」のリスト
		public List<int> UseVoiceIdList { get { return _useVoiceIdList; } }

		/// <summary>ゲーム終了時の情報を初期化する.</summary>
		public void Reset() {
			IsEndAPI = false;
			SoccerResultData = null;
			MasterDataManager.Instance.LoadMasterStory();
			MasterDataManager.Instance.LoadMasterEventStory();

			_useVoiceIdList = new List<int>();
		}

		/// <summary>サッカーゲーム終了のAPIを呼ぶ.</summary>
		public void RequestSoccerEndAPI(int strategy = 1) {
			// ゲーム開始時などで既に取得済みであれば何もしない
			if (IsEndAPI) {
				// IsEndAPI becomes true only when the callback runs, so a call made before the
				// response arrives passes this check and sends another request.
				return;
			}

			// 使用ボイスIDをクリア
			_useVoiceIdList.Clear();

			// パラメータを作る
			StoryUser storyUser = GlobalData.Instance.StoryUser;
			// Values come from the story user at call time. strategy defaults to 1 when no value
			// is given.
			var parameter = new SoccerEndAPIRequest();
			parameter.story_id          = storyUser.NowStoryId;
			parameter.team_id           = storyUser.SelectTeamId;
			parameter.target_team_id    = storyUser.GetNowStoryTargetTeamId();
			parameter.soccer_result_id  = storyUser.NowSoccerResultId;
			parameter.strategy = strategy;


			// APIを呼ぶ
			var webAPI = new SoccerEndAPI();
			webAPI.Request(parameter, CallbackSoccerEndAPI);
		}

		/// $brief サッカーゲーム終了時APIのコールバック.
		private void CallbackSoccerEndAPI(SoccerEndResponse response) {
			PlayerPrefs.SetInt("GAME_SOCCER_RESULT_ID", response.soccerResultId);
			PlayerPrefs.SetInt("GAME_SOCCER_STRATEGY", response.strategy);
			PlayerPrefs.Save();

			// Only Reset sets this back to false.
			IsEndAPI = true;

			SoccerResultData = new SoccerEnd(response);
			// UpdateGlobal has its own applied-once flag, so a second call on the same SoccerEnd
			// does nothing.
			SoccerResultData.UpdateGlobal();
		}

		/// <summary>ボイスを使用したIDをリストに格納</summary>
		public void EntryUseVoiceId(int voiceId) {
			// Ids are appended with no duplicate check, so the same voice used twice appears
			// twice.
			_useVoiceIdList.Add(voiceId);
		}
	}
}
