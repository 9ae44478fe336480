/*
 * Animates an arrow image in a loop: it grows in width from zero to full size, fades out, then
 * snaps back and grows again. Initialize must run first to record the base colour and the step
 * sizes. UpdateArrowObject is then called each frame; while the object is inactive, it restores
 * the start state so the next activation begins fresh. SetTarget turns the arrow in its local
 * plane toward a point.
 */
using UnityEngine;
using UnityEngine.UI;

using Amazing;


namespace Allavo.View.SoccerGame
{
    /// <summary>
    /// 矢印オブジェクトのビュークラス.
    /// </summary>
    public class ArrowObjectView : ViewMonoBehaviour
    {
        #region Serialize Variable
        /// <summary>
        /// 自身のイメージコンポーネント.
        /// </summary>
        [SerializeField]
        private Image _thisImage = null;
        #endregion Serialize Variable

        #region Variable.
        /// <summary>
        /// スケール加減値.
        /// </summary>
        private Vector3 _addScale;

        /// <summary>
        /// 初期スケール値.
        /// </summary>
        private Vector3 _initScale;

        /// <summary>
        /// 初期カラー値.
        /// </summary>
        private Color _initColor;

        /// <summary>
        /// 色加減値.
        /// </summary>
        private Color _subColor;

        /// <summary>
        /// 演出切り替えフラグ.
        /// </summary>
        private bool _toggle;
        #endregion Variable.

        #region Public Method.

        /// <summary>
        /// 初期化処理.
        /// </summary>
        public void Initialize()
        {
            // The arrow starts with x scale 0. The default step adds 0.02 per update, so growing
            // to 1 takes about 50 updates.
            _initScale = new Vector3(0, 1, 1);
            _addScale = new Vector3(0.02f, 0);
            _initColor = _thisImage.color;
            // Alpha falls by 0.2 per update, so a fully opaque arrow fades out in about 5 updates.
            _subColor = new Color(0, 0, 0, 0.2f);

            transform.localScale = _initScale;

            _toggle = false;
        }

        /// <summary>
        /// AddScaleを変更したい時用の関数
        /// </summary>
        /// <param name="scale">AddScaleを変更する値</param>
        public void SetAddScale(float scale)
        {
            // Replaces only the growth step, with y and z kept at zero as in Initialize.
            _addScale = new Vector3(scale, 0, 0);
        }

        /// <summary>
        /// ゲームオブジェクト表示倍強制セットメソッド
        /// </summary>
        /// <param name="isActive">表示真偽値</param>
        public void SetActive(bool isActive)
        {
            // SetActive is called only when the state actually changes.
            if (gameObject.activeSelf != isActive) { gameObject.SetActive(isActive); }
        }

        /// <summary>
        /// ターゲット指定処理.
        /// </summary>
        /// <param name="target">ターゲット座標</param>
        public void SetTarget(Vector3 target)
        {
            float angle = MathUtility.getFromToAngle(transform.localPosition, target);
            // Adds 90 degrees to the angle from MathUtility.getFromToAngle and rotates about z.
            transform.localRotation = Quaternion.Euler(0, 0, (angle + 90));
        }

        /// <summary>
        /// 更新処理.
        /// </summary>
        public void UpdateArrowObject()
        {
            // アクティブじゃなかった場合初期化
            if (!gameObject.activeSelf)
            {
                // While hidden, the scale, colour and phase are restored, so the next activation
                // starts again from zero width.
                if (transform.localScale != _initScale)
                {
                    transform.localScale = _initScale;
                }
                if (_thisImage.color != _initColor)
                {
                    _thisImage.color = _initColor;
                }
                if (_toggle)
                {
                    _toggle = false;
                }
                return;
            }

            if (_toggle)
            {
                // Fading phase: subtracting _subColor lowers only alpha and leaves RGB unchanged.
                _thisImage.color -= _subColor;
                if (_thisImage.color.a <= 0)
                {
                    // Once alpha reaches zero, scale and colour reset in the same update and the
                    // next update starts growing again.
                    transform.localScale = _initScale;
                    _thisImage.color = _initColor;
                    _toggle = false;
                }
            }
            else
            {
                // Growing phase; an x scale of 1 or more switches to fading on the next update.
                transform.localScale += _addScale;
                if (transform.localScale.x >= 1)
                {
                    _toggle = true;
                }
            }
        }
        #endregion Public Method.
    }
}
