/*
 * Holds the JSON reply of story/story_scenario as public fields that JsonUtility fills by exact
 * name match, so each field name must equal the server's key. Most fields are lists or arrays of
 * records. A key absent from the reply leaves its field at the default.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Chara;
using Allavo.Infrastructure.WebAPI.Team;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.Infrastructure.WebAPI.Chara;
using Allavo.Infrastructure.WebAPI.Item;
using Allavo.Infrastructure.WebAPI.Emblem;
namespace Allavo.Infrastructure.WebAPI.Story
{
	/// <summary>
	/// シナリオ既読APIのレスポンスクラス。
	/// フィールド変数名はそのままJSONのKEY名になります。
	/// </summary>
	[Serializable]
	public class StoryScenarioResponse : JsonModel {
		public int status;						//エラー時のステータス
		public string getReward;
		public UserResponse updateUser;
		public List<CharaResponse> updateCharas;
		public List<TeamResponse> updateTeams;
		public List<CharaAllavoResponse> updateCharaKizunas;
		public string[] updateCostumes;
		public string[] updateSkills;
		public List<StoryResponse> updateStories;
		public List<StoryChapterKeyResponse> updateStoryChapterKeys;
		public string[] scenarios;
		public List<RecoveryItemResponse> recoveryItemResponses;
		public int updateSStar;
		/// <summary>
		/// The type is written fully qualified because the WebAPI Core namespace is not imported
		/// here.
		/// </summary>
		public Allavo.Infrastructure.WebAPI.Core.SStarResponse sstarResponse;
		public List<ItemResponse> itemResponses;
		public EmblemResponse[] emblems;
	}

}
