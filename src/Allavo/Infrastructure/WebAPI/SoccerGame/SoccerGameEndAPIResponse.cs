/*
 * Result of the mini game end endpoint: win or loss and per-phase outcomes, formation, triggered
 * moves and a skill result string, and the rewards (experience, MP, addAllavo, addCharaAllavo and
 * a reward string). It also carries updated user, strategy, character, team, costume, skill, item
 * and currency records, snapshots taken before the game, event progress, emblems, map entries,
 * voice IDs and score changes. The user and character snapshots are raw strings, while the team
 * snapshot is a typed TeamResponse.
 */
using System;
using System.Collections.Generic;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Chara;
using Allavo.Infrastructure.WebAPI.Core;
using Allavo.Infrastructure.WebAPI.Emblem;
using Allavo.Infrastructure.WebAPI.EventMap;
using Allavo.Infrastructure.WebAPI.Item;
using Allavo.Infrastructure.WebAPI.AllavoMap;
using Allavo.Infrastructure.WebAPI.Strategy;
using Allavo.Infrastructure.WebAPI.Team;
using Allavo.Infrastructure.WebAPI.User;

namespace Allavo.Infrastructure.WebAPI.SoccerGame
{
	/// <summary>サッカーゲーム終了APIのレスポンス</summary>
	[Serializable]
	public class SoccerGameEndAPIResponse : JsonModel
	{
		/// <summary>ゲーム勝敗結果</summary>
		public int gameResult;
		
		/// <summary>ドリブル場位置結果</summary>
		public int dribbleResult;

		/// <summary>パス場位置結果</summary>
		public int passResult;
		
		/// <summary>シュート場位置結果</summary>
		public int shootResult;
		
		/// <summary>防御場位置結果</summary>
		public int defenseResult;
		
		/// <summary>編成ＩＤ</summary>
		public int formationId;
		
		/// <summary>発動技リスト</summary>
		public List<int> invokeWazaIdList;
		
		/// <summary>スキル発動結果</summary>
		public string invokeSkillListString;
		
		/// <summary>獲得経験値</summary>
		public int addExp;

		/// <summary>獲得MP</summary>
		public int addMp;

		/// <summary>獲得キズナ</summary>
		public int addAllavo;

		/// <summary>選手好感度値</summary>
		public int addCharaAllavo;

		/// <summary>獲得報酬</summary>
		public string getReward;
		
		/// <summary>全身技開放キャラＩＤ</summary>
		public List<int> releaseWazaCharaIdList;
		
		/// <summary>ユーザー情報</summary>
		public UserResponse updateUser;

		/// <summary>作戦情報</summary>
		public StrategyResponse updateStrategy;
		
		/// <summary>キャラ情報（複数）</summary>
		public List<CharaResponse> updateCharas;

		/// <summary>キャラキズナ情報（複数）</summary>
		public List<CharaAllavoResponse> updateCharaKizunas;

		/// <summary>プレイしたキャラクターID</summary>
		public List<int> playCharaIdList;

		/// <summary>チーム情報（複数）</summary>
		public List<TeamResponse> updateTeams;

		/// <summary>追加された衣装ID</summary>
		public string[] updateCostumes;

		/// <summary>追加されたスキルID</summary>
		public string[] updateSkills;
		
		/// <summary>回復アイテムレスポンス</summary>
		public List<RecoveryItemResponse> recoveryItemResponses;

		/// <summary>追加されたSStarの数</summary>
		public int updateSStar;
	
		/// <summary>SStarのレスポンス</summary>
		public SStarResponse sstarResponse;

		/// <summary>アイテム情報（複数）</summary>
		public List<ItemResponse> itemResponses;

		/// <summary>初期ステータスとして保存しておいたユーザー情報</summary>
		public string beforeUserData;

		/// <summary>初期ステータスとして保存しておいたキャラ情報</summary>
		public string beforeCharaData;

		/// <summary>初期ステータスとして保存しておいたチーム情報</summary>
		public TeamResponse beforeTeamData;
		
		/// <summary>追加されたイベント進度</summary>
		public List<EventMapPointResponse> addEventPoints;
		
		/// <summary>ゲーム定義値のレスポンス</summary>
		public GameDefineResponse gameDefine;

		/// <summary>エンブレムレスポンス</summary>
		public EmblemResponse[] emblems;
		
		/// <summary>キズナマップ用キャラレスポンス</summary>
		public AllavoMapCharaResponse[] allavoMapCharas;
		
		/// <summary>キズナマップ用衣装レスポンス</summary>
		public AllavoMapCostumeResponse[] allavoMapCostumes;
		
		/// <summary>ボイスレスポンス</summary>
		public int []voiceIds;
		
		// スコアの変動前と加算分
		public int beforeOffenseScore;
		/// <summary>
		/// Offense and defense each get a score before the change and an added amount, and no total
		/// after the change is sent.
		/// </summary>
		public int beforeDefenseScore;
		/// <summary>
		/// The added amounts are reported separately for offense and defense, matching the
		/// offenseScore and defenseScore sent in SoccerGameEndAPIRequest.
		/// </summary>
		public int addOffenseScore;
		public int addDefenseScore;

	}
}
