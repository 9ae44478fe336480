/*
 * Holds one finished match response and steps through it as two nested state machines. The outer
 * one has a turn per battle type (Shoot, Dribble, Pass, Defense, Total); within each turn, the
 * inner one has phases for user and target strategy, skill and waza. The constructor sorts the
 * user and target skill and waza lists into one slot per side and paramType 1 to 4. The
 * GetNowState methods combine the current turn and phase to pick the matching slot or response
 * value. Target-side lookups mirror the battle type, pairing shoot with defense and dribble with
 * pass. NextTurn, ResetPhase and NextPhase move the two states.
 */
using UnityEngine;
using System.Collections.Generic;
using Allavo.Infrastructure.WebAPI.Soccer;

namespace Allavo.View.SoccerLoad2 {
    public class SoccerLoad2GameDataManager {
        /// <summary>
        /// Turn order is the declaration order, because NextTurn increments the enum value.
        /// Reordering members changes the sequence of battles.
        /// </summary>
        public enum GameTurnState {
            Init,
            Start,
            ShootBattle,
            DribbleBattle,
            PassBattle,
            DefenseBattle,
            TotalBattle,
            End,
        }

        /// <summary>
        /// NextPhase also follows declaration order, so for strategy, skill and waza the user phase
        /// always comes before the target phase.
        /// </summary>
        public enum GamePhaseState {
            Start,
            UserStrategy,
            TargetStrategy,
            UserSkill,
            TargetSkill,
            UserWaza,
            TargetWaza,
            Result,
            End,
        }

        /// <summary>
        /// Shoot is 1 and the rest follow implicitly up to Total = 5. These match the integer
        /// paramType in the response data and the case labels used throughout this class.
        /// </summary>
        public enum ParamType {
            Shoot = 1,
            Dribble,
            Pass,
            Defense,
            Total,
        }

        /// <summary>
        /// Every lookup reads through this response. The slots below are filled only in the
        /// constructor, so later changes to its lists do not re-sort them.
        /// </summary>
        private SoccerEndGameDataResponse _gameDataResponse = null;

        /// <summary>
        /// Per-side, per-type slots. A slot stays null when its list has no entry of that type.
        /// </summary>
        private SoccerEndSkillDataResponse _userShootSkillData = null;
        private SoccerEndSkillDataResponse _userDribbleSkillData = null;
        private SoccerEndSkillDataResponse _userPassSkillData = null;
        private SoccerEndSkillDataResponse _userDefenseSkillData = null;

        private SoccerEndSkillDataResponse _targetShootSkillData = null;
        private SoccerEndSkillDataResponse _targetDribbleSkillData = null;
        private SoccerEndSkillDataResponse _targetPassSkillData = null;
        private SoccerEndSkillDataResponse _targetDefenseSkillData = null;

        private SoccerEndSkillDataResponse _userShootWazaData = null;
        private SoccerEndSkillDataResponse _userDribbleWazaData = null;
        private SoccerEndSkillDataResponse _userPassWazaData = null;
        private SoccerEndSkillDataResponse _userDefenseWazaData = null;

        private SoccerEndSkillDataResponse _targetShootWazaData = null;
        private SoccerEndSkillDataResponse _targetDribbleWazaData = null;
        private SoccerEndSkillDataResponse _targetPassWazaData = null;
        private SoccerEndSkillDataResponse _targetDefenseWazaData = null;

        private GameTurnState _gameTurnState = GameTurnState.Init;
        private GamePhaseState _gamePhaseState = GamePhaseState.Start;

        public GameTurnState TurnState {
            get { return _gameTurnState; }
        }

        public GamePhaseState PhaseState {
            get { return _gamePhaseState; }
        }

        public SoccerLoad2GameDataManager(SoccerEndGameDataResponse gameDataResponse) {
            _gameDataResponse = gameDataResponse;
            // Clears every slot first, so only entries from the lists below fill them.
            ReSetData();

            //スキル
            List<SoccerEndSkillDataResponse> skillDataList = _gameDataResponse.skillDataList;
            // Entries with paramType outside 1 to 4 are skipped. When two entries share a type,
            // the later one wins.
            for (int i = 0; i < skillDataList.Count; ++i) {
                switch (skillDataList[i].paramType) {
                case 1:
                    _userShootSkillData = skillDataList[i];
                    break;

                case 2:
                    _userDribbleSkillData = skillDataList[i];
                    break;

                case 3:
                    _userPassSkillData = skillDataList[i];
                    break;

                case 4:
                    _userDefenseSkillData = skillDataList[i];
                    break;
                }
            }

            List<SoccerEndSkillDataResponse> targetSkillDataList = _gameDataResponse.targetSkillDataList;
            for (int i = 0; i < targetSkillDataList.Count; ++i) {
                switch (targetSkillDataList[i].paramType) {
                case 1:
                    _targetShootSkillData = targetSkillDataList[i];
                    break;

                case 2:
                    _targetDribbleSkillData = targetSkillDataList[i];
                    break;

                case 3:
                    _targetPassSkillData = targetSkillDataList[i];
                    break;

                case 4:
                    _targetDefenseSkillData = targetSkillDataList[i];
                    break;
                }
            }

            //技
            List<SoccerEndSkillDataResponse> wazaDataList = _gameDataResponse.wazaDataList;
            for (int i = 0; i < wazaDataList.Count; ++i) {
                switch (wazaDataList[i].paramType) {
                case 1:
                    _userShootWazaData = wazaDataList[i];
                    break;

                case 2:
                    _userDribbleWazaData = wazaDataList[i];
                    break;

                case 3:
                    _userPassWazaData = wazaDataList[i];
                    break;

                case 4:
                    _userDefenseWazaData = wazaDataList[i];
                    break;
                }
            }

            List<SoccerEndSkillDataResponse> targetwazaDataList = _gameDataResponse.targetWazaDataList;
            for (int i = 0; i < targetwazaDataList.Count; ++i) {
                switch (targetwazaDataList[i].paramType) {
                case 1:
                    _targetShootWazaData = targetwazaDataList[i];
                    break;
                case 2:
                    _targetDribbleWazaData = targetwazaDataList[i];
                    break;
                case 3:
                    _targetPassWazaData = targetwazaDataList[i];
                    break;
                case 4:
                    _targetDefenseWazaData = targetwazaDataList[i];
                    break;
                }
            }
        }

        /// <summary>
        /// Finalizer run by the garbage collector; it only drops references.
        /// </summary>
        ~SoccerLoad2GameDataManager() {
            _gameDataResponse = null;
            ReSetData();
        }

        private void ReSetData() {
            _userShootSkillData = null;
            _userDribbleSkillData = null;
            _userPassSkillData = null;
            _userDefenseSkillData = null;

            _targetShootSkillData = null;
            _targetDribbleSkillData = null;
            _targetPassSkillData = null;
            _targetDefenseSkillData = null;

            _userShootWazaData = null;
            _userDribbleWazaData = null;
            _userPassWazaData = null;
            _userDefenseWazaData = null;

            _targetShootWazaData = null;
            _targetDribbleWazaData = null;
            _targetPassWazaData = null;
            _targetDefenseWazaData = null;
        }

        /// <summary>
        /// Stops at End, so calls after the last turn leave the state at End.
        /// </summary>
        public void NextTurn() {
            if (_gameTurnState != GameTurnState.End) {
                ++_gameTurnState;
            }
        }

        /// <summary>
        /// Restarts the phases from Start while keeping the current turn.
        /// </summary>
        public void ResetPhase() {
            _gamePhaseState = GamePhaseState.Start;
        }

        /// <summary>
        /// Stops at End the same way NextTurn does.
        /// </summary>
        public void NextPhase() {
            if (_gamePhaseState != GamePhaseState.End) {
                ++_gamePhaseState;
            }
        }

        /// <summary>
        /// Start, Result, End and the three target phases return false.
        /// </summary>
        public bool IsNowUserPhase() {
            if (_gamePhaseState == GamePhaseState.UserStrategy || _gamePhaseState == GamePhaseState.UserSkill || _gamePhaseState == GamePhaseState.UserWaza) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Overwrites all five ref arguments and ignores their incoming values. The four battle
        /// values come from the chosen side's before-totals, and total comes from its after status.
        /// </summary>
        public void GetDefaultParam(bool isUser, ref int shoot, ref int dribble, ref int pass, ref int defense, ref int total) {
            shoot = isUser ? _gameDataResponse.beforeUserTotalShoot : _gameDataResponse.beforeTargetTotalShoot;
            dribble = isUser ? _gameDataResponse.beforeUserTotalDribble : _gameDataResponse.beforeTargetTotalDribble;
            pass = isUser ? _gameDataResponse.beforeUserTotalPass : _gameDataResponse.beforeTargetTotalPass;
            defense = isUser ? _gameDataResponse.beforeUserTotalDefense : _gameDataResponse.beforeTargetTotalDefense;
            total = isUser ? _gameDataResponse.afterUserTotalStatus : _gameDataResponse.afterTargetTotalStatus;
        }

        /// <summary>
        /// Returns the user's paramType unchanged. For the target it swaps 1 with 4 and 2 with 3
        /// and keeps 5, so target 2 yields 3. Any other target value yields 1.
        /// </summary>
        public int GetParamType(bool isUser, int paramType) {
            int type = 1;
            if (isUser) {
                type = paramType;
            }
            else {
                if (paramType == 1) {
                    type = 4;
                }
                else if (paramType == 2) {
                    type = 3;
                }
                else if (paramType == 3) {
                    type = 2;
                }
                else if (paramType == 4) {
                    type = 1;
                }
                else if (paramType == 5) {
                    type = 5;
                }
            }
            return type;
        }

        /// <summary>
        /// Maps the current turn to a ParamType, mirroring the target the same way as GetParamType.
        /// During ShootBattle the user gets Shoot and the target gets Defense. Init, Start and End
        /// fall back to Shoot.
        /// </summary>
        public ParamType GetNowStateParamType(bool isUser) {
            ParamType nowParamType = ParamType.Shoot;
            if (isUser) {
                switch (_gameTurnState) {
                    case GameTurnState.ShootBattle:
                        nowParamType = ParamType.Shoot;
                        break;

                    case GameTurnState.DribbleBattle:
                        nowParamType = ParamType.Dribble;
                        break;

                    case GameTurnState.PassBattle:
                        nowParamType = ParamType.Pass;
                        break;

                    case GameTurnState.DefenseBattle:
                        nowParamType = ParamType.Defense;
                        break;

                    case GameTurnState.TotalBattle:
                        nowParamType = ParamType.Total;
                        break;
                }
            }
            else {
                switch (_gameTurnState) {
                    case GameTurnState.ShootBattle:
                        nowParamType = ParamType.Defense;
                        break;

                    case GameTurnState.DribbleBattle:
                        nowParamType = ParamType.Pass;
                        break;

                    case GameTurnState.PassBattle:
                        nowParamType = ParamType.Dribble;
                        break;

                    case GameTurnState.DefenseBattle:
                        nowParamType = ParamType.Shoot;
                        break;

                    case GameTurnState.TotalBattle:
                        nowParamType = ParamType.Total;
                        break;
                }
            }
            return nowParamType;
        }

        /// <summary>
        /// Picks the user or target strategy from the phase, then keeps it only if its paramType
        /// matches the battle of the current turn.
        /// </summary>
        public SoccerEndSkillDataResponse GetNowStateStrategyData() {
            SoccerEndSkillDataResponse strategyData = null;
            switch (_gamePhaseState) {

                //作戦
                case GamePhaseState.UserStrategy:
                    strategyData = _gameDataResponse.strategyData;
                    break;
                case GamePhaseState.TargetStrategy:
                    strategyData = _gameDataResponse.targetStrategyData;
                    break;
            }
            // Only the pairs ShootBattle/1, DribbleBattle/2, PassBattle/3 and DefenseBattle/4
            // pass. A type 3 strategy during DribbleBattle gives null, and TotalBattle and the
            // other turns always give null.
            if (!(_gameTurnState == GameTurnState.ShootBattle && strategyData.paramType == 1)
                && !(_gameTurnState == GameTurnState.DribbleBattle && strategyData.paramType == 2)
                && !(_gameTurnState == GameTurnState.PassBattle && strategyData.paramType == 3)
                && !(_gameTurnState == GameTurnState.DefenseBattle && strategyData.paramType == 4)
                ) {
                    strategyData = null;
            }
            return strategyData;
        }

        /// <summary>
        /// During a skill phase, returns the slot for that side and the current battle. Other
        /// phases, and the TotalBattle, Init, Start and End turns, give null.
        /// </summary>
        public SoccerEndSkillDataResponse GetNowStateSkillData() {
            SoccerEndSkillDataResponse dataList = null;
            switch (_gamePhaseState) {
                //スキル
                case GamePhaseState.UserSkill:
                    switch (_gameTurnState) {
                        case GameTurnState.ShootBattle:
                            dataList = _userShootSkillData;
                            break;

                        case GameTurnState.DribbleBattle:
                            dataList = _userDribbleSkillData;
                            break;

                        case GameTurnState.PassBattle:
                            dataList = _userPassSkillData;
                            break;

                        case GameTurnState.DefenseBattle:
                            dataList = _userDefenseSkillData;
                            break;
                    }
                    break;
                case GamePhaseState.TargetSkill:
                    switch (_gameTurnState) {
                        case GameTurnState.ShootBattle:
                            dataList = _targetShootSkillData;
                            break;

                        case GameTurnState.DribbleBattle:
                            dataList = _targetDribbleSkillData;
                            break;

                        case GameTurnState.PassBattle:
                            dataList = _targetPassSkillData;
                            break;

                        case GameTurnState.DefenseBattle:
                            dataList = _targetDefenseSkillData;
                            break;
                    }
                    break;
            }
            return dataList;
        }

        /// <summary>
        /// Same selection as GetNowStateSkillData, applied to the waza slots during the waza
        /// phases.
        /// </summary>
        public SoccerEndSkillDataResponse GetNowStateWazaData() {
            SoccerEndSkillDataResponse dataList = null;
            switch (_gamePhaseState) {
                //技
                case GamePhaseState.UserWaza:
                    switch (_gameTurnState) {
                        case GameTurnState.ShootBattle:
                            dataList = _userShootWazaData;
                            break;

                        case GameTurnState.DribbleBattle:
                            dataList = _userDribbleWazaData;
                            break;

                        case GameTurnState.PassBattle:
                            dataList = _userPassWazaData;
                            break;

                        case GameTurnState.DefenseBattle:
                            dataList = _userDefenseWazaData;
                            break;
                    }
                    break;
                case GamePhaseState.TargetWaza:
                    switch (_gameTurnState) {
                        case GameTurnState.ShootBattle:
                            dataList = _targetShootWazaData;
                            break;

                        case GameTurnState.DribbleBattle:
                            dataList = _targetDribbleWazaData;
                            break;

                        case GameTurnState.PassBattle:
                            dataList = _targetPassWazaData;
                            break;

                        case GameTurnState.DefenseBattle:
                            dataList = _targetDefenseWazaData;
                            break;
                    }
                    break;
            }
            return dataList;
        }

        /// <summary>
        /// Unlike GetNowStateStrategyData, returns the side's strategy without checking the turn or
        /// phase.
        /// </summary>
        public SoccerEndSkillDataResponse GetStrategyData(bool isUser) {
            if (isUser) {
                return _gameDataResponse.strategyData;
            }
            return _gameDataResponse.targetStrategyData;
        }

        /// <summary>
        /// Returns the side's whole list rather than the sorted slots, so entries with other
        /// paramTypes and duplicates are included.
        /// </summary>
        public List<SoccerEndSkillDataResponse> GetSkillDataList(bool isUser) {
            if (isUser) {
                return _gameDataResponse.skillDataList;
            }
            return _gameDataResponse.targetSkillDataList;
        }

        /// <summary>
        /// Same as GetSkillDataList, for the waza lists.
        /// </summary>
        public List<SoccerEndSkillDataResponse> GetWazaDataList(bool isUser) {
            if (isUser) {
                return _gameDataResponse.wazaDataList;
            }
            return _gameDataResponse.targetWazaDataList;
        }
    }
}
