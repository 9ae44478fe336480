/*
 * Carries the full result of a finished match from the soccer end endpoint: scores and stat
 * differences, the moves and skills that fired, rewards, updated user, strategy, character, team,
 * story, item and currency records, snapshots taken before the match, and the detailed calculation
 * data in soccerEndGameData.
 */
using System;
using System.Collections.Generic;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Core;
using Allavo.Infrastructure.WebAPI.Emblem;
using Allavo.Infrastructure.WebAPI.Story;
using Allavo.Infrastructure.WebAPI.Strategy;
using Allavo.Infrastructure.WebAPI.Chara;
using Allavo.Infrastructure.WebAPI.Team;
using Allavo.Infrastructure.WebAPI.Item;
using Allavo.Infrastructure.WebAPI.AllavoMap;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.Infrastructure.WebAPI.EventMap;

namespace Allavo.Infrastructure.WebAPI.Soccer
{
	/// <summary>サッカー終了APIで使用するレスポンス</summary>
	[Serializable]
	public class SoccerEndResponse : JsonModel
	{
		public int status;
		public int soccerResultId;
		public int teamId;
		public int targetTeamId;
		public int userScore;
		public int targetScore;
		/// <summary>
		/// Per-stat differences between the two sides, plus allDiff for the overall figure.
		/// </summary>
		public int shootDiff;
		public int dribbleDiff;
		public int passDiff;
		public int defenseDiff;
		public int allDiff;
		/// <summary>
		/// IDs of the moves, field skills and bench skills that fired during the match.
		/// </summary>
		public List<int> invokeWazaList;
		public List<int> invokeFieldSkillIdList;
		public List<int> invokeBenchSkillIdList;
		public int addExp;
		public int addAllavo;
		public int addCharaAllavo;
		public int addMp;
		/// <summary>
		/// isReadScenario is an int flag rather than a bool.
		/// </summary>
		public int isReadScenario;
		public List<int> releaseWazaCharaIdList;
		public string getReward;
		public UserResponse updateUser;
		public StrategyResponse updateStrategy;
		public List<CharaResponse> updateCharas;
		public List<TeamResponse> updateTeams;
		public List<CharaAllavoResponse> updateCharaKizunas;
		/// <summary>
		/// Costumes and skills arrive as plain strings rather than typed objects.
		/// </summary>
		public string[] updateCostumes;
		public string[] updateSkills;
		public List<StoryResponse> updateStories;
		public List<StoryChapterKeyResponse> updateStoryChapterKeys;
		public List<RecoveryItemResponse> recoveryItemResponses;
		public int updateSStar;
		public SStarResponse sstarResponse;
		public List<ItemResponse> itemResponses;
		public SoccerMangaResponse soccerManga;
		/// <summary>
		/// beforeResultData is a raw string, while beforeTeamData is a typed TeamResponse snapshot.
		/// </summary>
		public string beforeResultData;
		public TeamResponse beforeTeamData;
		public string[] scenarios;
		public List<EventMapPointResponse> addEventPoints;
		
		// 自分側の計算前ポイント
		public int userTotalShoot;
		public int userTotalDribble;
		public int userTotalPass;
		public int userTotalDefense;
		public int userAllTotalStatus;
		
		// 相手側の計算前ポイント	
		public int enemyTotalShoot;
		public int enemyTotalDribble;
		public int enemyTotalPass;
		public int enemyTotalDefense;
		public int enemyAllTotalStatus;
		
		// サッカー戦略
		public int strategy;
		
		public GameDefineResponse gameDefine;

		// サッカー終了時の計算に使用したデータレスポンス
		public SoccerEndGameDataResponse soccerEndGameData;

		/// <summary>
		/// These fields are arrays, unlike the List fields above; JsonUtility fills both kinds.
		/// </summary>
		public EmblemResponse[] emblems;
		public AllavoMapCharaResponse[] allavoMapCharas;
		public AllavoMapCostumeResponse[] allavoMapCostumes;
		public int []voiceIds;
	}
}
