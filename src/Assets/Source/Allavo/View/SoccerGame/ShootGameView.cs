/*
 * Runs the shoot phase of the soccer minigame. Initialize wires the ball, goal, keeper, flick and
 * arrow subviews to this view and fills the status panel. The Ready coroutine then raises IsReady
 * once the keeper sprite and the shooter icon have loaded. _isEnd starts true and acts as the
 * shared pause flag: the ball's and keeper's Update methods return early while IsEndGame() is
 * true, so nothing moves until StartGame clears it. A flick reaches CallSetTargetFromMoveVector,
 * which starts the special-move cut-in, launches the ball and hands the ball's target to the
 * keeper. The ball's collision checks, or the ball leaving the area, end the phase through
 * ClearGame or FailedGame, which record the result and the next game type in the scene's game
 * data.
 */
using Amazing;
using Amazing.Unity;
using Allavo.Domain.Core;
using Allavo.Domain.SoccerGame;
using Allavo.Scene;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.SoccerGame
{
    /// <summary>
    /// シュートゲーム用ビュー
    /// </summary>
    public class ShootGameView : ViewMonoBehaviour
    {
        # region メンバ
        /// <summary>
        /// Ball subview; its starting local position is also the origin handed to the flick view.
        /// </summary>
        [SerializeField]
        private ShootIconBallView _ballView = null;

        [SerializeField]
        private SoccerGameFlickView _flickView = null;

        [SerializeField]
        private ShootIconEnemyView _enemyView = null;

        [SerializeField]
        private CharaStatusView _statusView = null;

        [SerializeField]
        private CharaStatusView _enemyStatusView = null;

        [SerializeField]
        private ShootGoalView _goalView = null;

        [SerializeField]
        private CanvasGroup _canvasGroup = null;

        [SerializeField]
        private ArrowObjectView _arrowObjectView = null;

        [SerializeField]
        private RectTransform _targetCircle = null;

        [SerializeField]
        private Text _enemyStatusText = null;

        [SerializeField]
        private Text _playerStatusText = null;

        /// <summary>
        /// Set only in Initialize, so every other method that reaches the scene needs Initialize to
        /// have run first.
        /// </summary>
        private SoccerGameScene _gameScene = null;
        private ShootData _shootData = null;
        private ShootCharaData _shootChara = null;
        /// <summary>
        /// Set once by Ready and never cleared by this class.
        /// </summary>
        private bool _isReady = false;
        /// <summary>
        /// The right-hand point is used at start and whenever the keeper turns to face left; the
        /// left-hand point is used when it turns to face right.
        /// </summary>
        private Vector3 _rightArrow = new Vector3(180f, 80f);
        private Vector3 _leftArrow = new Vector3(-180f, 80f);
        /// <summary>
        /// Pause flag read by the ball and keeper through IsEndGame. It is true until StartGame,
        /// and is set again by ClearGame, FailedGame and the cut-in's first callback.
        /// </summary>
        private bool _isEnd = true;

        # endregion

        /// <summary>
        /// 準備完了しているかどうか
        /// </summary>
        public bool IsReady { get { return this._isReady; } }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(SoccerGameScene gameScene, ShootData shootData,ShootCharaData shootCharaData)
        {
            this._gameScene = gameScene;

            this._shootData = shootData;
            this._shootChara = shootCharaData;
            this._ballView.Initialize(this,this._shootChara);
            this._goalView.Initialize(this);
            this._enemyView.Initialize(this, this._shootData);

            // The character record supplies only the name; the icon is loaded separately below,
            // and Ready waits for that load.
            var CharaData = GlobalData.Instance.CharaList.GetChara(this._shootChara.ShootCharaId);
            this._statusView.SetCharaName(CharaData.Name);
            this._statusView.SetStatus("スコア", this._gameScene.GetGameData().Score);
            
            this._statusView.LoadCharaIcon(this._shootChara.ShootCharaId);

            // The flick view reports its flick vector to CallSetTargetFromMoveVector, measured
            // from the ball's starting local position.
            this._flickView.Initialize(CallSetTargetFromMoveVector,this._ballView.transform.localPosition);
            this._arrowObjectView.Initialize();
            this._arrowObjectView.SetActive(true);
            this._arrowObjectView.SetAddScale(0.06f);
            // Arrow and target circle start on the right-hand point, matching the keeper, which
            // its own Initialize turns to face left.
            this._arrowObjectView.SetTarget(this._rightArrow);

            this._targetCircle.localPosition = this._rightArrow;

            this._enemyStatusText.gameObject.SetActive(true);
            // Both strength values stay visible only while aiming; CallSetTargetFromMoveVector
            // hides them.
            this._enemyStatusText.SetText("{0}", this._shootData.EnemyDefenseStatus);
            this._playerStatusText.gameObject.SetActive(true);
            this._playerStatusText.SetText("{0}", this._shootChara.ShootStatusBefore);

            // Sprite and icon loads finish later, so readiness is polled in a coroutine instead of
            // being set here.
            StartCoroutine(Ready());
        }

        /// <summary>
        /// 準備することのできるコルーチン
        /// </summary>
        public IEnumerator Ready()
        {
            // The two waits run in sequence, one check per frame, so IsReady becomes true only
            // after both the keeper sprite and the shooter icon report loaded; if either never
            // loads, it stays false.
            while (!this._enemyView.isLoadSd())
            {
                yield return null;
            }

            while (!this._statusView.IsLoadChara())
            {
                yield return null;
            }

            this._isReady = true;
        }

        /// <summary>
        /// ゲームを開始する
        /// </summary>
        public void StartGame()
        {
            this._isEnd = false;
            // The circle marks where the arrow currently points and is hidden again when the flick
            // arrives.
            this._targetCircle.gameObject.SetActive(true);
        }

        /// <summary>
        /// 必殺技の演出を開始する
        /// </summary>
        public void StartCutInWaza()
        {
            // The first callback pauses the ball and keeper by setting _isEnd; the second starts
            // StatusUpWaza, which clears _isEnd so play resumes.
            this._gameScene.StartSoccerMangaWaza(this._shootChara.WazaId, () => 
            {
                this._isEnd = true;
            }, () =>
            {
                StartCoroutine(StatusUpWaza());
            });
        }

        /// <summary>
        /// 更新する
        /// </summary>
        private void Update()
        {
            if (this._isEnd)
            {
                return;
            }

            // FailedGame sets _isEnd, so from the next frame this check and the arrow update stop;
            // on the frame of failure the arrow still updates once.
            if (this._ballView.IsOutOfAreaBall())
            {
                FailedGame();
            }

            this._arrowObjectView.UpdateArrowObject();
        }

        /// <summary>
        /// ゲームが終了したかどうか
        /// </summary>
        /// <returns></returns>
        public bool IsEndGame()
        {
            return this._isEnd;
        }

        /// <summary>
        /// ゲームをクリアしたとき
        /// </summary>
        public void ClearGame()
        {
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE(23);
            this._isEnd = true;
            var SoccerGameData = this._gameScene.GetGameData();

            // The score gain is the boosted ShootStatusAfter, not the value shown before the
            // cut-in.
            SoccerGameData.AddScore(this._shootChara.ShootStatusAfter);
            // Result 1 marks the shoot phase as won; FailedGame records 0 for the same phase.
            SoccerGameData.SaveGameResult(SoccerGameType.SHOOT_PHASE, 1);

            SoccerGameData.SetPlayGameType(SoccerGameType.RESULT);
            this._gameScene.SaveGameData(SoccerGameData, false);
        }

        /// <summary>
        /// 失敗したとき
        /// </summary>
        public void FailedGame()
        {
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE(24);
            this._isEnd = true;
            var soccerGameData = this._gameScene.GetGameData();
            soccerGameData.SaveGameResult(SoccerGameType.SHOOT_PHASE, 0);
            // A miss sends the flow on to the defense phase instead of the result.
            soccerGameData.SetPlayGameType(SoccerGameType.DEFENSE_PHASE);
            this._gameScene.SaveGameData(soccerGameData,false);
        }

        /// <summary>
        /// 目標方向から目標地点を入力する
        /// </summary>
        /// <param name="addMoveVector"></param>
        public void CallSetTargetFromMoveVector(Vector3 addMoveVector)
        {
            // The cut-in starts before the ball and keeper get their targets; while its callback
            // holds _isEnd true, both views stop moving until StatusUpWaza clears it.
            StartCutInWaza();
            this._arrowObjectView.SetActive(false);
            this._targetCircle.gameObject.SetActive(false);
            // ボールと目標地点の追加させる移動距離を、
            // フリックの処理の移動距離から計算して求める
            Vector3 targetPoint = this._ballView.CalcTargetPoint(addMoveVector);

            // キーパーに向かわせる場所にいるときの時間を求める
            float speedTime = this._ballView.GetSpeedTime();

            // キーパーAIを起動させる
            this._enemyView.SetTargetPoint(targetPoint, speedTime);
            this._enemyStatusText.gameObject.SetActive(false);
            this._playerStatusText.gameObject.SetActive(false);
        }

        /// <summary>
        /// 矢印の方向を変える
        /// </summary>
        /// <param name="isEnemyRight"></param>
        public void ChangeDirectionArrow(bool isEnemyRight)
        {
            // isEnemyRight is true when the keeper has just turned to face right, so the arrow and
            // circle move to the opposite, left-hand point.
            if (isEnemyRight)
            {
                this._arrowObjectView.SetTarget(this._leftArrow);
                this._targetCircle.localPosition = this._leftArrow;
            }
            else
            {
                this._arrowObjectView.SetTarget(this._rightArrow);
                this._targetCircle.localPosition = this._rightArrow;
            }
        }

        /// <summary>
        /// キャンバスグループのアルファ値を取得する
        /// </summary>
        public float GetCanvasGroupAlpha()
        {
            return this._canvasGroup.alpha;
        }

        /// <summary>
        /// キャンバスグループのアルファ値を設定する
        /// </summary>
        /// <param name="alpha"></param>
        public void SetCanvasGroupAlpha(float alpha)
        {
            this._canvasGroup.alpha = alpha;
        }

        /// <summary>
        /// ステータスアップする
        /// </summary>
        private IEnumerator StatusUpWaza()
        {
            // Clearing _isEnd here is what resumes the ball, the keeper and this view's Update
            // after the cut-in.
            this._isEnd = false;
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE(11);
            int status = this._shootChara.ShootStatusBefore;
            // Adds 22 per frame. For example, with before 100 and after 150 it shows 122, 144 and
            // 166 on three frames, then the line after the loop writes the exact 150. If
            // ShootStatusAfter is not above ShootStatusBefore, the loop is skipped, only the final
            // value is written, and the color is not changed.
            while (status < this._shootChara.ShootStatusAfter)
            {
                status += 22;
                this._playerStatusText.SetText("{0}", status);
                this._playerStatusText.color = Color.magenta;

                yield return null;
            }

            // 最終値を表示する
            this._playerStatusText.SetText("{0}", this._shootChara.ShootStatusAfter);
        }
    }
}
