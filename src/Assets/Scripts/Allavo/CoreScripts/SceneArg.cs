/*
 * Holds the string keys that name values passed between scenes, grouped by a scene prefix such as
 * EventMap_ or Skill_. Each value equals its field name, except SoccerGame_EncounterManId. Because
 * the keys are static readonly rather than const, they cannot be used as switch case labels.
 */
namespace Allavo.Core
{
    public static class SceneArg
    {
        /// <summary>
        /// The event map and the AllavoMap each have their own PrevContentLocalPosition key, so the
        /// two scroll positions are never stored under one entry.
        /// </summary>
        public static readonly string EventMap_EventId = "EventMap_EventId";
        public static readonly string EventMap_CharaId = "EventMap_CharaId";
        public static readonly string EventMap_ChapterId = "EventMap_ChapterId";
        public static readonly string EventMap_PrevContentLocalPosition = "EventMap_PrevContentLocalPosition";

        public static readonly string AllavoMap_SceneState = "AllavoMap_SceneState";
        public static readonly string AllavoMap_CharaCharaId1 = "AllavoMap_CharaCharaId1";
        public static readonly string AllavoMap_CharaCharaId2 = "AllavoMap_CharaCharaId2";
        public static readonly string AllavoMap_CostumeCharaId = "AllavoMap_CostumeCharaId";
        public static readonly string AllavoMap_CostumeCostumeId = "AllavoMap_CostumeCostumeId";
        public static readonly string AllavoMap_PrevContentLocalPosition = "AllavoMap_PrevContentLocalPosition";

        /// <summary>
        /// Selection keys for the album; chara and scenario ids are stored under separate entries.
        /// </summary>
        public static readonly string Album_SelectCharaId = "Album_SelectCharaId";
        public static readonly string Album_SelectScenarioId = "Album_SelectScenarioId";

        public static readonly string Gacha_InitGhacaId = "Gacha_InitGhacaId";


        public static readonly string Item_InitCategory = "Item_InitCategory";

        public static readonly string Title_UpdateDomain = "Title_UpdateDomain";


        /// <summary>
        /// Practice, Skill, Costume, TeamEdit and Exchange each have their own BackScene key, so
        /// the return target of one scene never overwrites another's.
        /// </summary>
        public static readonly string Practice_BackScene = "Practice_BackScene";
        public static readonly string Practice_GeneralComentReward = "Practice_GeneralComentReward";
        public static readonly string Practice_Member = "Practice_Member";


        public static readonly string ClubMemberList_CharaId = "ClubMemberList_CharaId";
        public static readonly string ClubMember_CharaId = "ClubMember_CharaId";

        public static readonly string Skill_CharaId = "Skill_CharaId";
        public static readonly string Skill_ChangeSkillType = "Skill_ChangeSkillType";
        public static readonly string Skill_FieldSkillNum = "Skill_FieldSkillNum";
        public static readonly string Skill_BackScene = "Skill_BackScene";


        public static readonly string Costume_CharaId = "Costume_CharaId";
        public static readonly string Costume_BackScene = "Costume_BackScene";
        
        public static readonly string TeamEdit_BackScene = "TeamEdit_BackScene";

        
        public static readonly string SoccerLoad_Strategy = "SoccerLoad_Strategy";
        public static readonly string Exchange_BackScene = "Exchange_BackScene";
       
        /// <summary>
        /// The confirm scene's encounter key keeps a value equal to its name, unlike the game
        /// scene's key below, so the two never collide.
        /// </summary>
        public static readonly string SoccerGameConfirm_EncounterManId = "SoccerGameConfirm_EncounterManId";

        public static readonly string SoccerGame_TeamId = "SoccerGame_TeamId";
        /// <summary>
        /// The value is "SoccerGame_EnemyId", not the field name, so a look-up by that literal and
        /// a look-up through this field reach the same entry.
        /// </summary>
        public static readonly string SoccerGame_EncounterManId = "SoccerGame_EnemyId";
        public static readonly string SoccerGame_Cost = "SoccerGame_Cost";

        public static readonly string Book_InitCategory = "Book_InitCategory";

        public static readonly string Debug_IsCharaDebug = "Debug_IsCharaDebug";
    }
}
