/*
 * Prepares and plays the cut-in views for one side of the battle: a single strategy view plus
 * arrays of skill and waza views. InitStrategy fills the strategy view at once. InitSkill and
 * InitWaza start coroutines that walk the manager's data lists, wait for each character costume
 * image and fill the views in order. They also count how many views were filled for each param
 * type (1 shoot, 2 dribble, 3 pass, 4 defense). IsLoadEndAll turns true once both coroutines
 * finish. The StartCutIn methods play the views matching a param type with a 0.1 s stagger and
 * return the added delay for the caller's wait.
 */
using Allavo.Data.Master;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Strategy;
using Allavo.Infrastructure.WebAPI.Soccer;
using System.Collections;
using UnityEngine;
using Allavo.Core;

namespace Allavo.View.SoccerLoad2
{
    /// <summary>
    /// サッカーバトルロード演出の戦法・技カットイン群を管理するクラス
    /// </summary>
    public class SoccerLoad2CutInGroupController : MonoBehaviour
    {
        [SerializeField] private SoccerLoad2CutInView _strategyCutInView;
        [SerializeField] private SoccerLoad2CutInView[] _skillCutInView;
        [SerializeField] private SoccerLoad2CutInView[] _wazaCutInView;

        /// <summary>
        /// Bar colors for the strategy cut-in, one per param type; they can be edited in the
        /// Inspector.
        /// </summary>
        [SerializeField] private Color _paramShootColor = Color.red;
        [SerializeField] private Color _paramDribbleColor = Color.green;
        [SerializeField] private Color _paramPassColor = Color.cyan;
        [SerializeField] private Color _paramDefenseColor = Color.blue;

        /// <summary>
        /// Number of data groups in the most recently loaded skill and waza lists, including groups
        /// skipped once the views ran out.
        /// </summary>
        private int _skillUseTypeNum;
        private int _wazaUseTypeNum;

        private bool _isLoadEndSkillData = false;
        private bool _isLoadEndWazaData = false;
        public bool IsLoadEndAll { get { return ( _isLoadEndSkillData && _isLoadEndWazaData ); } }
        
        /// <summary>
        /// Number of views filled per param type, passed to each played cut-in as its total count.
        /// These counters are only ever incremented, so loading twice adds to the earlier counts.
        /// </summary>
        private int _shootSkillNum;
        private int _dribbleSkillNum;
        private int _passSkillNum;
        private int _defenseSkillNum;
        
        private int _shootWazaNum;
        private int _dribbleWazaNum;
        private int _passWazaNum;
        private int _defenseWazaNum;

        /// <summary>
        /// 戦法初期化
        /// </summary>
        public void InitStrategy( bool isUser, SoccerLoad2GameDataManager gameDataManager )
        {
            SoccerEndSkillDataResponse strategyData = gameDataManager.GetStrategyData( isUser );
            Strategy strategy = GlobalData.Instance.Strategy;

            // Only the param type depends on isUser; the strategy name and rate come from
            // GlobalData.Instance.Strategy. A param type outside 1 to 4 leaves both texts empty
            // and the bar white.
            int paramType = gameDataManager.GetParamType( isUser, strategyData.paramType );
            string paramName = string.Empty;
            string paramInfo = string.Empty;
            Color barColor = Color.white;
            switch ( paramType )
            {
                case 1:
                    // シュート
                    MasterStrategyRecord masterStrategy = Amazing.Singleton<MasterDataManager>.Instance.MasterStrategy.Find( (int)MasterStrategyType.Shoot, strategy.StrategyShoot );
                    paramName = string.Format( "{0}", masterStrategy.name );

                    // With a rate of 20, this produces (シュート値20%UP).
                    paramInfo = string.Format( "(シュート値{0}%UP)", strategy.StrategyShootRate );
                    barColor = _paramShootColor;
                    break;
                case 2:
                    // ドリブル
                    masterStrategy = Amazing.Singleton<MasterDataManager>.Instance.MasterStrategy.Find( (int)MasterStrategyType.Dribble, strategy.StrategyDribble );
                    paramName = string.Format( "{0}", masterStrategy.name );

                    paramInfo = string.Format( "(ドリブル値{0}%UP)", strategy.StrategyDribbleRate );
                    barColor = _paramDribbleColor;
                    break;
                case 3:
                    // パス
                    masterStrategy = Amazing.Singleton<MasterDataManager>.Instance.MasterStrategy.Find( (int)MasterStrategyType.Pass, strategy.StrategyPass );
                    paramName = string.Format( "{0}", masterStrategy.name );

                    paramInfo = string.Format( "(パス値{0}%UP)", strategy.StrategyPassRate );
                    barColor = _paramPassColor;
                    break;
                case 4:
                    // ディフェンス
                    masterStrategy = Amazing.Singleton<MasterDataManager>.Instance.MasterStrategy.Find( (int)MasterStrategyType.Defense, strategy.StrategyDefense );
                    paramName = string.Format( "{0}", masterStrategy.name );

                    paramInfo = string.Format( "(ディフェンス値{0}%UP)", strategy.StrategyDefenseRate );
                    barColor = _paramDefenseColor;
                    break;
            }

            _strategyCutInView.SetupStrategy( barColor, paramName, paramInfo, paramType );
        }
        
        /// <summary>
        /// 技初期化
        /// </summary>
        public void InitSkill( bool isUser, SoccerLoad2GameDataManager gameDataManager )
        {
            StartCoroutine( LoadSkillData( isUser, gameDataManager ) );
        }

        private IEnumerator LoadSkillData( bool isUser, SoccerLoad2GameDataManager gameDataManager )
        {
            // Skill groups, taken in list order, fill the view slots one by one until every slot
            // is used, and any extra characters are dropped. For example, with 3 views and groups
            // shoot (2 characters) then pass (2 characters), views 0 and 1 get shoot, view 2 gets
            // pass and the last character is skipped. The counts end as shoot 2 and pass 1.
            var skillDataList = gameDataManager.GetSkillDataList( isUser );

            int viewNum = _skillCutInView.Length;
            _skillUseTypeNum = skillDataList.Count;
            int viewIndex = 0;
            for ( int i = 0; _skillUseTypeNum > i; i++ )
            {
                SoccerEndSkillDataResponse skillData = skillDataList[i];
                int paramType = gameDataManager.GetParamType( isUser, skillData.paramType );

                int skillUseCharaNum = skillData.charaDataList.Count;
                for ( int charaIndex = 0; charaIndex < skillUseCharaNum && viewIndex < viewNum; charaIndex++ )
                {
                    var charaData = skillData.charaDataList[charaIndex];
                    int charaId = charaData.charaId;
                    int skillId = charaData.skillId;

                    Domain.Chara.Chara chara = GlobalData.Instance.CharaList.GetChara( charaId );
                    Domain.Chara.Costume costume = chara.Costume;

                    Sprite imageSprite = null;
                    // The callback sets imageSprite, and the loop below waits one frame at a time
                    // until it is non-null, so images load one after another. If no sprite ever
                    // arrives, the coroutine never finishes and IsLoadEndAll stays false.
                    GameAssetManager.Instance.LoadCharaCostumeImage( charaId, costume.Month, costume.No, (sprite) => { imageSprite = sprite; } );

                    Domain.Chara.Skill skill = GlobalData.Instance.SkillList.GetSkill( skillId );

                    while ( imageSprite == null )
                    {
                        yield return null;
                    }

                    string skillName = skill.SkillName;
                    string skillInfo = skill.SkillDescription;
                    
                    _skillCutInView[viewIndex].SetupSkill( imageSprite, skillName, skillInfo, paramType );

                    viewIndex++;
                    // A count grows only for a view that was actually filled.
                    switch ( paramType )
                    {
                        case 1:
                            _shootSkillNum++;
                            break;
                        case 2:
                            _dribbleSkillNum++;
                            break;
                        case 3:
                            _passSkillNum++;
                            break;
                        case 4:
                            _defenseSkillNum++;
                            break;
                    }
                }

                // Stops reading groups once the inner loop has filled the last view.
                if ( viewIndex >= viewNum )
                {
                    break;
                }
            }

            // Set only after the loop ends, so IsLoadEndAll waits for every image to load.
            _isLoadEndSkillData = true;
        }
        
        /// <summary>
        /// 技初期化
        /// </summary>
        public void InitWaza( bool isUser, SoccerLoad2GameDataManager gameDataManager )
        {
            StartCoroutine( LoadWazaData( isUser, gameDataManager ) );
        }

        /// <summary>
        /// 技の抽出
        /// </summary>
        private IEnumerator LoadWazaData( bool isUser, SoccerLoad2GameDataManager gameDataManager )
        {
            var wazaDataList = gameDataManager.GetWazaDataList( isUser );

            int viewNum = _wazaCutInView.Length;
            _wazaUseTypeNum = wazaDataList.Count;
            int viewIndex = 0;
            for ( int i = 0; _wazaUseTypeNum > i; i++ )
            {
                SoccerEndSkillDataResponse wazaData = wazaDataList[i];
                int paramType = gameDataManager.GetParamType( isUser, wazaData.paramType );

                int wazaUseCharaNum = wazaData.charaDataList.Count;
                for ( int charaIndex = 0; charaIndex < wazaUseCharaNum && viewIndex < viewNum; charaIndex++ )
                {
                    var charaData = wazaData.charaDataList[charaIndex];
                    int charaId = charaData.charaId;
                    int wazaId = charaData.skillId;

                    Domain.Chara.Chara chara = GlobalData.Instance.CharaList.GetChara( charaId );
                    Domain.Chara.Costume costume = chara.Costume;

                    Sprite imageSprite = null;
                    GameAssetManager.Instance.LoadCharaCostumeImage( charaId, costume.Month, costume.No, (sprite) => { imageSprite = sprite; } );

                    // The name and description start from the character's costume waza, with the
                    // costume's WazaPercent filled into the description.
                    MasterWazaRecord masterWaza = Amazing.Singleton<MasterDataManager>.Instance.MasterWaza.Find( chara.Costume.WazaId );
					string wazaName = masterWaza.Name;
                    string wazaInfo = TextReplacer.WazaDescriotionRemovalTag( masterWaza.Description, chara.Costume.WazaPercent );

                    // When the response names a different waza, the master record for that id and
                    // its own Rate replace the name and description.
                    if ( chara.Costume.WazaId != wazaId )
                    {
                        masterWaza = Amazing.Singleton<MasterDataManager>.Instance.MasterWaza.Find( wazaId );

						wazaName = masterWaza.Name;
                        wazaInfo = TextReplacer.WazaDescriotionRemovalTag( masterWaza.Description, masterWaza.Rate );
					}

                    while ( imageSprite == null )
                    {
                        yield return null;
                    }

                    _wazaCutInView[viewIndex].SetupWaza( imageSprite, wazaName, wazaInfo, paramType );

                    viewIndex++;
                    switch ( paramType )
                    {
                        case 1:
                            _shootWazaNum++;
                            break;
                        case 2:
                            _dribbleWazaNum++;
                            break;
                        case 3:
                            _passWazaNum++;
                            break;
                        case 4:
                            _defenseWazaNum++;
                            break;
                    }
                }

                if ( viewIndex >= viewNum )
                {
                    break;
                }
            }

            _isLoadEndWazaData = true;
        }
        

        /// <summary>
        /// 戦法カットイン再生
        /// </summary>
        public float StartCutInStrategy()
        {
            // Returns 0 in both cases, so the strategy cut-in never lengthens the caller's wait.
            // If the view is not set up, nothing plays.
            if ( _strategyCutInView.IsSetupEnd == false )
            {
                return 0;
            }

            // Played as index 0 of a group of 1.
            _strategyCutInView.PlayCutInAnimation( 0, 1 );

            return 0;
        }

        /// <summary>
        /// 戦法カットインキャンセル再生
        /// </summary>
        public void CancelCutInStrategy()
        {
            _strategyCutInView.CancelCutInAnimation();
        }
        
        /// <summary>
        /// 技カットイン再生
        /// </summary>
        public float StartCutInSkill( int paramType )
        {
            // Total number of views loaded for this param type, passed to each played view.
            int skillNum = GetSkillNum( paramType );

            int index = 0;
            float intervalSeconds = 0.1f;
            float addSeconds = 0;

            int viewNum = _skillCutInView.Length;
            // Matching views get delays of 0, 0.1, 0.2 s and so on. The return value is the sum of
            // these delays, so three matches return 0.3 s.
            for ( int i = 0; i < viewNum; i++ )
            {
                if ( _skillCutInView[i].ParamType == paramType )
                {
                    float waitSeconds = intervalSeconds * index;
                    addSeconds += waitSeconds;

                    StartCoroutine( PlayCutInAnimationDelayCoroutine( _skillCutInView[i], waitSeconds, index, skillNum ) );
                    index++;
                }
            }
            return addSeconds;
        }

        /// <summary>
        /// 技カットインキャンセル再生
        /// </summary>
        public void CancelCutInSkill()
        {
            // Cancels every skill view, whatever its param type.
            int viewNum = _skillCutInView.Length;
            for ( int i = 0; i < viewNum; i++ )
            {
                _skillCutInView[i].CancelCutInAnimation();
            }
        }

        /// <summary>
        /// 技カットイン再生
        /// </summary>
        public float StartCutInWaza( int paramType )
        {
            int skillNum = GetWazaNum( paramType );

            int index = 0;
            float intervalSeconds = 0.1f;
            float addSeconds = 0;

            int viewNum = _wazaCutInView.Length;
            for ( int i = 0; i < viewNum; i++ )
            {
                if ( _wazaCutInView[i].ParamType == paramType )
                {
                    float waitSeconds = intervalSeconds * index;
                    addSeconds += waitSeconds;

                    StartCoroutine( PlayCutInAnimationDelayCoroutine( _wazaCutInView[i], waitSeconds, index, skillNum ) );
                    index++;
                }
            }
            return addSeconds;
        }

        /// <summary>
        /// 技カットインキャンセル再生
        /// </summary>
        public void CancelCutInWaza()
        {
            // Cancels every waza view, whatever its param type.
            int viewNum = _wazaCutInView.Length;
            for ( int i = 0; i < viewNum; i++ )
            {
                _wazaCutInView[i].CancelCutInAnimation();
            }
        }

        private IEnumerator PlayCutInAnimationDelayCoroutine( SoccerLoad2CutInView view, float waitSeconds, int index, int skkillNum )
        {
            // Reserves the view at once, before any delay.
            view.ReserveCutInAnimation();

            // Index 0 skips the wait, so its animation starts inside the StartCoroutine call
            // itself.
            if ( index > 0 )
            {
                yield return new WaitForSeconds( waitSeconds );
            }

            view.PlayCutInAnimation( index, skkillNum );
        }

        /// <summary>
        /// 技の表示数取得
        /// </summary>
        private int GetSkillNum( int paramType )
        {
            // A param type outside 1 to 4 returns 0, so StartCutInSkill passes 0 as the total.
            int skillNum = 0;
            switch ( paramType )
            {
                case 1:
                    skillNum = _shootSkillNum;
                    break;
                case 2:
                    skillNum = _dribbleSkillNum;
                    break;
                case 3:
                    skillNum = _passSkillNum;
                    break;
                case 4:
                    skillNum = _defenseSkillNum;
                    break;
            }

            return skillNum;
        }

        /// <summary>
        /// 技の表示数取得
        /// </summary>
        private int GetWazaNum( int paramType )
        {
            int skillNum = 0;
            switch ( paramType )
            {
                case 1:
                    skillNum = _shootWazaNum;
                    break;
                case 2:
                    skillNum = _dribbleWazaNum;
                    break;
                case 3:
                    skillNum = _passWazaNum;
                    break;
                case 4:
                    skillNum = _defenseWazaNum;
                    break;
            }

            return skillNum;
        }
    }
}
