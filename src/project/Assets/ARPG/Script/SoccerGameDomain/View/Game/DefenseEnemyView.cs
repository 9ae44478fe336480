/*
 * Drives the shooter in the defence mini-game. After a wait the shooter walks left, switches to
 * the kick animation near the centre, and triggers a shot at a randomly chosen target point.
 * Initialize loads the sprite, shows the shot power and turns the position IDs from the defence
 * data into target coordinates. Reset puts the shooter back at its start position with both
 * counters restored. Update runs MoveEnemy each frame until the shot is fired or the game view
 * reports the end of the game.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

using SoccerGameDomain = Allavo.Domain.SoccerGame;
using Amazing;
using Amazing.Unity;


namespace Allavo.View.SoccerGame
{
    /// <summary>
    /// ディフェンスの敵シューターのビュークラス.
    /// </summary>
    public class DefenseEnemyView : ViewMonoBehaviour
    {
        #region Constant 

        /// <summary>
        /// 出現までのウェイト.
        /// </summary>
        private const int START_COUNT = 30;
        #endregion Constant 

        #region Serialize Variable
        /// <summary>
        /// 自分の座標.
        /// </summary>
        [SerializeField]
        private RectTransform _thisTransform = null;

        /// <summary>
        /// SDイメージオブジェクト.
        /// </summary>
        [SerializeField]
        private SdCharaObjectView _shooterObjectView = null;

        /// <summary>
        /// シューターのアニメーター.
        /// </summary>
        [SerializeField]
        private Animator _shooterAnim = null;

        /// <summary>
        /// シュート威力を表示するテキスト.
        /// </summary>
        [SerializeField]
        private Text _statusText = null;
        #endregion Serialize Variable

        #region Variable.

        /// <summary>
        /// ディフェンスゲームビュー.
        /// </summary>
        private DefenseGameView _defenseGameView = null;
		
		/// <summary>
		/// シュートが開始するまでのカウンタ
		/// </summary>
		private int _startCount = 0;

        /// <summary>
        /// 方向転換までのカウンタ.
        /// </summary>
        private int _walkStartCount = 0;

        //--- 移動するかどうか ---//
        private bool _isMove;

        /// <summary>
        /// ターゲットにしていい座標のリスト.
        /// </summary>
        private List<Vector3> _targetPointList;
        #endregion Variable.

        #region Public Method.

        /// <summary>
        /// 初期化処理.
        /// </summary>
        public void Initialize(DefenseGameView gameView, SoccerGameDomain.DefenseData defenseData)
        {
            _defenseGameView = gameView;
            _isMove = true;
            // Both counters start at 30 frames: one counts down before the walk animation starts,
            // the other after it starts but before the sprite moves.
            _startCount = START_COUNT;
            _walkStartCount = START_COUNT;

            // 画像初期化.
            _shooterObjectView.LoadSdCharaImage(defenseData.EnemyForwardCharaID, false, false);
            _shooterObjectView.SetActionBodySprite(false);
            _statusText.gameObject.SetActive(true);
            _statusText.SetText("{0}", defenseData.EnemyShootStatus);

            // ターゲットとなるポイントの設定.
            _targetPointList = new List<Vector3>();
            List<int> positionIdList = defenseData.PositionIdList;
            // IDs outside 1 to 9 add no point, so the target list can end up shorter than the ID
            // list.
            for (int i = 0; i < positionIdList.Count; i++)
            {
                AddTargetPoint(positionIdList[i]);
            }
        }

        /// <summary>
        /// シュータースプライトリソース読み込み終了チェック用関数.
        /// </summary>
        /// <returns>読み込んだかを判断したフラグ</returns>
        public bool IsLoadSD()
        {
            return _shooterObjectView.IsLoad;
        }

        /// <summary>
        /// 初期位置に戻して初期化.
        /// </summary>
        public void Reset()
        {
            //== 場所を初期位置に戻す ==/
            _thisTransform.localPosition = new Vector3(152, 56); 
            // Only Reset sets the start position, x 152.
            _startCount = START_COUNT;
            _walkStartCount = START_COUNT;
            _isMove = true;

            // アニメ設定
            _shooterAnim.SetBool("Start", false);
            _shooterAnim.SetBool("Kick", false);
        }

        /// <summary>
        /// 更新処理.
        /// </summary>
        private void Update()
        {
            // 移動しない状態.
            if (!_isMove)
            {
                // Cleared once the shot is fired, so the shooter stays put until Reset.
                return;
            }

            // ゲーム終了したら動かさない.
            if (_defenseGameView.IsEndGame())
            {
                return;
            }

            // シュータースプライトを左に動かす.
            MoveEnemy();
        }
        #endregion Public Method.

        #region Private Method.

        /// <summary>
        /// シュータースプライトを左に動かす.
        /// </summary>
        private void MoveEnemy()
        {
			// 開始までカウントダウン
            if (_startCount >= 1)
            {
                // From Reset, there are 30 frames of countdown, one frame to start the walk
                // animation, 30 more frames of waiting, and the sprite first moves on frame 62.
                _startCount--;
                return;
            }

            // 開始と同時に左歩きアニメを開始
            if (!_shooterAnim.GetBool("Start"))
            {
                // Returns right after starting the animation, which costs one frame before the
                // second countdown.
                _shooterAnim.SetBool("Start", true);
                return;
            }
			
            // 登場シーンが終わるのをカウントダウン
            if (_walkStartCount >= 1)
            {
                _walkStartCount--;
                return;
            }

            // シュータースプライトを左に動かす.
            _thisTransform.localPosition += Vector3.left * 2f;
            // シュータースプライトが黒い線に重なったら方向転換
            if (IsCollisionFromDistance(20))
            {
                // Moving 2 units per frame from x 152, the kick is first set at x 20 on the 66th
                // moving frame. It is set again on each frame the shooter stays within ±20.
                _shooterAnim.SetBool("Start", false);
                _shooterAnim.SetBool("Kick", true);
            }
            //シュータースプライトが黒い線と黒い線の間ついたらシュート
            if (IsCollisionFromDistance(17))
            {
                // 場所を指定してシュート
                int index = Random.Range(0, _targetPointList.Count);
                // The shot fires on the first frame x is within ±17, which is x 16 on the 68th
                // moving frame. Random.Range with int arguments excludes its upper bound, so every
                // index in the list can be picked.
                _defenseGameView.CallShoot(_targetPointList[index]);
                _statusText.gameObject.SetActive(false);
                // Hiding the power text and clearing _isMove ends the shooter's part until Reset.
                _isMove = false;
            }
        }

        /// <summary>
        /// 指定した値の中に入っているか返す.
        /// </summary>
        /// <param name="distance">当たり判定</param>
        /// <returns>範囲内ならtrue</returns>
        private bool IsCollisionFromDistance(int distance)
        {
            // 指定した値の前と後ろの値の中に入っているかを返します
            if(_thisTransform.localPosition.x <= distance)
            {
                // Both ends are inclusive, so x exactly at ±distance counts as inside.
                if(_thisTransform.localPosition.x >= -distance)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ターゲットになる座標を追加する.
        /// </summary>
        /// <param name="id">注目ポイントID</param>
        private void AddTargetPoint(int id)
        {
            // IDs 1 to 9 fill a 3 by 3 grid row by row: x is -200, 0 and 200 across, and y is 100,
            // 0 and -100 going down.
            switch (id)
            {
                case 1:
                    _targetPointList.Add(new Vector3(-200f, 100f));
                    break;
                case 2:
                    _targetPointList.Add(new Vector3(0f, 100f));
                    break;
                case 3:
                    _targetPointList.Add(new Vector3(200f, 100f));
                    break;
                case 4:
                    _targetPointList.Add(new Vector3(-200f, 0f));
                    break;
                case 5:
                    _targetPointList.Add(new Vector3(0f, 0f));
                    break;
                case 6:
                    _targetPointList.Add(new Vector3(200f, 0f));
                    break;
                case 7:
                    _targetPointList.Add(new Vector3(-200f, -100f));
                    break;
                case 8:
                    _targetPointList.Add(new Vector3(0f, -100f));
                    break;
                case 9:
                    _targetPointList.Add(new Vector3(200f, -100f));
                    break;
                default:
                    break;
            }
        }
        #endregion Private Method.
    }
}
