/*
 * Lazily loads and caches the game's master data tables, each parsed from a tab-separated file
 * under MasterDataPath. Every public property calls its matching Load method. That method returns
 * at once if the backing field is already set; otherwise it reads the file text through the
 * LocalFileManager singleton and hands the whole string to the table type's constructor. The
 * backing fields are the only shared state: a non-null field means the table is loaded, and
 * Cleanup sets them all back to null so the next read parses the file again. Three loaders choose
 * their file at load time from GlobalData, and EntryThreadLoadMasters lets callers queue Load
 * methods to run through ThreadManager ahead of first use.
 */
using Allavo.Data.Master;
using Allavo.Domain.Event;
using UnityEngine.Events;
using Amazing;
using System.Collections.Generic;
using UnityEngine;

namespace Allavo.Domain.Core
{
    /// <summary>
    /// Reached through the Singleton base, so every caller works with the same cached table
    /// objects. Because the fields hold references, a table object a caller keeps after Cleanup
    /// stays alive and unchanged while the manager loads a fresh one on the next access.
    /// </summary>
    public class MasterDataManager : Singleton<MasterDataManager>
    {
        /// <summary>
        /// Relative folder prefix joined to each file name by plain string concatenation, so it
        /// must keep its trailing slash; LoadMasterChara, for example, reads
        /// "LocalData/Download/master/m_chara.tsv". How this relative path maps to a real location
        /// is left to LocalFileManager.
        /// </summary>
        public const string MasterDataPath = "LocalData/Download/master/";

        /// <summary>
        /// Null means not yet loaded; filled from m_adv_face_pos.tsv. Every backing field below
        /// follows the same rule, and the getter's Load call is what fills it.
        /// </summary>
        private MasterAdvFacePos _masterAdvFacePos = null;
        public MasterAdvFacePos MasterAdvFacePos
        {
            get
            {
                // The first read pays for the file read and the parse; later reads skip straight
                // to the cached field until Cleanup clears it.
                LoadMasterAdvFacePos();
                return _masterAdvFacePos;
            }
        }
        /// <summary>
        /// Filled from m_challenge.tsv.
        /// </summary>
        private MasterChallenge _masterChallenge = null;
        public MasterChallenge MasterChallenge
        {
            get
            {
                LoadMasterChallenge();
                return _masterChallenge;
            }
        }
        /// <summary>
        /// Filled from m_challenge_text.tsv.
        /// </summary>
        private MasterChallengeText _masterChallengeText = null;
        public MasterChallengeText MasterChallengeText
        {
            get
            {
                LoadMasterChallengeText();
                return _masterChallengeText;
            }
        }
        /// <summary>
        /// Filled from m_chara.tsv.
        /// </summary>
        private MasterChara _masterChara = null;
        public MasterChara MasterChara
        {
            get
            {
                LoadMasterChara();
                return _masterChara;
            }
        }

        /// <summary>
        /// Filled from m_clubroom_chara_serif.tsv, a different file from the m_room_chara_serif.tsv
        /// behind MasterRoomCharaSerif.
        /// </summary>
        private MasterClubroomCharaSerif _masterClubroomCharaSerif = null;
        public MasterClubroomCharaSerif MasterClubroomCharaSerif
        {
            get
            {
                LoadMasterClubroomCharaSerif();
                return _masterClubroomCharaSerif;
            }
        }

        /// <summary>
        /// Filled from m_chara_profile.tsv.
        /// </summary>
        private MasterCharaProfile _masterCharaProfile = null;
        public MasterCharaProfile MasterCharaProfile
        {
            get
            {
                LoadMasterCharaProfile();
                return _masterCharaProfile;
            }
        }

        /// <summary>
        /// Filled from m_costume.tsv.
        /// </summary>
        private MasterCostume _masterCostume = null;
        public MasterCostume MasterCostume
        {
            get
            {
                LoadMasterCostume();
                return _masterCostume;
            }
        }

        /// <summary>
        /// Filled from m_costume_allavo_rate.tsv.
        /// </summary>
        private MasterCostumeAllavoRate _masterCostumeAllavoRate = null;
        public MasterCostumeAllavoRate MasterCostumeAllavoRate
        {
            get
            {
                LoadMasterCostumeAllavoRate();
                return _masterCostumeAllavoRate;
            }
        }
        /// <summary>
        /// Filled from m_cuedata_bgm.tsv.
        /// </summary>
        private MasterCueDataBGM _masterCueDataBGM = null;
        public MasterCueDataBGM MasterCueDataBGM
        {
            get
            {
                LoadMasterCueDataBGM();
                return _masterCueDataBGM;
            }
        }

        /// <summary>
        /// Filled from m_cuedata_se.tsv.
        /// </summary>
        private MasterCueDataSE _masterCueDataSE = null;
        public MasterCueDataSE MasterCueDataSE
        {
            get
            {
                LoadMasterCueDataSE();
                return _masterCueDataSE;
            }
        }

        /// <summary>
        /// Filled from m_cuedata_voice.tsv, a different file and type from the m_voice.tsv behind
        /// MasterVoice.
        /// </summary>
        private MasterCueDataVOICE _masterCueDataVOICE = null;
        public MasterCueDataVOICE MasterCueDataVOICE
        {
            get
            {
                LoadMasterCueDataVOICE();
                return _masterCueDataVOICE;
            }
        }
        /// <summary>
        /// Filled from m_emblem.tsv.
        /// </summary>
        private MasterEmblem _masterEmblem = null;
        public MasterEmblem MasterEmblem
        {
            get
            {
                LoadMasterEmblem();
                return _masterEmblem;
            }
        }

        /// <summary>
        /// Filled from m_enemy_chara.tsv, not from the soccer game enemy file.
        /// </summary>
        private MasterEnemyChara _masterEnemyChara = null;
        public MasterEnemyChara MasterEnemyChara
        {
            get
            {
                LoadMasterEnemyChara();
                return _masterEnemyChara;
            }
        }
        /// <summary>
        /// Filled from m_enemy_team.tsv.
        /// </summary>
        private MasterEnemyTeam _masterEnemyTeam = null;
        public MasterEnemyTeam MasterEnemyTeam
        {
            get
            {
                LoadMasterEnemyTeam();
                return _masterEnemyTeam;
            }
        }
        /// <summary>
        /// Filled from a per-event file whose name is built from the EventMap event that GlobalData
        /// reports at load time; see LoadMasterEventMap.
        /// </summary>
        private MasterEventMap _masterEventMap = null;
        public MasterEventMap MasterEventMap
        {
            get
            {
                // Because the result is cached, a change of event in GlobalData does not change
                // what this returns until Cleanup clears the field.
                LoadMasterEventMap();
                return _masterEventMap;
            }
        }
        /// <summary>
        /// Filled from m_event_story.tsv.
        /// </summary>
        private MasterEventStory _masterEventStory = null;
        public MasterEventStory MasterEventStory
        {
            get
            {
                LoadMasterEventStory();
                return _masterEventStory;
            }
        }

        /// <summary>
        /// Filled from m_event_story_part.tsv.
        /// </summary>
        private MasterEventStoryPart _masterEventStoryPart = null;
        public MasterEventStoryPart MasterEventStoryPart
        {
            get
            {
                LoadMasterEventStoryPart();
                return _masterEventStoryPart;
            }
        }

        /// <summary>
        /// Filled from m_event_story_chapter.tsv.
        /// </summary>
        private MasterEventStoryChapter _masterEventStoryChapter = null;
        public MasterEventStoryChapter MasterEventStoryChapter
        {
            get
            {
                LoadMasterEventStoryChapter();
                return _masterEventStoryChapter;
            }
        }

        /// <summary>
        /// Filled from m_event_story_episode.tsv.
        /// </summary>
        private MasterEventStoryEpisode _masterEventStoryEpisode = null;
        public MasterEventStoryEpisode MasterEventStoryEpisode
        {
            get
            {
                LoadMasterEventStoryEpisode();
                return _masterEventStoryEpisode;
            }
        }
        /// <summary>
        /// Filled from m_formation.tsv.
        /// </summary>
        private MasterFormation _masterFormation = null;
        public MasterFormation MasterFormation
        {
            get
            {
                LoadMasterFormation();
                return _masterFormation;
            }
        }
        /// <summary>
        /// Filled from m_formation_param.tsv.
        /// </summary>
        private MasterFormationParam _masterFormationParam = null;
        public MasterFormationParam MasterFormationParam
        {
            get
            {
                LoadMasterFormationParam();
                return _masterFormationParam;
            }
        }
        /// <summary>
        /// Filled from m_formation_position.tsv.
        /// </summary>
        private MasterFormationPosition _masterFormationPosition = null;
        public MasterFormationPosition MasterFormationPosition
        {
            get
            {
                LoadMasterFormationPosition();
                return _masterFormationPosition;
            }
        }
        /// <summary>
        /// Filled from m_item.tsv.
        /// </summary>
        private MasterItem _masterItem = null; 
        public MasterItem MasterItem
        {
            get
            {
                LoadMasterItem();
                return _masterItem;
            }
        }
        /// <summary>
        /// Filled from m_allavo_map_chara2.tsv or m_allavo_map_chara.tsv, picked by
        /// GlobalData.Instance.IsNewAllavoMap() when first loaded.
        /// </summary>
        private MasterAllavoMapChara _masterAllavoMapChara = null;
        public MasterAllavoMapChara MasterAllavoMapChara
        {
            get
            {
                LoadMasterAllavoMapChara();
                return _masterAllavoMapChara;
            }
        }
        /// <summary>
        /// Filled from m_allavo_map_costume2.tsv or m_allavo_map_costume.tsv, picked by the same
        /// flag as MasterAllavoMapChara.
        /// </summary>
        private MasterAllavoMapCostume _masterAllavoMapCostume = null;
        public MasterAllavoMapCostume MasterAllavoMapCostume
        {
            get
            {
                LoadMasterAllavoMapCostume();
                return _masterAllavoMapCostume;
            }
        }
        /// <summary>
        /// Filled from m_scenario.tsv.
        /// </summary>
        private MasterScenario _masterScenario = null;
        public MasterScenario MasterScenario
        {
            get
            {
                LoadMasterScenario();
                return _masterScenario;
            }
        }
        /// <summary>
        /// Filled from m_scenario_cg.tsv.
        /// </summary>
        private MasterScenarioCG _masterScenarioCG = null;
        public MasterScenarioCG MasterScenarioCG
        {
            get
            {
                LoadMasterScenarioCG();
                return _masterScenarioCG;
            }
        }
        /// <summary>
        /// Filled from m_skill.tsv.
        /// </summary>
        private MasterSkill _masterSkill = null;
        public MasterSkill MasterSkill
        {
            get
            {
                LoadMasterSkill();
                return _masterSkill;
            }
        }
        /// <summary>
        /// Filled from m_tutorial_message.tsv.
        /// </summary>
        private MasterTutorialMessage _masterTutorialMessage = null;
        public MasterTutorialMessage MasterTutorialMessage
        {
            get
            {
                LoadMasterTutorialMessage();
                return _masterTutorialMessage;
            }
        }
        /// <summary>
        /// Filled from m_tutorial_progress.tsv.
        /// </summary>
        private MasterTutorialProgress _masterTutorialProgress = null;
        public MasterTutorialProgress MasterTutorialProgress
        {
            get
            {
                LoadMasterTutorialProgress();
                return _masterTutorialProgress;
            }
        }
        /// <summary>
        /// Filled from m_user_rank.tsv.
        /// </summary>
        private MasterUserRank _masterUserRank = null;
        public MasterUserRank MasterUserRank
        {
            get
            {
                LoadMasterUserRank();
                return _masterUserRank;
            }
        }
        /// <summary>
        /// Filled from m_story.tsv.
        /// </summary>
        private MasterStory _masterStory = null;
        public MasterStory MasterStory
        {
            get
            {
                LoadMasterStory();
                return _masterStory;
            }
        }
        /// <summary>
        /// Filled from m_story_part.tsv.
        /// </summary>
        private MasterStoryPart _masterStoryPart = null;
        public MasterStoryPart MasterStoryPart
        {
            get
            {
                LoadMasterStoryPart();
                return _masterStoryPart;
            }
        }
        /// <summary>
        /// Filled from m_story_chapter.tsv.
        /// </summary>
        private MasterStoryChapter _masterStoryChapter = null;
        public MasterStoryChapter MasterStoryChapter
        {
            get
            {
                LoadMasterStoryChapter();
                return _masterStoryChapter;
            }
        }
        /// <summary>
        /// Filled from m_story_episode.tsv.
        /// </summary>
        private MasterStoryEpisode _masterStoryEpisode = null;
        public MasterStoryEpisode MasterStoryEpisode
        {
            get
            {
                LoadMasterStoryEpisode();
                return _masterStoryEpisode;
            }
        }
        /// <summary>
        /// Filled from m_tips.tsv only when that file exists; otherwise it stays null.
        /// </summary>
        private MasterTips _masterTips = null;
        public MasterTips MasterTips
        {
            get
            {
                // Unlike the other getters, this one can return null. If m_tips.tsv is absent the
                // loader leaves the field unset, so callers must handle null, and every later read
                // checks for the file again.
                LoadMasterTips();
                return _masterTips;
            }
        }
        /// <summary>
        /// The four cut-in fields share the MasterSoccerCutInText type and differ only in their
        /// source file; this one is filled from m_soccer_cutin_text_start.tsv.
        /// </summary>
        private MasterSoccerCutInText _masterSoccerCutInTextStart = null;
        public MasterSoccerCutInText MasterSoccerCutInTextStart
        {
            get
            {
                LoadMasterSoccerCutInTextStart();
                return _masterSoccerCutInTextStart;
            }
        }

        /// <summary>
        /// Filled from m_soccer_cutin_text_win.tsv.
        /// </summary>
        private MasterSoccerCutInText _masterSoccerCutInTextWin = null;
        public MasterSoccerCutInText MasterSoccerCutInTextWin
        {
            get
            {
                LoadMasterSoccerCutInTextWin();
                return _masterSoccerCutInTextWin;
            }
        }

        /// <summary>
        /// Filled from m_soccer_cutin_text_lose.tsv.
        /// </summary>
        private MasterSoccerCutInText _masterSoccerCutInTextLose = null;
        public MasterSoccerCutInText MasterSoccerCutInTextLose
        {
            get
            {
                LoadMasterSoccerCutInTextLose();
                return _masterSoccerCutInTextLose;
            }
        }

        /// <summary>
        /// Filled from m_soccer_cutin_text_draw.tsv.
        /// </summary>
        private MasterSoccerCutInText _masterSoccerCutInTextDraw = null;
        public MasterSoccerCutInText MasterSoccerCutInTextDraw
        {
            get
            {
                LoadMasterSoccerCutInTextDraw();
                return _masterSoccerCutInTextDraw;
            }
        }

        /// <summary>
        /// Filled from m_soccer_game_defense_position.tsv, a file name without the word ball used
        /// in the field and property names.
        /// </summary>
        private MasterSoccerGameDefenseBallPosition _masterSoccerGameDefenseBallPosition = null;
        public MasterSoccerGameDefenseBallPosition MasterSoccerGameDefenseBallPosition
        {
            get
            {
                LoadMasterSoccerGameDefenseBallPosition();
                return _masterSoccerGameDefenseBallPosition;
            }
        }

        /// <summary>
        /// Filled from m_soccer_game_dribble_position.tsv.
        /// </summary>
        private MasterSoccerGameDribblePosition _masterSoccerGameDribblePosition = null;
        public MasterSoccerGameDribblePosition MasterSoccerGameDribblePosition
        {
            get
            {
                LoadMasterSoccerGameDribblePosition();
                return _masterSoccerGameDribblePosition;
            }
        }

        /// <summary>
        /// Filled from m_soccer_game_pass_position.tsv.
        /// </summary>
        private MasterSoccerGamePassPosition _masterSoccerGamePassPosition = null;
        /// <summary>
        /// Exposed as MasterSoccerPassPosition, without the Game part that the field, type and
        /// loader names carry, so callers use this shorter name.
        /// </summary>
        public MasterSoccerGamePassPosition MasterSoccerPassPosition
        {
            get
            {
                LoadMasterSoccerGamePassPosition();
                return _masterSoccerGamePassPosition;
            }
        }

        /// <summary>
        /// Filled from m_soccer_result_comment.tsv.
        /// </summary>
        private MasterSoccerResultComment _masterSoccerResultComment = null;
        public MasterSoccerResultComment MasterSoccerResultComment
        {
            get
            {
                LoadMasterSoccerResultComment();
                return _masterSoccerResultComment;
            }
        }
        /// <summary>
        /// Filled from m_soccer_result_comment_status.tsv.
        /// </summary>
        private MasterSoccerResultCommentStatus _masterSoccerResultCommentStatus = null;
        public MasterSoccerResultCommentStatus MasterSoccerResultCommentStatus
        {
            get
            {
                LoadMasterSoccerResultCommentStatus();
                return _masterSoccerResultCommentStatus;
            }
        }
        /// <summary>
        /// Filled from m_manga_performance.tsv.
        /// </summary>
        private MasterMangaPerformance _masterMangaPerformance = null;
        public MasterMangaPerformance MasterMangaPerformance
        {
            get
            {
                LoadMasterMangaPerformance();
                return _masterMangaPerformance;
            }
        }
        /// <summary>
        /// Filled from m_waza.tsv.
        /// </summary>
        private MasterWaza _masterWaza = null;
        public MasterWaza MasterWaza
        {
            get
            {
                LoadMasterWaza();
                return _masterWaza;
            }
        }

        /// <summary>
        /// Filled from m_recovery_item.tsv.
        /// </summary>
        private MasterRecoveryItem _masterRecoveryItem = null;
        public MasterRecoveryItem MasterRecoveryItem
        {
            get
            {
                LoadMasterRecoveryItem();
                return _masterRecoveryItem;
            }
        }

        /// <summary>
        /// Filled from m_key_item.tsv.
        /// </summary>
        private MasterKeyItem _masterKeyItem = null;
        public MasterKeyItem MasterKeyItem
        {
            get
            {
                LoadMasterKeyItem();
                return _masterKeyItem;
            }
        }
        
        /// <summary>
        /// Filled from m_strategy.tsv.
        /// </summary>
        private MasterStrategy _masterStrategy = null;
        public MasterStrategy MasterStrategy
        {
            get
            {
                LoadMasterStrategy();
                return _masterStrategy;
            }
        }
        /// <summary>
        /// Filled from m_voice.tsv.
        /// </summary>
        private MasterVoice _masterVoice = null;
        public MasterVoice MasterVoice
        {
            get
            {
                LoadMasterVoice();
                return _masterVoice;
            }
        }

        /// <summary>
        /// Filled from m_room_item.tsv.
        /// </summary>
        private MasterRoomItem _masterRoomItem = null;

        public MasterRoomItem MasterRoomItem
        {
            get
            {
                LoadMasterRoomItem();
                return _masterRoomItem;
            }
        }

        /// <summary>
        /// Filled from m_room_chara_serif.tsv.
        /// </summary>
        private MasterRoomCharaSerif _masterRoomCharaSerif = null;
        public MasterRoomCharaSerif MasterRoomCharaSerif
        {
            get
            {
                LoadMasterRoomCharaSerif();
                return _masterRoomCharaSerif;
            }
        }

        /// <summary>
        /// Filled from m_soccer_game_enemy_chara.tsv.
        /// </summary>
        private MasterSoccerGameEnemyChara _masterSoccerGameEnemyChara = null;
        public MasterSoccerGameEnemyChara MasterSoccerGameEnemyChara
        {
            get
            {
                LoadMasterSoccerGameEnemyChara();
                return _masterSoccerGameEnemyChara;
            }
        }

        /// <summary>
        /// Filled from m_soccer_game_enemy_team.tsv.
        /// </summary>
        private MasterSoccerGameEnemyTeam _masterSoccerGameEnemyTeam = null;
        public MasterSoccerGameEnemyTeam MasterSoccerGameEnemyTeam
        {
            get
            {
                LoadMasterSoccerGameEnemyTeam();
                return _masterSoccerGameEnemyTeam;
            }
        }

        /// <summary>
        /// Loads nothing. Each table is loaded on demand by its property or by an explicit Load
        /// call, so there is no startup order to keep.
        /// </summary>
        public void Startup()
        {
        }

        /// <summary>
        /// Drops every cached table so the next property read or Load call reads its file again.
        /// This is how updated files, a different EventMap event or a changed IsNewAllavoMap result
        /// take effect. A table added to this class needs its field cleared here as well, or it
        /// keeps serving the data from its first load.
        /// </summary>
        public void Cleanup()
        {
            _masterAdvFacePos = null;
            _masterChallenge = null;
            _masterChallengeText = null;
            _masterChara = null;
            _masterClubroomCharaSerif = null;
            _masterCharaProfile = null;
            _masterCostume = null;
            _masterCostumeAllavoRate = null;
            _masterCueDataBGM = null;
            _masterCueDataSE = null;
            _masterCueDataVOICE = null;
            _masterEmblem = null;
            _masterEnemyChara = null;
            _masterEnemyTeam = null;
            _masterEventMap = null;
            _masterEventStory = null;
            _masterEventStoryPart = null;
            _masterEventStoryChapter = null;
            _masterEventStoryEpisode = null;
            _masterFormation = null;
            _masterFormationParam = null;
            _masterFormationPosition = null;
            _masterItem = null;
            _masterAllavoMapChara = null;
            _masterAllavoMapCostume = null;
            _masterScenario = null;
            _masterScenarioCG = null;
            _masterSkill = null;
            _masterTutorialMessage = null;
            _masterTutorialProgress = null;
            _masterUserRank = null;
            _masterStory = null;
            _masterStoryPart = null;
            _masterStoryChapter = null;
            _masterStoryEpisode = null;
            _masterTips = null;
            _masterSoccerCutInTextStart = null;
            _masterSoccerCutInTextWin = null;
            _masterSoccerCutInTextLose = null;
            _masterSoccerCutInTextDraw = null;
            _masterSoccerGameDefenseBallPosition = null;
            _masterSoccerGameDribblePosition = null;
            _masterSoccerGamePassPosition = null;
            _masterSoccerResultComment = null;
            _masterSoccerResultCommentStatus = null;
            _masterWaza = null;
            _masterRecoveryItem = null;
            _masterKeyItem = null;
            _masterMangaPerformance = null;
            _masterStrategy = null;
            _masterVoice = null;
            _masterRoomItem = null;
            _masterRoomCharaSerif = null;
            _masterSoccerGameEnemyChara = null;
            _masterSoccerGameEnemyTeam = null;
        }

        /// <summary>
        /// Load methods are public so callers can warm a table before first use, for example by
        /// passing them to EntryThreadLoadMasters. Each one does nothing once its field is set.
        /// </summary>
        public void LoadMasterAdvFacePos()
        {
            // Null is the only not-loaded marker, so each table is parsed at most once between
            // Cleanups.
            if (_masterAdvFacePos != null)
            {
                return;
            }

            // The LocalFileManager instance is fetched fresh on each load; nothing in this class
            // holds on to it.
            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            // The whole file is read into one string before parsing, and turning that text into
            // rows is left entirely to the table's constructor.
            string strMaster = localFile.readFileString(MasterDataPath + "m_adv_face_pos.tsv");
            // The field is assigned only after the constructor returns. If the constructor throws,
            // the field stays null and the next access tries the load again.
            _masterAdvFacePos = new MasterAdvFacePos(strMaster);
        }

        public void LoadMasterChallenge()
        {
            if (_masterChallenge != null)
            {
                return;
            }

            // Every loader follows the guard, read and construct steps of LoadMasterAdvFacePos.
            // Only the file name and table type change, and no loader calls another, so tables can
            // be loaded in any order.
            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_challenge.tsv");
            _masterChallenge = new MasterChallenge(strMaster);
        }

        public void LoadMasterChallengeText()
        {
            if (_masterChallengeText != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_challenge_text.tsv");
            _masterChallengeText = new MasterChallengeText(strMaster);
        }

        public void LoadMasterChara()
        {
            if (_masterChara != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_chara.tsv");
            _masterChara = new MasterChara(strMaster);
        }

        public void LoadMasterCharaProfile()
        {
            if (_masterCharaProfile != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_chara_profile.tsv");
            _masterCharaProfile = new MasterCharaProfile(strMaster);
        }

        public void LoadMasterClubroomCharaSerif()
        {
            if (_masterClubroomCharaSerif != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_clubroom_chara_serif.tsv");
            _masterClubroomCharaSerif = new MasterClubroomCharaSerif(strMaster);
        }

        public void LoadMasterCostume()
        {
            if (_masterCostume != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_costume.tsv");
            _masterCostume = new MasterCostume(strMaster);
        }

        public void LoadMasterCostumeAllavoRate()
        {
            if (_masterCostumeAllavoRate != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_costume_allavo_rate.tsv");
            _masterCostumeAllavoRate = new MasterCostumeAllavoRate(strMaster);
        }
        public void LoadMasterCueDataBGM()
        {
            if (_masterCueDataBGM != null)
            {
                return;
            }

            // The BGM, SE and VOICE cue tables are separate types with separate files, and each is
            // cached and cleared on its own.
            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_cuedata_bgm.tsv");
            _masterCueDataBGM = new MasterCueDataBGM(strMaster);
        }

        public void LoadMasterCueDataSE()
        {
            if (_masterCueDataSE != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_cuedata_se.tsv");
            _masterCueDataSE = new MasterCueDataSE(strMaster);
        }

        public void LoadMasterCueDataVOICE()
        {
            if (_masterCueDataVOICE != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_cuedata_voice.tsv");
            _masterCueDataVOICE = new MasterCueDataVOICE(strMaster);
        }

        public void LoadMasterEmblem()
        {
            if (_masterEmblem != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_emblem.tsv");
            _masterEmblem = new MasterEmblem(strMaster);
        }

        public void LoadMasterEnemyChara()
        {
            if (_masterEnemyChara != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_enemy_chara.tsv");
            _masterEnemyChara = new MasterEnemyChara(strMaster);
        }

        public void LoadMasterEnemyTeam()
        {
            if (_masterEnemyTeam != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_enemy_team.tsv");
            _masterEnemyTeam = new MasterEnemyTeam(strMaster);
        }

        public void LoadMasterEventMap()
        {
            if (_masterEventMap != null)
            {
                return;
            }

            // Asks the event list in GlobalData for the event of type EventMap. The lookup has to
            // find one, because EventId is read from the result with no check.
            MasterEvent eventMap = GlobalData.Instance.MasterEventList.GetEventByEventType(Domain.Event.EventType.EventMap);
            // Pads the event id to at least three digits: EventId 7 gives m_ev007_map.tsv, 42
            // gives m_ev042_map.tsv, and 1234 gives m_ev1234_map.tsv, since D3 only pads and never
            // cuts digits.
            string masterFilePath = string.Format("m_ev{0:D3}_map.tsv", eventMap.EventId);
            
            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + masterFilePath);
            // Cached like the other tables, so the event picked on first load stays in use until
            // Cleanup.
            _masterEventMap = new MasterEventMap(strMaster);
        }

        public void LoadMasterEventStory()
        {
            if (_masterEventStory != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            // The event story tables form a set parallel to the main story tables (m_story*.tsv),
            // with their own files and fields.
            string strMaster = localFile.readFileString(MasterDataPath + "m_event_story.tsv");
            _masterEventStory = new MasterEventStory(strMaster);
        }

        public void LoadMasterEventStoryPart()
        {
            if (_masterEventStoryPart != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_event_story_part.tsv");
            _masterEventStoryPart = new MasterEventStoryPart(strMaster);
        }

        public void LoadMasterEventStoryChapter()
        {
            if (_masterEventStoryChapter != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_event_story_chapter.tsv");
            _masterEventStoryChapter = new MasterEventStoryChapter(strMaster);
        }

        public void LoadMasterEventStoryEpisode()
        {
            if (_masterEventStoryEpisode != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_event_story_episode.tsv");
            _masterEventStoryEpisode = new MasterEventStoryEpisode(strMaster);
        }

        public void LoadMasterFormation()
        {
            if (_masterFormation != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_formation.tsv");
            // The formation, formation param and formation position tables load independently;
            // reading one does not load the others.
            _masterFormation = new MasterFormation(strMaster);
        }

        public void LoadMasterFormationParam()
        {
            if (_masterFormationParam != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_formation_param.tsv");
            _masterFormationParam = new MasterFormationParam(strMaster);
        }

        public void LoadMasterFormationPosition()
        {
            if (_masterFormationPosition != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_formation_position.tsv");
            _masterFormationPosition = new MasterFormationPosition(strMaster);
        }

        public void LoadMasterScenario()
        {
            if (_masterScenario != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_scenario.tsv");
            _masterScenario = new MasterScenario(strMaster);
        }

        public void LoadMasterScenarioCG()
        {
            if (_masterScenarioCG != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_scenario_cg.tsv");
            _masterScenarioCG = new MasterScenarioCG(strMaster);
        }

        public void LoadMasterSkill()
        {
            if (_masterSkill != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_skill.tsv");
            _masterSkill = new MasterSkill(strMaster);
        }

        public void LoadMasterTutorialMessage()
        {
            if (_masterTutorialMessage != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_tutorial_message.tsv");
            _masterTutorialMessage = new MasterTutorialMessage(strMaster);
        }

        public void LoadMasterTutorialProgress()
        {
            if (_masterTutorialProgress != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_tutorial_progress.tsv");
            _masterTutorialProgress = new MasterTutorialProgress(strMaster);
        }

        public void LoadMasterUserRank()
        {
            if (_masterUserRank != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_user_rank.tsv");
            _masterUserRank = new MasterUserRank(strMaster);
        }

        public void LoadMasterStory()
        {
            if (_masterStory != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_story.tsv");
            _masterStory = new MasterStory(strMaster);
        }

        public void LoadMasterStoryPart()
        {
            if (_masterStoryPart != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_story_part.tsv");
            _masterStoryPart = new MasterStoryPart(strMaster);
        }

        public void LoadMasterStoryChapter()
        {
            if (_masterStoryChapter != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_story_chapter.tsv");
            _masterStoryChapter = new MasterStoryChapter(strMaster);
        }

        public void LoadMasterStoryEpisode()
        {
            if (_masterStoryEpisode != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_story_episode.tsv");
            _masterStoryEpisode = new MasterStoryEpisode(strMaster);
        }

        public void LoadMasterTips()
        {
            if (_masterTips != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            // Checks for the file first, so the constructor runs only when the file is present.
            // With no file the method returns without setting anything, and because the field is
            // still null the check repeats on every later call.
            if (localFile.isFile(MasterDataPath + "m_tips.tsv"))
            {
                string strMaster = localFile.readFileString(MasterDataPath + "m_tips.tsv");
                _masterTips = new MasterTips(strMaster);
            }
        }
        public void LoadMasterAllavoMapChara()
        {
            if (_masterAllavoMapChara != null)
            {
                return;
            }

            // The flag is read once per load: when IsNewAllavoMap() is true the table comes from
            // m_allavo_map_chara2.tsv, otherwise from m_allavo_map_chara.tsv. A change to the flag
            // after loading takes effect only after Cleanup.
            string strFile = GlobalData.Instance.IsNewAllavoMap() ? "m_allavo_map_chara2.tsv" : "m_allavo_map_chara.tsv";
            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + strFile);
            _masterAllavoMapChara = new MasterAllavoMapChara(strMaster);
        }

        public void LoadMasterAllavoMapCostume()
        {
            if (_masterAllavoMapCostume != null)
            {
                return;
            }

            // Reads the same flag as LoadMasterAllavoMapChara, but at its own load time. If the
            // flag changes between the two loads, the character and costume tables come from
            // different file sets.
            string strFile = GlobalData.Instance.IsNewAllavoMap() ? "m_allavo_map_costume2.tsv" : "m_allavo_map_costume.tsv";
            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + strFile);
            _masterAllavoMapCostume = new MasterAllavoMapCostume(strMaster);
        }

        public void LoadMasterSoccerCutInTextStart()
        {
            if (_masterSoccerCutInTextStart != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_soccer_cutin_text_start.tsv");
            // Each of the four cut-in loaders builds its own MasterSoccerCutInText instance from
            // its own file, so the start, win, lose and draw texts never share one object.
            _masterSoccerCutInTextStart = new MasterSoccerCutInText(strMaster);
        }

        public void LoadMasterSoccerCutInTextWin()
        {
            if (_masterSoccerCutInTextWin != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_soccer_cutin_text_win.tsv");
            _masterSoccerCutInTextWin = new MasterSoccerCutInText(strMaster);
        }

        public void LoadMasterSoccerCutInTextLose()
        {
            if (_masterSoccerCutInTextLose != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_soccer_cutin_text_lose.tsv");
            _masterSoccerCutInTextLose = new MasterSoccerCutInText(strMaster);
        }

        public void LoadMasterSoccerCutInTextDraw()
        {
            if (_masterSoccerCutInTextDraw != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_soccer_cutin_text_draw.tsv");
            _masterSoccerCutInTextDraw = new MasterSoccerCutInText(strMaster);
        }

        public void LoadMasterSoccerGameDribblePosition()
        {
            if (_masterSoccerGameDribblePosition != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_soccer_game_dribble_position.tsv");
            _masterSoccerGameDribblePosition = new MasterSoccerGameDribblePosition(strMaster);
        }

        public void LoadMasterSoccerGamePassPosition()
        {
            if (_masterSoccerGamePassPosition != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_soccer_game_pass_position.tsv");
            _masterSoccerGamePassPosition = new MasterSoccerGamePassPosition(strMaster);
        }

        public void LoadMasterSoccerGameDefenseBallPosition()
        {
            if (_masterSoccerGameDefenseBallPosition != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_soccer_game_defense_position.tsv");
            // The file name here is m_soccer_game_defense_position.tsv. Renaming the field,
            // property or loader does not rename the file, so this string has to match the file on
            // disk on its own.
            _masterSoccerGameDefenseBallPosition = new MasterSoccerGameDefenseBallPosition(strMaster);
        }

        public void LoadMasterSoccerResultComment()
        {
            if (_masterSoccerResultComment != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_soccer_result_comment.tsv");
            _masterSoccerResultComment = new MasterSoccerResultComment(strMaster);
        }

        public void LoadMasterSoccerResultCommentStatus()
        {
            if (_masterSoccerResultCommentStatus != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_soccer_result_comment_status.tsv");
            _masterSoccerResultCommentStatus = new MasterSoccerResultCommentStatus(strMaster);
        }

        public void LoadMasterWaza()
        {
            if (_masterWaza != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_waza.tsv");
            _masterWaza = new MasterWaza(strMaster);
        }

        public void LoadMasterRecoveryItem()
        {
            if (_masterRecoveryItem != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_recovery_item.tsv");
            _masterRecoveryItem = new MasterRecoveryItem(strMaster);
        }

        public void LoadMasterKeyItem()
        {
            if (_masterKeyItem != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_key_item.tsv");
            _masterKeyItem = new MasterKeyItem(strMaster);
        }

        public void LoadMasterItem()
        {
            if (_masterItem != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_item.tsv");
            // m_item.tsv is a separate table from m_recovery_item.tsv and m_key_item.tsv; each has
            // its own field, loader and entry in Cleanup.
            _masterItem = new MasterItem(strMaster);
        }

        public void LoadMasterMangaPerformance()
        {
            if (_masterMangaPerformance != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_manga_performance.tsv");
            _masterMangaPerformance = new MasterMangaPerformance(strMaster);
        }

        public void LoadMasterStrategy()
        {
            if (_masterStrategy != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_strategy.tsv");
            _masterStrategy = new MasterStrategy(strMaster);
        }

        public void LoadMasterVoice()
        {
            if (_masterVoice != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_voice.tsv");
            _masterVoice = new MasterVoice(strMaster);
        }

        public void LoadMasterRoomItem()
        {
            if (_masterRoomItem != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_room_item.tsv");
            _masterRoomItem = new MasterRoomItem(strMaster);
        }

        public void LoadMasterRoomCharaSerif()
        {
            if (_masterRoomCharaSerif != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_room_chara_serif.tsv");
            _masterRoomCharaSerif = new MasterRoomCharaSerif(strMaster);
        }

        public void LoadMasterSoccerGameEnemyChara()
        {
            if (_masterSoccerGameEnemyChara != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_soccer_game_enemy_chara.tsv");
            // The soccer game enemy tables are separate from m_enemy_chara.tsv and
            // m_enemy_team.tsv, with their own files and types.
            _masterSoccerGameEnemyChara = new MasterSoccerGameEnemyChara(strMaster);
        }

        public void LoadMasterSoccerGameEnemyTeam()
        {
            if (_masterSoccerGameEnemyTeam != null)
            {
                return;
            }

            LocalFileManager localFile = Singleton<LocalFileManager>.Instance;
            string strMaster = localFile.readFileString(MasterDataPath + "m_soccer_game_enemy_team.tsv");
            _masterSoccerGameEnemyTeam = new MasterSoccerGameEnemyTeam(strMaster);
        }

        /// <summary>
        /// Queues a batch of loads with ThreadManager. The first delegate runs each action in
        /// threadFunctions in list order, and the second calls threadEndCallBack. Any parameterless
        /// void method fits UnityAction, so a caller can pass loaders such as LoadMasterChara
        /// directly. belong is passed through to ThreadManager unchanged.
        /// </summary>
        public void EntryThreadLoadMasters(MonoBehaviour belong, UnityAction threadEndCallBack, List<UnityAction> threadFunctions)
        {
            // The lambdas capture the list reference, not a copy, so the actions executed are
            // whatever the list holds when the first delegate runs.
            ThreadManager.EntryThread(belong, task =>
            {
                // Count is read on every pass. An exception from one action ends the loop, so
                // later actions in the list are not run by this delegate.
                for (int i = 0; i < threadFunctions.Count; i++)
                {
                    threadFunctions[i]();
                }
            }, task =>
            {
                // The callback receives no information about which loads ran. Afterwards, the
                // properties of loaders that finished return their cached tables without reading
                // the files again.
                threadEndCallBack();
            });
        }
    }
}
