/*
 * Runs the defense phase screen: Initialize wires the enemy, ball, flick input, arrow and status
 * panel, and the Ready coroutine raises IsReady once the enemy and character icon have loaded.
 * _isEnd starts true, so Update does nothing until StartGame or the status-up coroutine clears it.
 * A finished flick reaches GetFlickVector, which passes the vector to the ball view and briefly
 * shows a collider stretched along the swipe. The cut-in, CallShoot and ShowArrow calls drive the
 * presentation. ClearGame and FailedGame close the phase by writing the result and the next game
 * type into the shared game data and saving it through the scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Domain;
using Allavo.Domain.Chara;
using Allavo.Domain.SoccerGame;
using Allavo.Domain.Core;
using Allavo.Scene;

namespace Allavo.View.SoccerGame
{
    public class DefenseGameView : ViewMonoBehaviour
    {

        /// <summary>
        /// Flick input source; Initialize gives it GetFlickVector as the callback for each finished
        /// swipe.
        /// </summary>
        [SerializeField]
        private SoccerGameFlickView _flickView = null;

        [SerializeField]
        private DefenseEnemyView _defenseEnemyView = null;

        [SerializeField]
        private DefenseBallView _defenseBallView = null;

        [SerializeField]
        private CharaStatusView _charaStatusView = null;

        [SerializeField]
        private CharaStatusView _enemyStatusView = null;

        [SerializeField]
        private CanvasGroup _canvasGroup = null;

        [SerializeField]
        private ArrowObjectView _arrowObjectView = null;

        [SerializeField]
        private RectTransform _flickColliderTransform = null;

        [SerializeField]
        private BoxCollider2D _flickCollider = null;

        /// <summary>
        /// Shows the defense value; it is hidden once the shot starts in CallShoot.
        /// </summary>
        [SerializeField]
        private Text _playerStatusText = null;

        // ゲームシーン.
        private SoccerGameScene _gameScene = null;

        // ディフェンスフェイズのデータ.
        private DefenseData _defenseData = null;

        // フリックした際の入力方向.
        private Vector3 _flickVector = Vector3.zero;

        // 読み込みの判定.
        private bool _isReady = false;

        // ゲーム終了判定.
        private bool _isEnd = true;

        /// <summary>
        /// Polled by the caller before StartGame, since loading finishes over several frames.
        /// </summary>
        public bool IsReady { get { return _isReady; } }

        /// <summary>
        /// DefmenseGameViewの初期化.
        /// </summary>
        /// <param name="gameScene">Game scene.</param>
        /// <param name="defenseData">Defense data.</param>
        public void Initialize(SoccerGameScene gameScene, DefenseData defenseData)
        {
            // The scene and defense data must be stored before the child views are initialized,
            // because they receive this view and read the same data.
            _gameScene = gameScene;
            _defenseData = defenseData;

            _defenseEnemyView.Initialize(this, _defenseData);
            _defenseBallView.Initialize(this, _defenseData);

            Domain.Chara.Chara masterChara = GlobalData.Instance.CharaList.GetChara(_defenseData.DefenseCharaId);
            _charaStatusView.SetCharaName(masterChara.Name);
            _charaStatusView.SetStatus("スコア", _gameScene.GetGameData().Score);
            _charaStatusView.LoadCharaIcon(_defenseData.DefenseCharaId);

            // The flick view is given this object's local position, and the interval is set to 30.
            _flickView.Initialize(GetFlickVector, transform.localPosition);
            _flickView.SetInterval(30f);

            // The swipe collider stays hidden until ShowFlickCollider turns it on for a few
            // frames.
            _flickCollider.gameObject.SetActive(false);

            _arrowObjectView.Initialize();
            _arrowObjectView.SetActive(false);
            _arrowObjectView.SetAddScale(0.1f);

            _playerStatusText.gameObject.SetActive(true);
            // Starts at the before value; StatusUpWaza later counts it up to the after value.
            _playerStatusText.SetText("{0}", _defenseData.DefenseStatusBefore);

            // Loading finishes asynchronously, so readiness is reported later through IsReady
            // rather than at the end of this method.
            StartCoroutine(Ready());
        }

        /// <summary>
        /// Ready this instance.
        /// </summary>
        public IEnumerator Ready()
        {
            // Waits frame by frame for the enemy to load first, then for the character icon;
            // IsReady stays false until both are done.
            while (!_defenseEnemyView.IsLoadSD())
            {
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
            _isEnd = false;
        }

        /// <summary>
        /// カットイン漫画起動.
        /// </summary>
        public void StartCutInWaza()
        {
            // The first callback ends input by setting _isEnd; the second starts StatusUpWaza,
            // which sets _isEnd back to false and animates the stat.
            _gameScene.StartSoccerMangaWaza(_defenseData.WazaId, 
                () =>
                {
                    _isEnd = true;
                },
                () =>
                {
                    StartCoroutine(StatusUpWaza());
                });
        }

        private void Update()
        {
            // While ended or not yet started, the arrow is not updated.
            if (_isEnd)
            {
                return;
            }

            _arrowObjectView.UpdateArrowObject();
        }

        /// <summary>
        /// ゲーム終了判定.
        /// </summary>
        public bool IsEndGame()
        {
            return _isEnd;
        }

        /// <summary>
        /// Clears the game.
        /// </summary>
        public void ClearGame()
        {
            // The arrow is hidden and input stopped before the result is saved, so no further
            // arrow updates or drags run.
            _arrowObjectView.SetActive(false);
            _isEnd = true;

            SoccerGameData gameData = _gameScene.GetGameData();
            // The score gains the after value even if the cut-in never ran.
            gameData.AddScore(this._defenseData.DefenseStatusAfter);
            gameData.SaveGameResult(SoccerGameType.DEFENSE_PHASE, 1);
            gameData.SetPlayGameType(SoccerGameType.RESULT);

            _gameScene.SaveGameData(gameData, false);
        }
        
        /// <summary>
        /// Faileds the game.
        /// </summary>
        public void FailedGame()
        {
            _arrowObjectView.SetActive(false);
            _isEnd = true;

            SoccerGameData gameData = _gameScene.GetGameData();
            // A failure adds no score and records 0 where a clear records 1; both move on to the
            // RESULT game type.
            gameData.SaveGameResult(SoccerGameType.DEFENSE_PHASE, 0);
            gameData.SetPlayGameType(SoccerGameType.RESULT);

            _gameScene.SaveGameData(gameData, false);
        }

        /// <summary>
        /// Calls the shoot.
        /// </summary>
        public void CallShoot(Vector3 target)
        {
            // The ball moves toward the given target; the status text is hidden for the rest of
            // the shot.
            _defenseBallView.StartMove(target);
            _playerStatusText.gameObject.SetActive(false);
            Singleton<AudioManager>.Instance.PlaySE(11);
        }

        /// <summary>
        /// Gets the sheet alpha.
        /// </summary>
        /// <returns>The sheet alpha.</returns>
        public float GetCanvasGroupAlpha()
        {
            return _canvasGroup.alpha;
        }

        /// <summary>
        /// Sets the sheet alpha.
        /// </summary>
        /// <param name="alpha">Alpha.</param>
        public void SetCanvasGroupAlpha(float alpha)
        {
            _canvasGroup.alpha = alpha;
        }

        /// <summary>
        /// Shows the arrow.
        /// </summary>
        public void ShowArrow(Vector3 targetPoint)
        {
            // The arrow is placed only once, while it is inactive; later calls leave its position
            // unchanged until it is hidden again.
            if (_arrowObjectView.gameObject.activeSelf)
            {
                return;
            }

            if (!_arrowObjectView.gameObject.activeSelf)
            {
                // When the ball is left of centre, the arrow is mirrored with a 180 degree Y
                // rotation.
                if (_defenseBallView.transform.localPosition.x < 0)
                {
                    _arrowObjectView.transform.rotation = Quaternion.Euler(0f, 180f, 45f);
                }
                _arrowObjectView.SetActive(true);
            }

            // playerの位置とターゲットの位置から矢印の表示位置を決める.
            int fixedX = -40;
            // The 40 unit horizontal offset flips sign with the ball's side. For example, target
            // (100, 200) with the ball on the right gives (60, 150); with the ball on the left it
            // gives (140, 150).
            if (_defenseBallView.transform.localPosition.x < 0)
            {
                fixedX = fixedX * -1;
            }

            Vector3 updatePoint = targetPoint;
            updatePoint.x += fixedX;
            updatePoint.y -= 50f;
            _arrowObjectView.transform.localPosition = updatePoint;
        }

        /// <summary>
        /// Gets the flick vector.
        /// </summary>
        /// <param name="vector">Vector.</param>
        public void GetFlickVector(Vector3 vector)
        {
            // The flick flag is reset first so the flick view can accept the next swipe; then the
            // vector goes to the ball and the swipe collider is shown.
            _flickView.ResetFlickFlag();
            _flickVector = vector;
            _defenseBallView.SetFlickVector(vector);
            StartCoroutine(ShowFlickCollider());
        }

        /// <summary>
        /// Shows a collider laid along the swipe, from touch start toward touch end, for about ten
        /// frames, then hides it again.
        /// </summary>
        private IEnumerator ShowFlickCollider()
        {
            _flickCollider.gameObject.SetActive(true);

            Vector3 startPoint = _flickView.GetTouchStartPoint();
            Vector3 endPoint = _flickView.GetTouchEndPoint();

            // 角度を求める.
            float angle = Amazing.MathUtility.getFromToAngle(startPoint, endPoint);
            // The collider is rotated by the angle returned for start to end.
            _flickColliderTransform.rotation = Quaternion.Euler(0f, 0f, angle);

            // 距離から長さを求める.
            float dis = Amazing.MathUtility.getDistance2D(startPoint, endPoint);
            // Only the height changes, set to the swipe length; the width keeps its scene value.
            _flickColliderTransform.sizeDelta = new Vector2(_flickColliderTransform.sizeDelta.x, dis);
            _flickColliderTransform.localPosition = startPoint;

            // Keeps the collider active for ten rendered frames.
            int counter = 10;
            while (counter > 0)
            {
                counter--;
                yield return null;
            }

            _flickCollider.gameObject.SetActive(false);
        }

        /// <summary>
        /// ステータスアップ技演出.
        /// </summary>
        /// <returns>The status up waza.</returns>
        private IEnumerator StatusUpWaza()
        {
            // Reopens input after the cut-in callback closed it.
            _isEnd = false;
            Singleton<AudioManager>.Instance.PlaySE(24);

            int defenseStatus = _defenseData.DefenseStatusBefore;
            // Counts up by 22 each frame. For example, from 100 toward 150 it shows 122, 144 and
            // 166; the line after the loop then shows exactly 150. If before is already at or
            // above after, the loop is skipped.
            while (defenseStatus < _defenseData.DefenseStatusAfter)
            {
                defenseStatus += 22;
                _playerStatusText.SetText("{0}", defenseStatus);
                _playerStatusText.color = Color.magenta;
                yield return null;
            }

            // Overwrites the overshoot of the last step with the exact after value.
            _playerStatusText.SetText("{0}", _defenseData.DefenseStatusAfter);
        }
    }
}
