/*
 * Plays the battle presentation between the user side and the opposing side, each driven by its
 * own SoccerLoad2TeamController, with turn and phase data held by a SoccerLoad2GameDataManager
 * built in Init. Init must run before BattleStart. BattleStart runs a coroutine that advances
 * turns until the manager reports GameTurnState.TotalBattle. For each turn it plays a fixed step
 * sequence: start, two strategy steps, two skill steps, two waza steps, result and end, calling
 * NextPhase between steps. Every pause is polled in 0.05 s ticks and can be cut short by
 * OnBattleSkip through three flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Allavo.View.SoccerLoad2
{
    /// <summary>
    /// サッカーバトルロード演出コントローラ
    /// </summary>
    public class SoccerLoad2Controller : MonoBehaviour
    {
        [SerializeField] private SoccerLoad2TeamController _userTeamController = null;
        [SerializeField] private SoccerLoad2TeamController _targetTeamController = null;
        private SoccerLoad2GameDataManager _gameDataManager = null;
        /// <summary>
        /// These are base pause lengths in seconds and can be edited in the Inspector. The cut-in
        /// and param-up waits add the extra time that the team controllers return.
        /// </summary>
        [SerializeField] private float BATTLE_START_WAIT = 0.95f;
        [SerializeField] private float CUT_IN_WAIT = 1.5f;
        [SerializeField] private float PARAM_UP_WAIT = 1.3f;
        [SerializeField] private float RESULT_START_WAIT = 0.75f;
        [SerializeField] private float RESULT_END_WAIT = 1.0f;
        [SerializeField] private float BATTLE_END_WAIT = 1.0f;

        /// <summary>
        /// Each flag is true only while its matching wait coroutine runs. OnBattleSkip sets it to
        /// false to end that wait early.
        /// </summary>
        private bool _isWaitSkipCoroutine = false;
        private bool _isWaitCutInSkipCoroutine = false;
        private bool _isWaitParamUpSkipCoroutine = false;
        
        /// <summary>全てのロードが終了したか</summary>
        public bool IsLoadEndAll { get { return _userTeamController.IsLoadEndAll; } }

        /// <summary>
        /// 初期化
        /// </summary>
		/// <param name="gameDataResponse">試合データ</param>
        public void Init( Allavo.Infrastructure.WebAPI.Soccer.SoccerEndGameDataResponse gameDataResponse )
        {
            _gameDataManager = new SoccerLoad2GameDataManager( gameDataResponse );

            // Both controllers share one manager; the bool selects the user side (true) or the
            // opposing side (false).
            _userTeamController.Init( true, _gameDataManager );
            _targetTeamController.Init( false, _gameDataManager );

            // ターンのデータを切り替える
            _gameDataManager.NextTurn();
        }

        /// <summary>
        /// 3本勝負の開始
        /// </summary>
		/// <param name="battleEndCall">戦闘終了時に呼び出すコールバック</param>
        public void BattleStart( System.Action battleEndCall )
        {
            // The callback runs once all turns have played, including any tie-break.
            StartCoroutine( BattletTurnCoroutine( battleEndCall ) );
        }

        /// <summary>
        /// 3本勝負の開始
        /// </summary>
        private IEnumerator BattletTurnCoroutine( System.Action battleEndCall )
        {
            // ターンの切り替えが終わるまで待つ
            while ( _gameDataManager.TurnState != SoccerLoad2GameDataManager.GameTurnState.Start )
            {
                // Polls once per frame until TurnState is Start. _gameDataManager must already
                // exist from Init, or this throws.
                yield return null;
            }

            // Each pass advances the turn first and breaks as soon as the manager reports
            // TotalBattle, so that state never plays a phase inside the loop.
            while ( true )
            {
                // 次のターンに移動する
                _gameDataManager.NextTurn();

                // ターンの中身が無ければ終了
                if ( _gameDataManager.TurnState == SoccerLoad2GameDataManager.GameTurnState.TotalBattle )
                {
                    break;
                }

                // 戦闘を開始するフェーズ
                yield return BattletPhaseCoroutine();
            }

            // 戦闘終了時の数が同じ場合は、次のターンの戦闘を行う
            if ( _userTeamController.WinCount == _targetTeamController.WinCount )
            {
                // Tie-break: when the win counts are equal, one more phase runs without a NextTurn
                // call, so it reads whatever data the manager holds in the TotalBattle state.
                yield return BattletPhaseCoroutine();
            }

            battleEndCall();
        }

        /// <summary>
        /// 1戦闘フェーズの実行
        /// </summary>
        private IEnumerator BattletPhaseCoroutine()
        {
            // ResetPhase comes first so that the param types read next belong to this phase. They
            // are cast to int for the team controllers and reused by every step below.
            _gameDataManager.ResetPhase();

            // ユーザーと相手側の使用するパラメータタイプを取得しておく
            SoccerLoad2GameDataManager.ParamType userTurnParamType = _gameDataManager.GetNowStateParamType( true );
            SoccerLoad2GameDataManager.ParamType targetTurnParamType = _gameDataManager.GetNowStateParamType( false );

            _userTeamController.BattleStart( (int)userTurnParamType );
            _targetTeamController.BattleStart( (int)targetTurnParamType );

            yield return WaitCoroutine( BATTLE_START_WAIT );

            // NextPhase runs before each step, so each of the paired strategy, skill and waza
            // calls reads a different phase state from the manager.
            _gameDataManager.NextPhase();

            yield return BattleStrategyPhase( userTurnParamType, targetTurnParamType );

            _gameDataManager.NextPhase();

            yield return BattleStrategyPhase( userTurnParamType, targetTurnParamType );

            _gameDataManager.NextPhase();

            yield return BattleSkillPhase( userTurnParamType, targetTurnParamType );

            _gameDataManager.NextPhase();

            yield return BattleSkillPhase( userTurnParamType, targetTurnParamType );

            _gameDataManager.NextPhase();

            yield return BattleWazaPhase( userTurnParamType, targetTurnParamType );

            _gameDataManager.NextPhase();

            yield return BattleWazaPhase( userTurnParamType, targetTurnParamType );

            _gameDataManager.NextPhase();

            yield return BattleResultPhase( userTurnParamType, targetTurnParamType );

            _gameDataManager.NextPhase();

            yield return BattleEndPhase( userTurnParamType, targetTurnParamType );
        }

        /// <summary>
        /// 戦法でのカットイン・パラメータアップ演出を再生
        /// </summary>
        private IEnumerator BattleStrategyPhase( SoccerLoad2GameDataManager.ParamType userTurnParamType, SoccerLoad2GameDataManager.ParamType targetTurnParamType )
        {
            Allavo.Infrastructure.WebAPI.Soccer.SoccerEndSkillDataResponse strategyData = _gameDataManager.GetNowStateStrategyData();

            // With no strategy data for the current phase, this step plays nothing and adds no
            // wait.
            if ( strategyData != null )
            {
                _userTeamController.SetupStrategy( strategyData, _gameDataManager );
                _targetTeamController.SetupStrategy( strategyData, _gameDataManager );

                float addWaitCutInSeconds = 0;
                // Both teams are set up, but only the side whose phase it is plays the cut-in.
                if ( _gameDataManager.IsNowUserPhase() )
                {
                    // 自分側のカットイン待ち時間を加算する
                    addWaitCutInSeconds = _userTeamController.StartCutInStrategy();
                }
                else
                {
                    // 相手側のカットイン待ち時間を加算する
                    addWaitCutInSeconds = _targetTeamController.StartCutInStrategy();
                }

                // カットイン演出待ち
                yield return WaitCutInSkipCoroutine( CUT_IN_WAIT + addWaitCutInSeconds );

                float addWaitUserParamUpSeconds = _userTeamController.ParamUpStrategy( (int)userTurnParamType );
                float addWaitTargetParamUpSeconds = _targetTeamController.ParamUpStrategy( (int)targetTurnParamType );

                // Both sides animate the param-up together, so the wait uses the longer extra
                // time. For example, 0.3 s for the user and 0.5 s for the target gives 1.3 + 0.5 =
                // 1.8 s with the default PARAM_UP_WAIT.
                float addWaitParamUpSeconds = ( addWaitUserParamUpSeconds > addWaitTargetParamUpSeconds ) ? addWaitUserParamUpSeconds : addWaitTargetParamUpSeconds;

                yield return WaitParamUpSkipCoroutine( PARAM_UP_WAIT + addWaitParamUpSeconds );
            }
        }

        /// <summary>
        /// 技でのカットイン・パラメータアップ演出を再生
        /// </summary>
        private IEnumerator BattleSkillPhase( SoccerLoad2GameDataManager.ParamType userTurnParamType, SoccerLoad2GameDataManager.ParamType targetTurnParamType )
        {
            Allavo.Infrastructure.WebAPI.Soccer.SoccerEndSkillDataResponse skillData = _gameDataManager.GetNowStateSkillData();

            if ( skillData != null )
            {
                // Follows the same flow as BattleStrategyPhase, except that the cut-in also
                // receives the active side's param type.
                _userTeamController.SetupSkill( skillData, _gameDataManager );
                _targetTeamController.SetupSkill( skillData, _gameDataManager );

                float addWaitCutInSeconds = 0;
                if ( _gameDataManager.IsNowUserPhase() )
                {
                    // 自分側のカットイン待ち時間を加算する
                    addWaitCutInSeconds = _userTeamController.StartCutInSkill( (int)userTurnParamType );
                }
                else
                {
                    // 相手側のカットイン待ち時間を加算する
                    addWaitCutInSeconds = _targetTeamController.StartCutInSkill( (int)targetTurnParamType );
                }

                // カットイン演出待ち
                yield return WaitCutInSkipCoroutine( CUT_IN_WAIT + addWaitCutInSeconds );

                float addWaitUserParamUpSeconds = _userTeamController.ParamUpSkill( (int)userTurnParamType );
                float addWaitTargetParamUpSeconds = _targetTeamController.ParamUpSkill( (int)targetTurnParamType );

                float addWaitParamUpSeconds = ( addWaitUserParamUpSeconds > addWaitTargetParamUpSeconds ) ? addWaitUserParamUpSeconds : addWaitTargetParamUpSeconds;

                yield return WaitParamUpSkipCoroutine( PARAM_UP_WAIT + addWaitParamUpSeconds );
            }
        }

        /// <summary>
        /// 技でのカットイン・パラメータアップ演出を再生
        /// </summary>
        private IEnumerator BattleWazaPhase( SoccerLoad2GameDataManager.ParamType userTurnParamType, SoccerLoad2GameDataManager.ParamType targetTurnParamType )
        {
            Allavo.Infrastructure.WebAPI.Soccer.SoccerEndSkillDataResponse wazaData = _gameDataManager.GetNowStateWazaData();

            if ( wazaData != null )
            {
                // Follows the same flow again, using waza data and the waza cut-in and param-up
                // calls.
                _userTeamController.SetupWaza( wazaData, _gameDataManager );
                _targetTeamController.SetupWaza( wazaData, _gameDataManager );

                float addWaitCutInSeconds = 0;
                if ( _gameDataManager.IsNowUserPhase() )
                {
                    // 自分側のカットイン待ち時間を加算する
                    addWaitCutInSeconds = _userTeamController.StartCutInWaza( (int)userTurnParamType );
                }
                else
                {
                    // 相手側のカットイン待ち時間を加算する
                    addWaitCutInSeconds = _targetTeamController.StartCutInWaza( (int)targetTurnParamType );
                }

                // カットイン演出待ち
                yield return WaitCutInSkipCoroutine( CUT_IN_WAIT + addWaitCutInSeconds );

                float addWaitUserParamUpSeconds = _userTeamController.ParamUpWaza( (int)userTurnParamType );
                float addWaitTargetParamUpSeconds = _targetTeamController.ParamUpWaza( (int)targetTurnParamType );

                float addWaitParamUpSeconds = ( addWaitUserParamUpSeconds > addWaitTargetParamUpSeconds ) ? addWaitUserParamUpSeconds : addWaitTargetParamUpSeconds;

                yield return WaitParamUpSkipCoroutine( PARAM_UP_WAIT + addWaitParamUpSeconds );
            }
        }

        /// <summary>
        /// 戦闘結果演出を再生
        /// </summary>
        private IEnumerator BattleResultPhase( SoccerLoad2GameDataManager.ParamType userTurnParamType, SoccerLoad2GameDataManager.ParamType targetTurnParamType )
        {
            // 結果を表示するまで少し待つ
            yield return WaitCoroutine( RESULT_START_WAIT );

            int userAfterParam = _userTeamController.GetAfterParam( (int)userTurnParamType );
            int targetAfterParam = _targetTeamController.GetAfterParam( (int)targetTurnParamType );

            // Each side's result gets its own param type plus the opponent's after value, so each
            // side's display has both numbers.
            _userTeamController.StartResult( (int)userTurnParamType, _targetTeamController.GetAfterParam( (int)targetTurnParamType ) );
            _targetTeamController.StartResult( (int)targetTurnParamType, _userTeamController.GetAfterParam( (int)userTurnParamType ) );

            yield return WaitCoroutine( RESULT_END_WAIT );
        }

        /// <summary>
        /// 戦闘終了演出を再生
        /// </summary>
        private IEnumerator BattleEndPhase( SoccerLoad2GameDataManager.ParamType userTurnParamType, SoccerLoad2GameDataManager.ParamType targetTurnParamType )
        {
            _userTeamController.BattleEnd( (int)userTurnParamType );
            _targetTeamController.BattleEnd( (int)targetTurnParamType );

            yield return WaitCoroutine( BATTLE_END_WAIT );
        }

        /// <summary>
        /// Wait待ちコルーチン
        /// </summary>
        private IEnumerator WaitCoroutine( float waitSeconds )
        {
            _isWaitSkipCoroutine = true;
            float seconds = 0.0f;
            // Counts elapsed time in 0.05 s ticks, so a 0.95 s wait takes about 19 ticks. A skip
            // is noticed only after the current tick ends. The flag is cleared at the end, so a
            // skip pressed between waits has no effect.
            while ( seconds < waitSeconds )
            {
                yield return new WaitForSeconds( 0.05f );
                seconds += 0.05f;

                if ( _isWaitSkipCoroutine == false )
                {
                    break;
                }
            }
            _isWaitSkipCoroutine = false;
        }

        /// <summary>
        /// カットイン待ち
        /// </summary>
        private IEnumerator WaitCutInSkipCoroutine( float waitSeconds )
        {
            _isWaitCutInSkipCoroutine = true;
            float seconds = 0.0f;
            // The loop also ends when the flag is cleared. On a skip, the cut-in of the side that
            // owns the current phase is cancelled, with the manager's PhaseState passed along,
            // before the loop exits.
            while ( seconds < waitSeconds && _isWaitCutInSkipCoroutine == true )
            {
                yield return new WaitForSeconds( 0.05f );
                seconds += 0.05f;

                if ( _isWaitCutInSkipCoroutine == false )
                {
                    if ( _gameDataManager.IsNowUserPhase() )
                    {
                        _userTeamController.CancelCutIn( _gameDataManager.PhaseState );
                    }
                    else
                    {
                        _targetTeamController.CancelCutIn( _gameDataManager.PhaseState );
                    }
                    break;
                }
            }
            _isWaitCutInSkipCoroutine = false;
        }

        /// <summary>
        /// パラ上げ待ち
        /// </summary>
        private IEnumerator WaitParamUpSkipCoroutine( float waitSeconds )
        {
            _isWaitParamUpSkipCoroutine = true;
            float seconds = 0.0f;
            while ( seconds < waitSeconds && _isWaitParamUpSkipCoroutine == true )
            {
                yield return new WaitForSeconds( 0.05f );
                seconds += 0.05f;

                if ( _isWaitParamUpSkipCoroutine == false )
                {
                    // On a skip, both param types are read again from the manager and the param-up
                    // is cancelled on both sides.
                    SoccerLoad2GameDataManager.ParamType userTurnParamType = _gameDataManager.GetNowStateParamType( true );
                    SoccerLoad2GameDataManager.ParamType targetTurnParamType = _gameDataManager.GetNowStateParamType( false );

                    _userTeamController.CancelParamUp( (int)userTurnParamType );
                    _targetTeamController.CancelParamUp( (int)targetTurnParamType );

                    break;
                }
            }
            _isWaitParamUpSkipCoroutine = false;
        }

        /// <summary>
        /// バトルスキップボタン押下時のコールバック
        /// </summary>
        public void OnBattleSkip( )
        {
            // Clears whichever wait flag is set, and the running wait notices at its next 0.05 s
            // tick. Pressing skip while no wait runs changes nothing, because each wait sets its
            // own flag to true when it starts.
            if ( _isWaitSkipCoroutine == true )
            {
                _isWaitSkipCoroutine = false;
            }

            if ( _isWaitCutInSkipCoroutine == true )
            {
                _isWaitCutInSkipCoroutine = false;
            }

            if ( _isWaitParamUpSkipCoroutine == true )
            {
                _isWaitParamUpSkipCoroutine = false;
            }
        }
    }
}
