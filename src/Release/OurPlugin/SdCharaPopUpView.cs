/*
 * Shows a sprite character in a popup: a tap plays a randomly chosen animation, and a horizontal
 * swipe spins the character by flipping its x scale. Each LateUpdate advances the sprite
 * animation, then follows a touch that began on this object until it ends, choosing tap or spin
 * from the horizontal world-space distance between the last tracked point and the end point.
 * SetTexture registers an end-of-play callback and starts animation 80, which that callback
 * restarts after every finished play. The spin runs as a coroutine held in a field, and
 * ResetRotate (called by SetTexture, HidePopUp and Switching) stops it and restores scale and
 * touch state.
 */
using UnityEngine;
using System.Collections;
using Amazing.Unity;

namespace Allavo.View.SdChara
{
    /// <summary>
    /// SDキャラクターポップアップビュー
    /// </summary>
    public class SdCharaPopUpView : MonoBehaviour
    {
        /// <summary>
        /// 回転数の最小
        /// </summary>
        private const int ROTATE_NUM_MIN = 3;
        /// <summary>
        /// 回転速度
        /// </summary>
        private const float ROTATE_SPEED = 0.68f;

        TouchManager _touchManager;
        public Script_SpriteStudio_Root sdCharaRoot;
        /// <summary>
        /// Animation numbers from which ChangeAnimation picks one at random on a tap.
        /// </summary>
        int[] _changeAnimationNoArray = new int[]{ 78, 92, 81, 76 };
        /// <summary>
        /// Set only when a touch begins on this object; later touch phases are handled only while
        /// it is set.
        /// </summary>
        bool _isCharaTouch = false;
        /// <summary>
        /// Set once a Stationary or Moved phase is seen, so an Ended touch without one always
        /// counts as a tap.
        /// </summary>
        bool _isCharaTouchMove = false;
        /// <summary>
        /// World-space point of the latest Began, Stationary or Moved phase, so the Ended check
        /// measures from the last point, not the first.
        /// </summary>
        Vector2 _touchPos = Vector2.zero;
        int _rotateNum = ROTATE_NUM_MIN;
        float _speed = ROTATE_SPEED;
        /// <summary>
        /// Non-null only while the spin coroutine runs; ChangeAnimation and RotationSdChara test
        /// it.
        /// </summary>
        IEnumerator _rotationSdCharaStartCoroutine;

        void Awake()
        {
            _touchManager = TouchManager.Instance;
        }

        void LateUpdate()
        {
            if (sdCharaRoot != null)
                sdCharaRoot.animationLateUpdate();

            if (_touchManager != null) {
                if (_touchManager.IsTouchObject (this.gameObject, TouchInfo.Began)) {
                    _isCharaTouch = true;
                }
                if (_isCharaTouch) {
                    TouchInfo touchInfo = _touchManager.GetTouchInfo ();
                    if (touchInfo == TouchInfo.Began) {
                        _touchPos = _touchManager.GetTouchPosition ();
                        _touchPos = Camera.main.ScreenToWorldPoint (_touchPos);
                    } else if (touchInfo == TouchInfo.Stationary || touchInfo == TouchInfo.Moved) {
                        _isCharaTouchMove = true;
                        _touchPos = _touchManager.GetTouchPosition ();
                        _touchPos = Camera.main.ScreenToWorldPoint (_touchPos);
                    } else if (touchInfo == TouchInfo.Ended) {
                        Vector2 endPos = _touchManager.GetTouchPosition ();
                        endPos = Camera.main.ScreenToWorldPoint (endPos);
                        // Example: last x 1.00, end x 1.05 gives diffX 0.05, below 0.1, so a tap;
                        // diffX 0.5 after moving spins with power 1.1.
                        float diffX = Mathf.Abs (_touchPos.x - endPos.x);
                        if (diffX < 0.1f || !_isCharaTouchMove) {
                            ChangeAnimation ();
                        } else if (_isCharaTouchMove) {
                            // Example: diffX 1.5 gives power 2.1, so int(3 × 2.1) = 6 flips.
                            RotationSdChara (0.6f + diffX);
                        }
                        // Cleared for both outcomes so the next touch must begin on this object
                        // again.
                        _isCharaTouch = false;
                        _isCharaTouchMove = false;
                    }
                }
            }
        }

        /// <summary>
        /// SDキャラクターのテクスチャーをセットする
        /// </summary>
        /// <param name="sdTexture">SDキャラクターのテクスチャー</param>
        /// <param name="isActive">表示するかどうか</param>
        public void SetTexture(Texture sdTexture, bool isActive)
        {
            // Registered before playing so that the end of each play restarts the looping
            // animation.
            sdCharaRoot.FunctionPlayEnd = new Library_SpriteStudio.FunctionCallBackPlayEnd(this.PlayEndCallBack);

            sdCharaRoot.TextureChangeTableMaterial(0, (Texture2D)sdTexture);
            var animation_No = 80;
            int play_count = SdCharaAnimationInfo.PlayTimes[animation_No];
            sdCharaRoot.AnimationPlay(animation_No, play_count, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
            // Stops any spin left over from a previous display and restores unflipped scale.
            ResetRotate();
            if (isActive)
            {
                this.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 非表示にする
        /// </summary>
        public void HidePopUp()
        {
            ResetRotate();
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// 表示切替を行う
        /// </summary>
        public void Switching()
        {
            // Reset happens before the toggle, so both showing and hiding start from fresh scale
            // and touch state.
            ResetRotate();

            // 非表示の場合は表示、表示の場合は非表示にする
            this.gameObject.SetActive(!this.gameObject.activeSelf);
        }

        /// <summary>
        /// アニメーションを変更する
        /// </summary>
        public void ChangeAnimation()
        {
            // Taps are ignored during a spin so they cannot replace the animation the coroutine
            // paused.
            if (_rotationSdCharaStartCoroutine != null) {
                return;
            }

            int random = Random.Range(0, _changeAnimationNoArray.Length);
            sdCharaRoot.AnimationPlay(_changeAnimationNoArray[random], 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
        }

        /// <summary>
        /// Stops the spin coroutine and returns scale, touch flags, flip count and speed to their
        /// starting values.
        /// </summary>
        void ResetRotate()
        {
            if (_rotationSdCharaStartCoroutine != null) {
                StopCoroutine (_rotationSdCharaStartCoroutine);
            }
            _rotationSdCharaStartCoroutine = null;
            transform.localScale = Vector3.one;
            _isCharaTouch = false;
            _isCharaTouchMove = false;
            _touchPos = Vector2.zero;
            _rotateNum = ROTATE_NUM_MIN;
            _speed = ROTATE_SPEED;
        }

        /// <summary>
        /// Example: power 0.8 gives int(2.4) = 2, raised to the minimum 3. If a spin is already
        /// running, the new count and reset speed extend it rather than starting a second
        /// coroutine.
        /// </summary>
        public void RotationSdChara(float power) {
            _rotateNum = (int) (ROTATE_NUM_MIN * power);
            if (_rotateNum < ROTATE_NUM_MIN) {
                _rotateNum = ROTATE_NUM_MIN;
            }
            _speed = ROTATE_SPEED;
            if (_rotationSdCharaStartCoroutine == null) {
                _rotationSdCharaStartCoroutine = RotationSdCharaStart();
                StartCoroutine (_rotationSdCharaStartCoroutine);
            }
        }

        /// <summary>
        /// Pauses animation 81, then each frame moves scale.x by _speed toward -1 and back toward
        /// 1; each return to 1 uses up one flip.
        /// </summary>
        private IEnumerator RotationSdCharaStart() {
            sdCharaRoot.AnimationPlay (81, 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
            sdCharaRoot.AnimationPause (true);
            var scale = transform.localScale;
            bool isReversal = false;
            do {
                scale.x += isReversal ? _speed : (_speed * -1);
                if (!isReversal) {
                    if (scale.x <= -1f) {
                        isReversal = true;
                        // Overshoot is reflected: -1.04 becomes -0.96, keeping the step size.
                        scale.x = -1f + (-1f - scale.x);
                    }
                } else {
                    if (scale.x >= 1f) {
                        isReversal = false;
                        _rotateNum--;
                        if (_rotateNum == 0) {
                            // The last flip clamps to 1 instead of reflecting, ending exactly
                            // unflipped.
                            scale.x = 1f;
                        } else {
                            scale.x = 1f + (1f - scale.x);
                        }
                    }
                }
                transform.localScale = scale;
                // Once three or fewer flips remain, speed decays 5% per frame (0.68, then 0.646),
                // slowing the final turns.
                if (_rotateNum <= ROTATE_NUM_MIN) {
                    _speed *= 0.95f;
                }
                yield return null;
            } while (_rotateNum > 0);
            // Cleared before the final animation so taps and new spins are accepted again.
            _rotationSdCharaStartCoroutine = null;
            scale.x = 1f;
            transform.localScale = scale;
            sdCharaRoot.AnimationPlay (92, 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
        }


        /// <summary>
        /// 再生終了時呼出し関数が指定されているならば
        /// アニメーションが終了して停止した時点で、呼びだされる
        ///
        /// 再生終了時に待機アニメーションを再生し直す
        /// </summary>
        /// <param name="InstanceRoot">制御しているルート・ゲーム・オブジェクト</param>
        /// <param name="ObjectControl">再生終了を通知したコントロール</param>
        /// <returns>常にtrue</returns>
        private bool PlayEndCallBack(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl)
        {
            // Restarts animation 80 with its play count from PlayTimes, so playback returns to it
            // after any animation ends.
            int animation_No = 80;
            int play_count = SdCharaAnimationInfo.PlayTimes[animation_No];
            sdCharaRoot.AnimationPlay(animation_No, play_count, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
            return true;
        }
    }
}
