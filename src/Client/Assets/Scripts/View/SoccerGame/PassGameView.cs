/*
 * Runs one round of the pass minigame. Initialize picks the passer, which is the pass-data
 * character whose id matches the game data's dribble character, and sends every other character to
 * the target list; it then places the views and starts Ready, which polls until all sprites have
 * loaded and sets IsReady. StartGame clears _isEnd. A flick then reaches CallFlickBallMove, which
 * launches the ball and the targets, and the ball in turn calls StartCutInWaza. The _isEnd flag
 * gates Update here and in the ball, enemy and target views. ClearGame or FailedGame set the flag
 * and write the phase result and the next game type back to the scene's game data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.SoccerGame;
using Allavo.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.SoccerGame
{
    /// <summary>
    /// LPパスゲームのメイン処理を担当するViewクラス.
    /// </summary>
    public class PassGameView : ViewMonoBehaviour
    {
        /// <summary> ボールのビュー. </summary>
        [SerializeField]
        private PassIconBallView _ballView = null;

        /// <summary>
        /// Flick input source. Initialize hands it CallFlickBallMove and the ball's starting
        /// position, and CallFlickBallMove resets it after each flick.
        /// </summary>
        [SerializeField]
        private SoccerGameFlickView _flickView = null;

        /// <summary> パスプレイヤーのSDビュー. </summary>
        [SerializeField]
        private SdCharaObjectView _passPlayerObjectView = null;

        /// <summary> パスプレイヤーのステータス. </summary>
        [SerializeField]
        private Text _passPlayerStatusText = null;

        /// <summary> ターゲットの1人目のビュー. </summary>
        [SerializeField]
        private PassIconTargetView _target1View = null;

        /// <summary> ターゲットの2人目のビュー. </summary>
        [SerializeField]
        private PassIconTargetView _target2View = null;

        /// <summary> 敵のビュー. </summary>
        [SerializeField]
        private PassIconEnemyView[] _enemyViews = new PassIconEnemyView[2];

        /// <summary> 下部キャラ情報表示テキスト. </summary>
        [SerializeField]
        private CharaStatusView _statusView = null;

        /// <summary> キャンバスグループ. </summary>
        [SerializeField]
        private CanvasGroup _canvasGroup = null;

        /// <summary>
        /// Arrow pointing at the first target until a flick. It is hidden when there is no first
        /// target, yet Update still calls UpdateArrowObject on it every running frame.
        /// </summary>
        [SerializeField]
        private ArrowObjectView _arrowTarget1;

        [SerializeField]
        private ArrowObjectView _arrowTarget2;

        /// <summary>
        /// Source of the game data and the cut-in, set in Initialize, so every other method relies
        /// on Initialize having run first.
        /// </summary>
        private SoccerGameScene _gameScene = null;

        private PassData _passData = null;

        /// <summary>
        /// Assigned only when a pass-data CharaId equals the game data's DribbleCharaId. If several
        /// match, the last one wins.
        /// </summary>
        private PassCharacterData _passCharacter = null;

        /// <summary>
        /// Every non-passer character in pass-data order. Only the first two get target views.
        /// </summary>
        private List<PassCharacterData> _targetList = null;

        /// <summary>
        /// Starts true so that this Update and the child views, which poll IsEndGame, stay idle
        /// until StartGame.
        /// </summary>
        private bool _isEnd = true;

        private bool _isReady = false;

        /// <summary> プレイゲーム状態の取得. </summary>
        public bool IsReady
        {
            get
            {
                return this._isReady;
            }
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="gameScene">サッカーゲームシーン</param>
        /// <param name="passData">パスデータ</param>
        public void Initialize(SoccerGameScene gameScene, PassData passData)
        {
            this._gameScene = gameScene;
            this._passData = passData;
            // A new list on each call, so a repeated Initialize does not keep earlier targets.
            this._targetList = new List<PassCharacterData>();

            SoccerGameData gameData = this._gameScene.GetGameData();

            // ターゲットのリストの登録してドリブルキャラの登録
            for (int i = 0; i < this._passData.CharacterDataList.Count; i++)
            {
                // ドリブルキャラと被った場合
                if (gameData.DribbleCharaId == this._passData.CharacterDataList[i].CharaId)
                {
                    // The continue keeps the passer out of the target list.
                    this._passCharacter = this._passData.CharacterDataList[i];
                    continue;
                }

                // ターゲットリストに追加
                this._targetList.Add(this._passData.CharacterDataList[i]);
            }

            // キャラクターのビュー設定
            this._passPlayerObjectView.LoadSdCharaImage(this._passCharacter.CharaId);

            // On second and later calls the ball view resets to the position it recorded on its
            // first Initialize.
            this._ballView.Initialize(this);

            // 敵の初期化
            for (int i = this._enemyViews.Length, j = 0; j < i; j++)
            {
                // The loop is bounded by the number of enemy views, and this break stops it early
                // when the data has fewer enemies. For example, 2 views and 1 enemy entry
                // initialize only view 0.
                if (this._passData.EnemyDataList.Count <= j)
                {
                    break;
                }

                this._enemyViews[j].Initialize(this, this._passData.EnemyDataList[j]);
            }

            // ターゲットも表示（配列で指定する）
            if (this._targetList.Count >= 1)
            {
                // The position comes from the master pass position. It is set before the view's
                // Initialize, which reads the data's InitPosition to place the view.
                this._targetList[0].SetPosition(_passData.MasterPassPosition.Target1);
                this._target1View.Initialize(this, this._targetList[0]);
                this._target1View.gameObject.SetActive(true);

                this._arrowTarget1.Initialize();
                this._arrowTarget1.SetActive(true);
                // Aims at the target view's local position as placed by Initialize just above.
                this._arrowTarget1.SetTarget(this._target1View.transform.localPosition);
            }
            else
            {
                // A hidden target is skipped by Ready's wait because Ready checks activeSelf.
                this._target1View.gameObject.SetActive(false);
                this._arrowTarget1.SetActive(false);
            }

            if (this._targetList.Count >= 2)
            {
                this._targetList[1].SetPosition(_passData.MasterPassPosition.Target2);
                this._target2View.Initialize(this, this._targetList[1]);
                this._target2View.gameObject.SetActive(true);

                this._arrowTarget2.Initialize();
                this._arrowTarget2.SetActive(true);
                this._arrowTarget2.SetTarget(this._target2View.transform.localPosition);
            }
            else
            {
                this._target2View.gameObject.SetActive(false);
                this._arrowTarget2.SetActive(false);
            }

            // ステータス表示
            this._passPlayerStatusText.SetText("{0}", this._passCharacter.PassStatusBefore);
            // The name shown comes from the global character list. The status view shows the
            // running game score, not the pass status.
            Domain.Chara.Chara character = GlobalData.Instance.CharaList.GetChara(this._passCharacter.CharaId);
            this._statusView.SetCharaName(character.Name);
            this._statusView.SetStatus("スコア", gameData.Score);
            this._statusView.LoadCharaIcon(this._passCharacter.CharaId);

            this._flickView.Initialize(this.CallFlickBallMove, this._ballView.transform.localPosition);

            // IsReady stays false until this coroutine finishes its waits.
            this.StartCoroutine(this.Ready());
        }

        /// <summary>
        /// プレイゲーム状態の開始.
        /// </summary>
        public IEnumerator Ready()
        {
            // Recounts all enemy views from zero each frame until every one reports a loaded
            // sprite.
            int maxEnemyCount = this._enemyViews.Length;
            int enemyReadyCount = 0;

            while (enemyReadyCount < maxEnemyCount)
            {
                enemyReadyCount = 0;
                for (int i = 0; i < maxEnemyCount; i++)
                {
                    enemyReadyCount += this._enemyViews[i].IsLoad() ? 1 : 0;
                }

                yield return null;
            }

            while (!this._passPlayerObjectView.IsLoad)
            {
                yield return null;
            }

            // Only active targets are waited on, since a hidden one was never given a character to
            // load.
            if (this._target1View.gameObject.activeSelf)
            {
                while (!this._target1View.IsLoad())
                {
                    yield return null;
                }
            }

            if (this._target2View.gameObject.activeSelf)
            {
                while (!this._target2View.IsLoad())
                {
                    yield return null;
                }
            }

            // The last wait is for the status view's character icon. Only after it does the view
            // report ready.
            while (!this._statusView.IsLoadChara())
            {
                yield return null;
            }

            this._isReady = true;
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        public void StartGame()
        {
            // Clears only the end flag. The ball, enemies and targets act from their next Update.
            this._isEnd = false;
        }

        /// <summary>
        /// Gives the scene two callbacks. One sets _isEnd, which pauses every view's Update; the
        /// other runs StatusUpWaza, which clears _isEnd again when its count-up ends.
        /// </summary>
        public void StartCutInWaza()
        {
            this._gameScene.StartSoccerMangaWaza(
                this._passCharacter.WazaId,
                ()=>
                {
                    this._isEnd = true;
                },
                () =>
                {
                    this.StartCoroutine(this.StatusUpWaza());
                }
            );
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        private void Update()
        {
            if (this._isEnd)
            {
                return;
            }

            // Checked here as well as in the ball's own Update. FailedGame sets _isEnd, so the
            // arrows still update this frame and Update returns early from the next.
            if (this._ballView.IsOutOfAreaBall())
            {
                this.FailedGame();
            }

            this._arrowTarget1.UpdateArrowObject();
            this._arrowTarget2.UpdateArrowObject();
        }

        /// <summary>
        /// ゲームが終了しているか.
        /// </summary>
        /// <returns>終了しているか</returns>
        public bool IsEndGame()
        {
            return this._isEnd;
        }

        /// <summary>
        /// ゲームクリア処理.
        /// </summary>
        /// <param name="charaId">次のドリブルしたいキャラクターのID</param>
        public void ClearGame(int charaId)
        {
            // Set first so that later collisions and Updates, which all check IsEndGame, do
            // nothing.
            this._isEnd = true;

            // スコア計算
            SoccerGameData gameData = this._gameScene.GetGameData();
            // The score gains the passer's post-skill status plus that of the target whose id
            // matches. For example, 300 and 250 add 550. An id matching no target adds only the
            // passer's value.
            gameData.AddScore(this._passCharacter.PassStatusAfter);

            for (int i = 0; i < this._targetList.Count; i++)
            {
                if (this._targetList[i].CharaId == charaId)
                {
                    gameData.AddScore(this._targetList[i].PassStatusAfter);
                }
            }

            // 次のゲームのドリブルキャラ登録
            if (gameData.GetDribblePhaseResult(DribblePhaseType.PHASE1) == (int)DribblePhaseResultType.NO_ACT
                && gameData.GetGameResult(SoccerGameType.PASS_PHASE) == (int)PassPhaseResultType.NO_ACT)
            {
                // When dribble phase 1 and the pass phase both still read NO_ACT, play returns to
                // dribble phase 3 with the receiver; otherwise it goes to the shoot phase. The
                // pass result read here is the one from before SaveGameResult below records
                // SUCCESS.
                gameData.SetPlayGameType(SoccerGameType.DRIBBLE_PHASE);
                gameData.SetDribblePhase(DribblePhaseType.PHASE3);
                gameData.SetDribbleCharaId(charaId);
            }
            else
            {
                gameData.SetPlayGameType(SoccerGameType.SHOOT_PHASE);
                gameData.SetShootCharaId(charaId);
            }

            gameData.SaveGameResult(SoccerGameType.PASS_PHASE, (int)PassPhaseResultType.SUCCESS);
            this._gameScene.SaveGameData(gameData, false);
        }

        /// <summary>
        /// ゲームオーバー処理.
        /// </summary>
        public void FailedGame()
        {
            // All shown callers check IsEndGame first, so setting the flag before anything else
            // keeps the failure from being recorded twice in one round.
            this._isEnd = true;
            SoccerGameData gameData = this._gameScene.GetGameData();
            gameData.SaveGameResult(SoccerGameType.PASS_PHASE, (int)PassPhaseResultType.FAILED);
            gameData.SetPlayGameType(SoccerGameType.DEFENSE_PHASE);
            this._gameScene.SaveGameData(gameData, false);
        }

        public float GetCanvasGroupAlpha()
        {
            return this._canvasGroup.alpha;
        }

        public void SetCanvasGroupAlpha(float alpha)
        {
            this._canvasGroup.alpha = alpha;
        }

        /// <summary>
        /// Hides both arrows and readies the flick view for new input. It then launches the ball,
        /// which starts the cut-in, and sends both target views toward the ball's path using the
        /// ball's position at the moment of the flick.
        /// </summary>
        public void CallFlickBallMove(Vector3 vector)
        {
            this._arrowTarget1.SetActive(false);
            this._arrowTarget2.SetActive(false);
            this._flickView.Reset();
            this._ballView.SetAddMoveVector(vector);
            this._target1View.StartMove(vector, this._ballView.transform.localPosition);
            this._target2View.StartMove(vector, this._ballView.transform.localPosition);
        }

        private IEnumerator StatusUpWaza()
        {
            // Counts the shown status up by 33 per frame, then snaps to the exact after value. For
            // example, 100 to 200 shows 133, 166, 199, 232 and then 200. If after is not above
            // before, the loop is skipped and the colour stays unchanged.
            int passStatus = this._passCharacter.PassStatusBefore;

            while (passStatus < this._passCharacter.PassStatusAfter)
            {
                passStatus += 33;
                this._passPlayerStatusText.SetText("{0}", passStatus);
                this._passPlayerStatusText.color = Color.magenta;

                yield return null;
            }

            this._passPlayerStatusText.SetText("{0}", this._passCharacter.PassStatusAfter);
            AudioManager.Instance.PlaySE((int)SE.ID.SOCCER_GAME_FLICK);
            // Clears the end flag so the ball, enemies and targets resume moving after the cut-in.
            this._isEnd = false;
        }
    }
}
