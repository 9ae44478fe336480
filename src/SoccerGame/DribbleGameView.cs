/*
 * Runs the dribble phase, in which the player icon is steered across a pitch to a goal while
 * enemies chase it and items sit on the field. Up to three stages are played inside this one view.
 * Initialize sets up the stage stored in the game data, Ready waits for every view to load, and
 * StartGame plays the cut-in once and opens input. Update retargets the enemies and sorts draw
 * order only while _isEnd is false. Reaching the goal calls ClearGame: on PHASE3 it hands over to
 * the shoot phase, and otherwise PhaseClear scrolls to the next stage. Running the dribble value
 * down to zero through UseDribble fails the phase.
 */
using System.Collections;
using UnityEngine;
using Allavo.Core;
using Allavo.Domain;
using Allavo.Domain.SoccerGame;
using Allavo.Domain.Core;
using Allavo.Domain.Chara;

namespace Allavo.View.SoccerGame
{
	public class DribbleGameView : Amazing.ViewMonoBehaviour
	{
        // ゴールエリアの長さ.
        const int GOAL_AREA_X = 395;
        /// <summary>
        /// The number of Update frames while touching between enemy retargets.
        /// </summary>
        const int COUNT_SET_INIT = 10;
        /// <summary>
        /// InitEnemy always indexes enemies 0 and 1, so both the view array and the phase's enemy
        /// data need at least two entries.
        /// </summary>
        const int MAX_ENENY_NUM = 2;

        [SerializeField]
        private RectTransform _backGround1 = null;
        [SerializeField]
        private RectTransform _backGround2 = null;
        [SerializeField]
        private RectTransform _playerTarget1 = null;
        [SerializeField]
        private RectTransform _playerTarget2 = null;
        [SerializeField]
        private DribbleIconEnemyView[] _enemyViewList = new DribbleIconEnemyView[MAX_ENENY_NUM];
        /// <summary>
        /// Only these four item slots exist; item data beyond the slot count is not shown.
        /// </summary>
        [SerializeField]
        private DribbleIconItemView[] _itemViewList = new DribbleIconItemView[4];
        [SerializeField]
        private DribbleIconPlayerView _playerView = null;
        [SerializeField]
        private CharaStatusView _charaStatusView = null;
        [SerializeField]
        private DribbleGoalView _goalView = null;
        [SerializeField]
        private CanvasGroup _canvasGroup = null;
        // ゲームシーン.
        private Scene.SoccerGameScene _gameScene = null;
        // キャラデータ.
        private DribbleCharaData _charaData = null;
        // ドリブルフェイズの情報.
        private DribbleData _dribbleData = null;
        // backGroundの保管用データ.
        private Vector3 _spareBgPosition = Vector3.zero;
        // 選んだフェイズ.
        private DribblePhaseType _phase = DribblePhaseType.PHASE1;
        // 読み込みの判定.
        private bool _isReady = false;
        // プレイヤー情報.
        private int _playerDribble = 0;
        // プレイヤーの位置補正を呼ぶ間隔.
        private int _countSet = 0;
        // 技演出を起動したか.
        private bool _isWazaInvoke = false;
        // ゲーム終了判定.
        private bool _isEnd = true;

        /// <summary>
        /// Set at the end of Ready, which also runs again at the end of each stage change.
        /// </summary>
        public bool IsReady
        {
            get
            {
                return _isReady;
            }
        }

        /// <summary>
        /// DribbleGameの初期化
        /// </summary>
        /// <param name="gameScene">Game scene.</param>
        /// <param name="dribbleData">Dribble data.</param>
        public void Initialize(Scene.SoccerGameScene gameScene, DribbleData dribbleData)
        {
            // The stage comes from the saved game data, so a new Initialize resumes at the stored
            // phase.
            SoccerGameData gameData = gameScene.GetGameData();
            _gameScene = gameScene;
            _dribbleData = dribbleData;
            _phase = gameData.DribblePhase;
            // The starting position of the second background is kept; BackGroundScroll parks the
            // scrolled-off background here.
            _spareBgPosition = _backGround2.localPosition;

            _goalView.Initialize(this);

            // Enemies and the player must be set up before InitNavigate, which adds navigation
            // points to the player view.
            InitEnemy();
            _charaData = dribbleData.GetCharaData(gameData.DribbleCharaId);
            // The run starts from the before value; the cut-in raises it to the after value.
            _playerDribble = _charaData.DribbleStatusBefore;
            _playerView.Initialize(this, _charaData);
            InitItem();
            InitNavigate();

            Domain.Chara.Chara masterChara = GlobalData.Instance.CharaList.GetChara(_charaData.DribbleCharaId);
            _charaStatusView.SetCharaName(masterChara.Name);
            _charaStatusView.SetStatus("スコア", gameData.Score);
            _charaStatusView.LoadCharaIcon(_charaData.DribbleCharaId);

            _countSet = COUNT_SET_INIT;
            // Reset here only, so the cut-in plays once per Initialize and not again on later
            // stages.
            _isWazaInvoke = false;

            StartCoroutine(Ready());
        }

        /// <summary>
        /// Ready this instance.
        /// </summary>
        public IEnumerator Ready()
        {
            // The ready count is rebuilt every frame, so each view is checked on each pass until
            // all are loaded at once.
            int maxEnemyCount = _enemyViewList.Length;
            int enemyReadyCount = 0;
            while (enemyReadyCount < maxEnemyCount)
            {
                enemyReadyCount = 0;
                for (int count = 0; count < maxEnemyCount; count++)
                {
                    enemyReadyCount += _enemyViewList[count].IsLoad() ? 1 : 0;
                }
                yield return null;
            }

            while (!_playerView.IsLoad())
            {
                yield return null;
            }

            // Only the items that are in use are waited on, capped at the number of slots; with
            // zero items this loop is skipped.
            int maxItemCount = _dribbleData.GetItemDataList(_phase).Count;
            if (_itemViewList.Length < maxItemCount)
            {
                maxItemCount = _itemViewList.Length;
            }
            int itemReadyCount = 0;
            while (itemReadyCount < maxItemCount)
            {
                itemReadyCount = 0;
                for (int count = 0; count < maxItemCount; count++)
                {
                    itemReadyCount += _itemViewList[count].IsLoad ? 1 : 0;
                }
                yield return null;
            }
            
            while (!_charaStatusView.IsLoadChara())
            {
                yield return null;
            }
            _isReady = true;
        }

        /// <summary>
        /// ゲーム開始.
        /// </summary>
        public void StartGame()
        {
            // ゲーム開始時にカットインを鳴らしゲーム開始.
            StartCutInWaza();

            // Opening input after the cut-in call lets the cut-in callback later close it again.
            _isEnd = false;
        }

        /// <summary>
        /// カットイン漫画起動.
        /// </summary>
        public void StartCutInWaza()
        {
            if (!_isWazaInvoke)
            {
                // The first callback closes input; the second starts StatusUpWaza, which reopens
                // it when the count-up finishes.
                _gameScene.StartSoccerMangaWaza(_charaData.WazaId,
                    () =>
                    {
                        _isEnd = true;
                    },
                    () =>
                    {
                        StartCoroutine(StatusUpWaza());
                    });
                _isWazaInvoke = true;
            }
        }

        private void Update()
        {
            if (_isEnd)
            {
                return;
            }

            SetCountPlayerPosition();
            SortCharacters();
        }

        /// <summary>
        /// ゲーム終了判定.
        /// </summary>
        public bool IsEndGame()
        {
            return _isEnd;
        }

        /// <summary>
        /// ゲームクリア.
        /// </summary>
        public void ClearGame()
        {
			// Input is closed before scoring, so the goal trigger and Update stop reacting.
			_isEnd = true;
            var gameData = _gameScene.GetGameData();

            // The score gains whatever dribble value is left at the goal.
            gameData.AddScore(this._playerDribble);

            if(_phase == DribblePhaseType.PHASE3)
            {
                gameData.SaveGameResult(SoccerGameType.DRIBBLE_PHASE, 1);
                gameData.SetPlayGameType(SoccerGameType.SHOOT_PHASE);
                gameData.SetShootCharaId(_charaData.DribbleCharaId); 
                _gameScene.SaveGameData(gameData, false);
            }
            else
            {
                // Starting the coroutine runs PhaseClear up to its first yield before the save
                // below.
                gameData.SaveDribblePhaseResult(_phase, 1);
                StartCoroutine(PhaseClear());
                _gameScene.SaveGameData(gameData, true);
            }
        }

        /// <summary>
        /// ゲーム失敗.
        /// </summary>
        public void FailedGame()
        {
			_isEnd = true;

            SoccerGameData gameData = _gameScene.GetGameData();

            gameData.SaveGameResult(SoccerGameType.DRIBBLE_PHASE, 0);

            // If the pass phase result is still -1, play moves there; otherwise it moves to the
            // defense phase.
            if(gameData.GetGameResult(SoccerGameType.PASS_PHASE) == -1)
            {
                gameData.SetPlayGameType(SoccerGameType.PASS_PHASE);
            }
            else
            {
                gameData.SetPlayGameType(SoccerGameType.DEFENSE_PHASE);
            }
            _gameScene.SaveGameData(gameData, false);
        }

        public void UseDribble(int useNum)
        {
            // The display is refreshed after each use. At zero or below, the value is clamped and
            // the phase fails; for example, 30 minus 50 gives -20, which becomes 0 and then calls
            // FailedGame.
            _playerDribble -= useNum;
            _playerView.ShowDribbleStatus();
            if (_playerDribble <= 0)
            {
                _playerDribble = 0;
                _playerView.ShowDribbleStatus();
                FailedGame();
            }
        }

        //---------------------- Accessor ----------------------------

        /// <summary>
        /// Gets the player dribble.
        /// </summary>
        /// <returns>The player dribble.</returns>
        public int GetPlayerDribble()
        {
            return _playerDribble;
        }

        public void SetItemStringData(string itemData)
        {
            // Each call adds one item entry and saves at once.
            var gameData = _gameScene.GetGameData();
            gameData.AddItemData(itemData);
            _gameScene.SaveGameData(gameData, true);
        }

        public float GetCanvasGroupAlpha()
        {
            return _canvasGroup.alpha;
        }

        public void SetCanvasGroupAlpha(float alpha)
        {
            _canvasGroup.alpha = alpha;
        }

        //------------------------ PrivateMethods----------------------

        /// <summary>
        /// Updates the count player position.
        /// </summary>
        private void SetCountPlayerPosition()
        {
            // The counter only runs while the player is touching. Every ten such frames, each
            // active enemy is aimed at the player's current position.
            if (!_playerView.IsStartTouch())
            {
                return;
            }
            _countSet--;
            if (_countSet <= 0)
            {
                _countSet = COUNT_SET_INIT;
                for (int count = 0; count < _enemyViewList.Length; count++)
                {
                    if (!_enemyViewList[count].gameObject.activeSelf)
                    {
                        continue;
                    }
                    _enemyViewList[count].SetTargetPosition(_playerView.transform.localPosition);
                }
            }
        }

        /// <summary>
        /// Sorts the characters.
        /// </summary>
        private void SortCharacters()
        {
            // Orders drawing by height: a character lower on screen, with smaller y, gets the
            // higher sibling index and is drawn in front. For example, player index 3 and enemy
            // index 2 with enemy y = -50 and player y = 0: the enemy moves to 3 and the player's
            // slot becomes 2.
            var playerSiblingIndex = _playerView.transform.GetSiblingIndex();

            for (int count = 0; count < _enemyViewList.Length; count++)
            {
                if (!_enemyViewList[count].gameObject.activeSelf)
                {
                    continue;
                }
                var enemySiblingIndex = _enemyViewList[count].transform.GetSiblingIndex();

                if (enemySiblingIndex < playerSiblingIndex)
                {
                    if (_enemyViewList[count].transform.localPosition.y < _playerView.transform.localPosition.y)
                    {
                        _enemyViewList[count].transform.SetSiblingIndex(playerSiblingIndex);
                        // The player's tracked index takes the enemy's old slot, so later enemies
                        // compare against where the player will end up.
                        playerSiblingIndex = enemySiblingIndex;
                    }
                }
                else if (_enemyViewList[count].transform.localPosition.y > _playerView.transform.localPosition.y)
                {
                    _enemyViewList[count].transform.SetSiblingIndex(playerSiblingIndex);
                    playerSiblingIndex = enemySiblingIndex;
                }
            }
            // The player is reordered only if a swap happened, which avoids a hierarchy change
            // every frame.
            if (playerSiblingIndex != _playerView.transform.GetSiblingIndex())
            {
                _playerView.transform.SetSiblingIndex(playerSiblingIndex);
            }
        }

        /// <summary>
        /// Inits the navigate.
        /// </summary>
        private void InitNavigate()
        {
            // The navigation points are added in order: target 1, target 2, then a point at the
            // goal area edge (x = 395) at target 2's height.
            MasterDribblePosition masterDribblePosition = _dribbleData.GetMasterDribblePosition(_phase);
            _playerTarget1.localPosition = masterDribblePosition.Target1Position;
            _playerTarget2.localPosition = masterDribblePosition.Target2Position;
            _playerView.CreateNavigater(_playerTarget1.localPosition);
            _playerView.CreateNavigater(_playerTarget2.localPosition);

            Vector3 goalAreaLeftUpPoint = new Vector3(GOAL_AREA_X, _playerTarget2.localPosition.y);
            _playerView.CreateNavigater(goalAreaLeftUpPoint);
        }

        /// <summary>
        /// Inits the enemy.
        /// </summary>
        private void InitEnemy()
        {
            MasterDribblePosition masterDribblePosition = _dribbleData.GetMasterDribblePosition(_phase);
            System.Collections.Generic.List<DribbleEnemyData> enemyList = _dribbleData.GetEnemyDataList(_phase);

            // Enemies are always placed at the two master positions for the current stage.
            _enemyViewList[0].Initialize(this, enemyList[0]);
            _enemyViewList[0].SetPosition(masterDribblePosition.Enemy1Position);
            _enemyViewList[1].Initialize(this, enemyList[1]);
            _enemyViewList[1].SetPosition(masterDribblePosition.Enemy2Position);
        }

        /// <summary>
        /// Inits the item.
        /// </summary>
        private void InitItem()
        {
            System.Collections.Generic.List<DribbleItemData> itemDataList = _dribbleData.GetItemDataList(_phase);

            // Slots past the data count are hidden, and the rest are shown and bound to their
            // data; with an empty list every slot is hidden.
            for (int count = 0; count < _itemViewList.Length; count++)
            {
                if (count >= itemDataList.Count)
                {
                    if (_itemViewList[count].gameObject.activeSelf)
                    {
                        _itemViewList[count].gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (!_itemViewList[count].gameObject.activeSelf)
                    {
                        _itemViewList[count].gameObject.SetActive(true);
                    }
                    _itemViewList[count].Initialize(itemDataList[count], this);
                }
            }
        }

        /// <summary>
        /// PhaseClear.
        /// </summary>
        /// <returns>The clear.</returns>
        private IEnumerator PhaseClear()
        {
            // The panel is refreshed with the score that ClearGame has just added.
            _charaStatusView.SetStatus("スコア", _gameScene.GetGameData().Score);

            _playerView.ResetTrajectory();
            // PHASE1 goes to PHASE2; any other stage goes to PHASE3.
            _phase = (_phase == DribblePhaseType.PHASE1) ? DribblePhaseType.PHASE2 : DribblePhaseType.PHASE3;
            // The goal is hidden during the transition so its trigger can't fire.
            _goalView.gameObject.SetActive(false);

            int enemyCount = 0;
            // 退却
            for (int count = 0; count < _enemyViewList.Length; count++)
            {
                StartCoroutine(_enemyViewList[count].ChangeAlpha(0f, () =>
                {
                    enemyCount++;
                }));
            }
            while (_enemyViewList.Length + 1 <= enemyCount)
            {
                yield return null;
            }

            // 敵パターン更新.
            InitEnemy();

            for (int count = 0; count < _itemViewList.Length; count++)
            {
                _itemViewList[count].HideItem();
            }
            InitItem();
            // 背景をスクロールさせる演出.
            yield return BackGroundScroll();

            for (int count = 0; count < _enemyViewList.Length; count++)
            {
                StartCoroutine(_enemyViewList[count].ChangeAlpha(1, () =>
                {
                }));
            }
            for (int count = 0; count < _itemViewList.Length; count++)
            {
                StartCoroutine(_itemViewList[count].ShowItem(1));
            }
            _goalView.gameObject.SetActive(true);
            // After the player is reset and the navigation is rebuilt, Ready is run again, and
            // input opens only once everything has reloaded.
            _playerView.Reset();
            InitNavigate();
            yield return Ready();
            _isEnd = false;
        }

        /// <summary>
        /// Backs the ground scroll.
        /// </summary>
        /// <returns>The ground scroll.</returns>
        private IEnumerator BackGroundScroll()
        {
            // Moves 40 units left each frame; the player icon moves with the backgrounds so that
            // it stays in place on the pitch.
            Vector3 addVector = Vector3.left * 40f;
            if (_phase == DribblePhaseType.PHASE2)
            {
                // For PHASE2 this scrolls until the second background reaches x ≤ 0, then snaps it
                // to 0 and parks the first one at the kept position; PHASE3 does the same with the
                // roles swapped. If a background started at x = 1000, this would take 25 frames.
                while (_backGround2.localPosition.x > 0)
                {
                    _backGround1.localPosition += addVector;
                    _backGround2.localPosition += addVector;
                    _playerView.transform.localPosition += addVector;
                    yield return null;
                }

                _backGround2.localPosition = Vector3.zero;
                _backGround1.localPosition = _spareBgPosition;
            }
            else if (_phase == DribblePhaseType.PHASE3)
            {
                while (_backGround1.localPosition.x > 0)
                {
                    _backGround1.localPosition += addVector;
                    _backGround2.localPosition += addVector;
                    _playerView.transform.localPosition += addVector;
                    yield return null;
                }

                _backGround1.localPosition = Vector3.zero;
                _backGround2.localPosition = _spareBgPosition;
            }
        }

        /// <summary>
        /// ステータスアップ技演出.
        /// </summary>
        /// <returns>The status up waza.</returns>
        private IEnumerator StatusUpWaza()
        {
            // Counts up by 33 per frame. For example, 100 toward 200 gives 133, 166, 199 and 232,
            // and the line after the loop clamps it to 200; input reopens only after that.
            while (_playerDribble < _charaData.DribbleStatusAfter)
            {
                _playerDribble += 33;
                _playerView.ShowDribbleStatus(true);  
                yield return null;
            }

            _playerDribble = _charaData.DribbleStatusAfter;
            _playerView.ShowDribbleStatus();
            _isEnd = false;
        }
    }
}
