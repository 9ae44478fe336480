/*
 * Another shape for a mini game end result. It has the same outcome, reward and update fields as
 * SoccerGameEndAPIResponse, plus team IDs, the CP cost, a member string, field and bench skill
 * lists and a raw result snapshot. It lacks the played-character IDs, the skill result string, the
 * strategy, map entries, voice IDs and score changes.
 */
using System;
using System.Collections.Generic;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Emblem;
using Allavo.Infrastructure.WebAPI.Chara;
using Allavo.Infrastructure.WebAPI.EventMap;
using Allavo.Infrastructure.WebAPI.Team;
using Allavo.Infrastructure.WebAPI.Item;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.Infrastructure.WebAPI.Core;

namespace Allavo.Infrastructure.WebAPI.SoccerGame
{
	/// <summary>サッカーゲーム終了APIで使用するレスポンス</summary>
	[Serializable]
	public class SoccerGameEndResponse : JsonModel
	{
		/// <summary>
		/// teamId and enemyTeamId match teamId in SoccerGameStartAPIRequest and enemyTeamId in
		/// SoccerGameStartAPIResponse.
		/// </summary>
		public int teamId;
		public int enemyTeamId;
		/// <summary>
		/// CP spent to play, matching costCp in SoccerGameStartAPIRequest; JsonUtility is
		/// case-sensitive, so this field reads only a JSON key spelled costCP.
		/// </summary>
		public int costCP;
		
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
		
		/// <summary>出場メンバー</summary>
		public string member;
		
		/// <summary>編成ＩＤ</summary>
		public int formationId;
		
		/// <summary>発動技リスト</summary>
		public List<int> invokeWazaList;
		
		/// <summary>発動フィールド技IDリスト</summary>
		public List<int> invokeFieldSkillIdList;

		/// <summary>発動リザーブスキルIDリスト</summary>
		public List<int> invokeBenchSkillIdList;
		
		/// <summary>獲得経験値</summary>
		public int addExp;

		/// <summary>獲得MP</summary>
		public int addMp;

		/// <summary>獲得キズナ</summary>
		public int addAllavo;
		
		/// <summary>獲得報酬</summary>
		public string getReward;
		
		/// <summary>全身技開放キャラＩＤ</summary>
		public List<int> releaseWazaCharaIdList;

		/// <summary>獲得エンブレム</summary>
		public EmblemResponse[] emblems;

		/// <summary>選手好感度値</summary>
		public int addCharaAllavo;
		
		/// <summary>ユーザー情報</summary>
		public UserResponse updateUser;
		
		/// <summary>キャラ情報（複数）</summary>
		public List<CharaResponse> updateCharas;
		
		/// <summary>チーム情報（複数）</summary>
		public List<TeamResponse> updateTeams;

		/// <summary>キャラキズナ情報（複数）</summary>
		public List<CharaAllavoResponse> updateCharaKizunas;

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
		
		/// <summary>初期ステータスとして保存しておいた結果ポイント</summary>
		public string beforeResultData;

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
	}
}
