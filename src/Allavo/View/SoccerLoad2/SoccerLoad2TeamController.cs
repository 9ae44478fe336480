/*
 * Drives one side's parameter battle on the load screen. Init must run first: it sets _isUser,
 * seeds _afterParams with the five default values and shows them, then prepares the strategy,
 * skill and waza cut-ins. Each Setup* call stores this side's after-value for the current
 * parameter, which StartResult later compares with the opponent's value to count wins. Every
 * paramType argument is 1-based, so 1 selects index 0 of both _paramGroupControllers and
 * _afterParams.
 */
using UnityEngine;
using UnityEngine.UI;
using Allavo.Infrastructure.WebAPI.Soccer;

namespace Allavo.View.SoccerLoad2
{
    /// <summary>
    /// サッカーバトルロード演出の片側チーム（パラメータ・カットイン・勝敗）
    /// </summary>
    public class SoccerLoad2TeamController : MonoBehaviour
    {
        // シュート・ドリブル・パス・ディフェンス・トータルの順
        [SerializeField] private SoccerLoad2ParamGroupController[] _paramGroupControllers = null;
        [SerializeField] private SoccerLoad2CutInGroupController _cutInGroupController = null;
        [SerializeField] private GameObject _winObject = null;
        [SerializeField] private GameObject _loseObject = null;
        [SerializeField] private Text _winCountText = null;

        /// <summary>
        /// Selects the user or the target fields of every SoccerEndSkillDataResponse read here.
        /// </summary>
        private bool _isUser;
        /// <summary>
        /// Only increased, in StartResult; it starts at 0 for each instance.
        /// </summary>
        private int _winCount;
        /// <summary>
        /// Latest value per parameter in shoot, dribble, pass, defense, total order; Init fills all
        /// five, and each Setup* overwrites one.
        /// </summary>
        private int[] _afterParams;

        /// <summary>全てのロードが終了したか</summary>
        public bool IsLoadEndAll { get { return _cutInGroupController.IsLoadEndAll; } }

        /// <summary>勝った数</summary>
        public int WinCount { get { return _winCount; } }

        public void Init( bool isUser, SoccerLoad2GameDataManager gameDataManager )
        {
            _isUser = isUser;
            int shoot = 0, dribble = 0, pass = 0, defense = 0, total = 0;
            gameDataManager.GetDefaultParam( isUser, ref shoot, ref dribble, ref pass, ref defense, ref total );
            _afterParams = new int[] { shoot, dribble, pass, defense, total };
            for ( int i = 0; i < _paramGroupControllers.Length; i++ )
            {
                // Controller i is paired with _afterParams[i], so the inspector array must follow
                // the same shoot, dribble, pass, defense, total order.
                _paramGroupControllers[i].InitDefaultParam( _afterParams[i] );
            }
            // Concatenating with string.Empty turns the count into decimal text, such as "0"
            // before any win.
            _winCountText.text = string.Empty + _winCount;

            _cutInGroupController.InitStrategy( isUser, gameDataManager );
            _cutInGroupController.InitSkill( isUser, gameDataManager );
            _cutInGroupController.InitWaza( isUser, gameDataManager );
        }

        public void BattleStart( int paramType )
        {
            _winObject.SetActive( false );
            _loseObject.SetActive( false );
            GetParamGroup( paramType ).BattleStart();
        }

        public void SetupStrategy( SoccerEndSkillDataResponse strategyData, SoccerLoad2GameDataManager gameDataManager )
        {
            // The current parameter comes from the data manager rather than the caller, and is
            // used as a 1-based paramType.
            int paramType = (int)gameDataManager.GetNowStateParamType( _isUser );
            // The arguments are this side's gain, its before value and its after value.
            // SetAfterParam also stores the after value, so GetAfterParam and StartResult see it
            // later. SetupSkill and SetupWaza follow the same pattern.
            GetParamGroup( paramType ).SetupStrategy( GetParamValue( strategyData ), GetBeforeParam( strategyData ), SetAfterParam( paramType, strategyData ) );
        }

        public void SetupSkill( SoccerEndSkillDataResponse skillData, SoccerLoad2GameDataManager gameDataManager )
        {
            int paramType = (int)gameDataManager.GetNowStateParamType( _isUser );
            GetParamGroup( paramType ).SetupSkill( GetParamValue( skillData ), GetBeforeParam( skillData ), SetAfterParam( paramType, skillData ) );
        }

        public void SetupWaza( SoccerEndSkillDataResponse wazaData, SoccerLoad2GameDataManager gameDataManager )
        {
            int paramType = (int)gameDataManager.GetNowStateParamType( _isUser );
            GetParamGroup( paramType ).SetupWaza( GetParamValue( wazaData ), GetBeforeParam( wazaData ), SetAfterParam( paramType, wazaData ) );
        }

        public float StartCutInStrategy()
        {
            return _cutInGroupController.StartCutInStrategy();
        }

        public float StartCutInSkill( int paramType )
        {
            return _cutInGroupController.StartCutInSkill( paramType );
        }

        public float StartCutInWaza( int paramType )
        {
            return _cutInGroupController.StartCutInWaza( paramType );
        }

        public float ParamUpStrategy( int paramType )
        {
            return GetParamGroup( paramType ).ParamUpStrategy();
        }

        public float ParamUpSkill( int paramType )
        {
            return GetParamGroup( paramType ).ParamUpSkill();
        }

        public float ParamUpWaza( int paramType )
        {
            return GetParamGroup( paramType ).ParamUpWaza();
        }

        public int GetAfterParam( int paramType )
        {
            // paramType 1..5 maps to index 0..4, so 5 reads the total; 0 throws
            // IndexOutOfRangeException.
            return _afterParams[paramType - 1];
        }

        /// <summary>
        /// 相手の最終値と比べて勝敗を出す
        /// </summary>
        public void StartResult( int paramType, int targetAfterParam )
        {
            // Strictly greater wins, bumps the counter and refreshes its text. Strictly less shows
            // the lose object. Equal values, such as 120 against 120, show neither and count
            // nothing.
            int afterParam = GetAfterParam( paramType );
            if ( afterParam > targetAfterParam )
            {
                _winCount++;
                _winCountText.text = string.Empty + _winCount;
            }
            _winObject.SetActive( afterParam > targetAfterParam );
            _loseObject.SetActive( afterParam < targetAfterParam );
        }

        public void BattleEnd( int paramType )
        {
            _winObject.SetActive( false );
            _loseObject.SetActive( false );
            GetParamGroup( paramType ).BattleEnd();
        }

        public void CancelCutIn( SoccerLoad2GameDataManager.GamePhaseState phaseState )
        {
            // The user and target phase of each kind cancel the same cut-in group; any other phase
            // value does nothing.
            switch ( phaseState )
            {
                case SoccerLoad2GameDataManager.GamePhaseState.UserStrategy:
                case SoccerLoad2GameDataManager.GamePhaseState.TargetStrategy:
                    _cutInGroupController.CancelCutInStrategy();
                    break;
                case SoccerLoad2GameDataManager.GamePhaseState.UserSkill:
                case SoccerLoad2GameDataManager.GamePhaseState.TargetSkill:
                    _cutInGroupController.CancelCutInSkill();
                    break;
                case SoccerLoad2GameDataManager.GamePhaseState.UserWaza:
                case SoccerLoad2GameDataManager.GamePhaseState.TargetWaza:
                    _cutInGroupController.CancelCutInWaza();
                    break;
            }
        }

        public void CancelParamUp( int paramType )
        {
            GetParamGroup( paramType ).CancelParamUp();
        }

        private SoccerLoad2ParamGroupController GetParamGroup( int paramType )
        {
            return _paramGroupControllers[paramType - 1];
        }

        private int GetParamValue( SoccerEndSkillDataResponse data )
        {
            // The gain for this side: userParamValue for the user, targetParamValue otherwise.
            return _isUser ? data.userParamValue : data.targetParamValue;
        }

        private int GetBeforeParam( SoccerEndSkillDataResponse data )
        {
            return _isUser ? data.beforeUserParam : data.beforeTargetParam;
        }

        private int SetAfterParam( int paramType, SoccerEndSkillDataResponse data )
        {
            // Writes before returning, so the value handed to the param group and the stored one
            // always match.
            _afterParams[paramType - 1] = _isUser ? data.afterUserParam : data.afterTargetParam;
            return _afterParams[paramType - 1];
        }
    }
}
