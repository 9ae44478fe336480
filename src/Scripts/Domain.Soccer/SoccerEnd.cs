/*
 * Wraps the end-of-match API response. The constructor parses pipe-separated text into the user's
 * previous level and exp, the per-character previous values and the reward objects. It also builds
 * the played team from the previous team data. Most properties read straight through to the
 * response. UpdateGlobal writes every update list in the response into GlobalData in a fixed
 * order, and guards itself so later calls do nothing. isWin, isLose and isDraw compare the two
 * scores.
 */
using System;
using System.Collections.Generic;
using Allavo.Infrastructure.WebAPI.Soccer;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.EventMap;
using Allavo.Domain.Team;
using Allavo.View.Soccer;
using Allavo.Infrastructure.WebAPI.AllavoMap;

namespace Allavo.Domain.Soccer {
	
	/// <summary>
	/// サッカーゲーム終了後の情報.
	/// </summary>
	public class SoccerEnd {
		public SoccerEnd(SoccerEndResponse soccerEnd) {
			_soccerEnd = soccerEnd;
			// Pieces split on '|'. Index 0 is not read. Index 1 is "level,exp" for the user. Each
			// later piece is one ResultCharacter. For example "x|12,340|5,3,120,2,40,7|" gives
			// level 12, exp 340 and one character; the empty trailing piece is skipped. Text with
			// no '|' at all makes index 1 throw.
			string[] soccerEndList = _soccerEnd.beforeResultData.Split('|');
			// An empty user piece leaves BeforeUserLv and BeforeUserExp at 0.
			if (!String.IsNullOrEmpty(soccerEndList[1])) {
				string[] _tmps = soccerEndList[1].Split(',');
				BeforeUserLv = Int32.Parse(_tmps[0]);
				BeforeUserExp = Int32.Parse(_tmps[1]);
			}
			ResultCharacters = new List<ResultCharacter>();
			for (int cnt=2; cnt < soccerEndList.Length; cnt++) {
				if (String.IsNullOrEmpty(soccerEndList[cnt])) {
					continue;
				}
				ResultCharacter resultCharacter = new ResultCharacter(soccerEndList[cnt]);
				ResultCharacters.Add(resultCharacter);
			}
			SoccerPlayingTeam = new Team.Team(_soccerEnd.beforeTeamData);
			AddRewardList = new List<RewardObject>();
			// Empty pieces are skipped, so leading, trailing or doubled '|' characters add no
			// rewards.
			string[] rewardData = _soccerEnd.getReward.Split('|');
			for (int rewardCnt=0; rewardCnt < rewardData.Length; rewardCnt++) {
				if (String.IsNullOrEmpty(rewardData[rewardCnt])) {
					continue;
				}
				RewardObject reward = new RewardObject(rewardData[rewardCnt]);
				AddRewardList.Add(reward);
			}

			// The manga field is passed by ref, so DebugManga can replace the object that
			// SoccerMangaResponse returns later.
			GlobalData.Instance.StoryUser.DebugManga(ref _soccerEnd.soccerManga);
		}

		private SoccerEndResponse _soccerEnd;
		/// <summary>
		/// Set at the end of UpdateGlobal; nothing clears it.
		/// </summary>
		private bool _isUpdate;

		public int Status  { get { return _soccerEnd.status; } }			// 0:成功、1:失敗
		public int TeamId  { get { return _soccerEnd.teamId; } }			// 使用チームID
		public int TargetTeamId  { get { return _soccerEnd.targetTeamId; } }	// 対戦相手チームのID
		public int UserScore  { get { return _soccerEnd.userScore; } }		// 自分側得点
		public int TargetScore { get { return _soccerEnd.targetScore; } }		// 相手側得点
		public int AddExp  { get { return _soccerEnd.addExp; } }			// 獲得経験値
		public int AddMp   { get { return _soccerEnd.addMp; } }				// 獲得MP
		public int AddAllavo   { get { return _soccerEnd.addAllavo; } }		// 獲得絆
		public int AddCharaAllavo  { get { return _soccerEnd.addCharaAllavo; } }	// 獲得キャラ絆

		public int ShootDiff   { get { return _soccerEnd.shootDiff; } }		// シュート差分
		public int DribbleDiff { get { return _soccerEnd.dribbleDiff; } }	// ドリブル差分
		public int PassDiff	   { get { return _soccerEnd.passDiff; } }		// パス差分
		public int DefenseDiff  { get { return _soccerEnd.defenseDiff; } }	// ディフェンス差分
		public int AllDiff	   { get { return _soccerEnd.allDiff; } }		// 全能力差分

		public List<int> InvokeFieldSkillIdList { get { return _soccerEnd.invokeFieldSkillIdList; } }  // フィールドで発動したスキルリスト
		public List<int> InvokeBenchSkillIdList { get { return _soccerEnd.invokeBenchSkillIdList; } }  // ベンチで発動したスキルリスト

		public int UserTotalShoot  { get { return _soccerEnd.userTotalShoot; } }		//!< 自分総合シュート
		public int UserTotalDribble  { get { return _soccerEnd.userTotalDribble; } }	//!< 自分総合ドリブル
		public int UserTotalPass  { get { return _soccerEnd.userTotalPass; } }		//!< 自分総合パス
		public int UserTotalDefense  { get { return _soccerEnd.userTotalDefense; } }	//!< 自分総合ディフェンス
		public int UserAllTotalStatus  { get { return _soccerEnd.userAllTotalStatus; } }	//!< 自分総合オール
		public int EnemyTotalShoot  { get { return _soccerEnd.enemyTotalShoot; } }	//!< 相手総合シュート
		public int EnemyTotalDribble  { get { return _soccerEnd.enemyTotalDribble; } }	//!< 相手総合ドリブル
		public int EnemyTotalPass  { get { return _soccerEnd.enemyTotalPass; } }		//!< 相手総合パス
		public int EnemyTotalDefense  { get { return _soccerEnd.enemyTotalDefense; } }	//!< 相手総合ディフェンス
		public int EnemyAllTotalStatus  { get { return _soccerEnd.enemyAllTotalStatus; } }	//!< 相手総合オール

		public List<int> ReleaseWazaCharaIdList  { get { return _soccerEnd.releaseWazaCharaIdList; } }	//!< 解放技持ちキャラIDのリスト
		/// <summary>
		/// Event map points added by this match, taken from addEventPoints.
		/// </summary>
		public List<EventMapPointResponse> EMPList  { get { return _soccerEnd.addEventPoints; } }
		public List<RewardObject> AddRewardList { get; private set; }

		public List<ResultCharacter> ResultCharacters { get; private set; }  // 表示するキャラクターのリスト
		public Team.Team SoccerPlayingTeam { get; private set; }  // 遊んでいたチーム情報

		public int BeforeUserLv { get; private set; }
		public int BeforeUserExp { get; private set; }

		public SoccerMangaResponse SoccerMangaResponse { get { return _soccerEnd.soccerManga; } }

		public SoccerEndGameDataResponse SoccerEndGameDataResponse { get { return _soccerEnd.soccerEndGameData; } }
		/// <summary>
		/// Stays false until UpdateGlobal runs. It becomes true when isReadScenario is above 0.
		/// </summary>
		public bool IsPlayingEndAdv { get; private set; }		// 今回ゲームによってストーリーEndAdv見たか
		public AllavoMapCharaResponse[] AllavoMapCharas { get { return _soccerEnd.allavoMapCharas; } }
		public AllavoMapCostumeResponse[] AllavoMapCostumes { get { return _soccerEnd.allavoMapCostumes; } }

		/// <summary>APIで獲得したデータをグローバルへ反映する.</summary>
		public void UpdateGlobal() {
			// 反映済みであれば何もしない
			if (_isUpdate) {
				// Repeated calls stop here, so each SoccerEnd applies its updates once at most.
				return;
			}

			GlobalData globalData = GlobalData.Instance;

			// ユーザー情報を反映
			globalData.UpdateUser(_soccerEnd.updateUser);
			globalData.UpdateStrategy(_soccerEnd.updateStrategy);

			// キャラ絆情報
			for (int index=0; index < _soccerEnd.updateCharaKizunas.Count; index++) {
				// Every update list is read through Count, so each list in the response must be
				// non-null.
				globalData.CharaAllavoList.UpdateCharaAllavo(_soccerEnd.updateCharaKizunas[index]);
			}

			// 衣装情報
			globalData.CostumeList.UpdateCostumes(_soccerEnd.updateCostumes);

			// スキル情報
			globalData.SkillList.UpdateSkills(_soccerEnd.updateSkills);

			// キャラ情報
			for (int index=0; index < _soccerEnd.updateCharas.Count; index++) {
				globalData.CharaList.UpdateChara(_soccerEnd.updateCharas[index]);
			}

			// チーム情報
			for (int index=0; index < _soccerEnd.updateTeams.Count; index++) {
				globalData.TeamList.UpdateTeam(_soccerEnd.updateTeams[index]);
			}

			// 選択チームID情報を反映
			globalData.StoryUser.UpdateSelectTeamId(_soccerEnd.teamId);

			// 現在のSoccerResultIdをクリアする
			globalData.StoryUser.UpdateNowSoccerResultId(0);

			// 更新情報ストーリーを反映
			for (int index=0; index < _soccerEnd.updateStories.Count; index++) {
				// NowStoryId is set from entry 0 on every pass, so it ends as the first entry's
				// id. The display id is set for each positive id, so the last positive entry wins.
				// For example, updates with ids [8, 9] give NowStoryId 8 and display id 9.
				globalData.StoryUser.UpdateStoryUser(_soccerEnd.updateStories[index]);
				// 現在のストーリーIDを設定
				globalData.StoryUser.UpdateNowStoryId(_soccerEnd.updateStories[0].storyId);
				// ストーリーIDが0のときエンドやった判定なのでスキップ
				if ( _soccerEnd.updateStories[index].storyId > 0 ) {
					// SoccerConfirm、編成のストーリー表示のため反映
					globalData.StoryUser.SetDisplayStoryId(_soccerEnd.updateStories[index].storyId);
				}
			} // for

			// 新しいストーリーが解放されていて、トロフィー獲得リストを表示する場合は、新Storyフラグを立てる
			if ( _soccerEnd.updateStories.Count >= 2 ) {
				// Two or more story updates set the new-story flag. A single update leaves the
				// flag as it was.
				globalData.StoryUser.SetNewStoryFlag( true );
			}

			// StoryChapterKey更新情報を反映
			for (int index=0; index < _soccerEnd.updateStoryChapterKeys.Count; index++) {
				globalData.StoryChapterKey.UpdateStoryChapterKey(_soccerEnd.updateStoryChapterKeys[index]);
			}

			// シナリオ情報更新
			globalData.ScenarioList.UpdateScenarios( _soccerEnd.scenarios ); 

			// EndAdv再生フラグ
			IsPlayingEndAdv = (_soccerEnd.isReadScenario <= 0) ? false : true;

			//報酬獲得キャラ情報
			for( int index=0; index<AddRewardList.Count; index++ ) {
				// Only rewards whose objectType is 2 are handled. Each one overwrites the name and
				// id on the story user, so with several such rewards the last one stays.
				RewardObject reward = AddRewardList[index];
				switch( reward.objectType ) {
				case 2:	//キャラ
					globalData.StoryUser.SetAddCharacterName( reward.GetObjectName() );
					globalData.StoryUser.SetAddCharacterId( reward.objectId );
					break;
				}
			}

			// アイテム情報を反映
			for (int index=0; index < _soccerEnd.itemResponses.Count; index++) {
				globalData.ItemList.UpdateItem(_soccerEnd.itemResponses[index]);
			}

			// 回復アイテム情報を反映
			for (int index=0; index < _soccerEnd.recoveryItemResponses.Count; index++) {
				globalData.RecoveryItemList.UpdateItem(_soccerEnd.recoveryItemResponses[index]);
			}

			// SStarの情報を反映
			if ( _soccerEnd.updateSStar == 1 ){
				// SStar data is applied only when updateSStar is exactly 1.
				globalData.UpdateSStar( _soccerEnd.sstarResponse );
			}

			// GameDefineを反映.
			globalData.UpdateGameDefine(_soccerEnd.gameDefine);

			// 称号情報を反映.
			globalData.EmblemList.UpdateEmblems(_soccerEnd.emblems);

			//今回により新規称号獲得リストに名前が追加されているかもしれないので、それを反映しておく
			//おそらくここが適切なタイミング。もう一回API呼ぶのはムダ
			globalData.EmblemList.UpdateNoticeEmblem(_soccerEnd.emblems);

			//キズナマップ
			globalData.AllavoMapCharaList.UpdateAllavoMapCharas(_soccerEnd.allavoMapCharas);
			// The allavo map character and costume lists are replaced from the response together.
			globalData.AllavoMapCostumeList.UpdateAllavoMapCostumes(_soccerEnd.allavoMapCostumes);

			//取得したボイスIDを反映
			globalData.VoiceList.UpdateVoiceIds(_soccerEnd.voiceIds);

			// 反映済みフラグを立てる
			_isUpdate = true;
		}

		/// <summary>勝利しているか.</summary>
		public bool isWin() {
			// The three checks split every score pair, so exactly one of isWin, isLose and isDraw
			// is true.
			return _soccerEnd.userScore > _soccerEnd.targetScore;
		}

		/// <summary>敗北しているか.</summary>
		public bool isLose() {
			return _soccerEnd.userScore < _soccerEnd.targetScore;
		}

		/// <summary>引き分けかどうか.</summary>
		public bool isDraw() {
			return _soccerEnd.userScore == _soccerEnd.targetScore;
		}
    }
 }
