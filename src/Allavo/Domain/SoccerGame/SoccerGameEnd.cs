/*
 * Decodes the mini-game end response into ready-to-use values and applies its updates to global
 * data. The constructor parses several delimited strings: the pre-game rank and exp, the pre-game
 * characters, the triggered field and bench skills, and the rewards. It also builds the pre-game
 * team. Other properties read straight from the response. UpdateGlobal pushes the changed user,
 * characters, teams, items and other data into GlobalData, and does so at most once per instance.
 */
using System;
using System.Collections.Generic;
using Allavo.Domain.Core;
using Allavo.Domain.Soccer;
using Allavo.Infrastructure.WebAPI.AllavoMap;
using Allavo.Infrastructure.WebAPI.EventMap;
using Allavo.Infrastructure.WebAPI.SoccerGame;

namespace Allavo.Domain.SoccerGame {
	/// <summary>
	/// ミニゲーム終了後の情報.
	/// </summary>
	public class SoccerGameEnd {
		public SoccerGameEnd(SoccerGameEndAPIResponse soccerGameEnd) {
			_soccerGameEnd = soccerGameEnd;

			// 試合前のランクと経験値（"ランク,経験値"）
			if (!String.IsNullOrEmpty(_soccerGameEnd.beforeUserData)) {
				// Expects two comma-separated parts, so 12,340 gives BeforeUserLv 12 and
				// BeforeUserExp 340. Int32.Parse throws on a non-number, and a missing second part
				// throws IndexOutOfRangeException. A null or empty string leaves both values at 0.
				string[] user = _soccerGameEnd.beforeUserData.Split(',');
				BeforeUserLv = Int32.Parse(user[0]);
				BeforeUserExp = Int32.Parse(user[1]);
			}

			// 試合前のキャラ（"|"区切り）
			ResultCharacters = new List<ResultCharacter>();
			// A null string is treated as empty. Empty pieces from leading, trailing or doubled
			// separators are skipped, so |a|b| yields two characters.
			foreach (string chara in (_soccerGameEnd.beforeCharaData ?? string.Empty).Split('|')) {
				if (!String.IsNullOrEmpty(chara)) {
					ResultCharacters.Add(new ResultCharacter(chara));
				}
			}

			// 発動スキル（"キャラID,スキルID;…|ベンチのキャラID,スキルID;…"、フィールドは位置順）
			string[] skills = (_soccerGameEnd.invokeSkillListString ?? string.Empty).Split('|');
			// Split returns at least one element, so skills[0] exists even for an empty string,
			// while the bench part is optional. For example, 1,10;2,11|5,20 gives field
			// [[1,10],[2,11]] and bench [[5,20]].
			InvokeFieldSkillIdList = ParseSkills(skills[0]);
			InvokeBenchSkillIdList = ParseSkills(skills.Length > 1 ? skills[1] : string.Empty);

			SoccerPlayingTeam = new Team.Team(_soccerGameEnd.beforeTeamData);

			AddRewardList = new List<RewardObject>();
			// Empty pieces are skipped here as they are for the characters, and each remaining
			// piece becomes one RewardObject.
			foreach (string reward in (_soccerGameEnd.getReward ?? string.Empty).Split('|')) {
				if (!String.IsNullOrEmpty(reward)) {
					AddRewardList.Add(new RewardObject(reward));
				}
			}
		}

		private SoccerGameEndAPIResponse _soccerGameEnd;
		/// <summary>
		/// Guards UpdateGlobal so the response is applied to global data only once per instance.
		/// </summary>
		private bool _isUpdate;

		public int GameResult { get { return _soccerGameEnd.gameResult; } }			// SoccerGameResultType
		public int AddExp { get { return _soccerGameEnd.addExp; } }					// 獲得経験値
		public int AddMp { get { return _soccerGameEnd.addMp; } }					// 獲得MP
		public int AddAllavo { get { return _soccerGameEnd.addAllavo; } }			// 獲得絆
		public int AddCharaAllavo { get { return _soccerGameEnd.addCharaAllavo; } }	// 獲得キャラ絆
		public int AddOffenseScore { get { return _soccerGameEnd.addOffenseScore; } }	// 加算されたオフェンス得点
		public int AddDefenseScore { get { return _soccerGameEnd.addDefenseScore; } }	// 加算されたディフェンス得点

		public List<List<int>> InvokeFieldSkillIdList { get; private set; }	// フィールドで発動したスキル
		public List<List<int>> InvokeBenchSkillIdList { get; private set; }	// ベンチで発動したスキル
		public List<int> PlayCharaIdList { get { return _soccerGameEnd.playCharaIdList; } }				// プレイしたキャラ
		public List<int> ReleaseWazaCharaIdList { get { return _soccerGameEnd.releaseWazaCharaIdList; } }	// 技を解放したキャラ
		public List<EventMapPointResponse> EMPList { get { return _soccerGameEnd.addEventPoints; } }
		public List<RewardObject> AddRewardList { get; private set; }
		public List<ResultCharacter> ResultCharacters { get; private set; }
		public Team.Team SoccerPlayingTeam { get; private set; }
		public AllavoMapCharaResponse[] AllavoMapCharas { get { return _soccerGameEnd.allavoMapCharas; } }
		public AllavoMapCostumeResponse[] AllavoMapCostumes { get { return _soccerGameEnd.allavoMapCostumes; } }

		public int BeforeUserLv { get; private set; }
		public int BeforeUserExp { get; private set; }

		/// <summary>APIで獲得したデータをグローバルへ反映する.</summary>
		public void UpdateGlobal() {
			// A second call returns at once, so the same updates are never applied twice.
			if (_isUpdate) {
				return;
			}

			GlobalData globalData = GlobalData.Instance;
			globalData.UpdateUser(_soccerGameEnd.updateUser);
			globalData.UpdateStrategy(_soccerGameEnd.updateStrategy);
			for (int index = 0; index < _soccerGameEnd.updateCharaKizunas.Count; index++) {
				globalData.CharaAllavoList.UpdateCharaAllavo(_soccerGameEnd.updateCharaKizunas[index]);
			}
			globalData.CostumeList.UpdateCostumes(_soccerGameEnd.updateCostumes);
			globalData.SkillList.UpdateSkills(_soccerGameEnd.updateSkills);
			for (int index = 0; index < _soccerGameEnd.updateCharas.Count; index++) {
				globalData.CharaList.UpdateChara(_soccerGameEnd.updateCharas[index]);
			}
			for (int index = 0; index < _soccerGameEnd.updateTeams.Count; index++) {
				globalData.TeamList.UpdateTeam(_soccerGameEnd.updateTeams[index]);
			}
			for (int index = 0; index < _soccerGameEnd.itemResponses.Count; index++) {
				globalData.ItemList.UpdateItem(_soccerGameEnd.itemResponses[index]);
			}
			for (int index = 0; index < _soccerGameEnd.recoveryItemResponses.Count; index++) {
				globalData.RecoveryItemList.UpdateItem(_soccerGameEnd.recoveryItemResponses[index]);
			}
			// S-star data is applied only when updateSStar is 1.
			if (_soccerGameEnd.updateSStar == 1) {
				globalData.UpdateSStar(_soccerGameEnd.sstarResponse);
			}
			globalData.UpdateGameDefine(_soccerGameEnd.gameDefine);
			globalData.EmblemList.UpdateEmblems(_soccerGameEnd.emblems);
			// The same emblem list feeds both the stored emblems and the notice emblems.
			globalData.EmblemList.UpdateNoticeEmblem(_soccerGameEnd.emblems);
			globalData.AllavoMapCharaList.UpdateAllavoMapCharas(_soccerGameEnd.allavoMapCharas);
			globalData.AllavoMapCostumeList.UpdateAllavoMapCostumes(_soccerGameEnd.allavoMapCostumes);
			globalData.VoiceList.UpdateVoiceIds(_soccerGameEnd.voiceIds);

			// Set last, after every update has run.
			_isUpdate = true;
		}

		/// <summary>
		/// Splits on ';' into one entry per skill, then splits each entry on ',' into ints. Empty
		/// pieces are skipped at both levels, so an empty string gives an empty list.
		/// </summary>
		private static List<List<int>> ParseSkills(string list) {
			var skills = new List<List<int>>();
			foreach (string skill in list.Split(';')) {
				if (!String.IsNullOrEmpty(skill)) {
					skills.Add(ParseIds(skill));
				}
			}
			return skills;
		}

		private static List<int> ParseIds(string csv) {
			var ids = new List<int>();
			foreach (string id in csv.Split(',')) {
				if (!String.IsNullOrEmpty(id)) {
					// Throws FormatException if a piece is not an integer, which makes the whole
					// constructor fail.
					ids.Add(Int32.Parse(id));
				}
			}
			return ids;
		}
	}
}
