/*
 * Shows one cut-in panel for a strategy, skill or waza. A Setup method fills the image and texts
 * and clears the play flags, then PlayCutInAnimation positions and activates the panel, and
 * coroutines later hide it. Panels are stacked by index within a group of skkillNum. Groups larger
 * than DISPLAY_CUTIN_NUM get a fixed layout plus an upward scroll. The coroutines poll _isCancel,
 * which CancelCutInAnimation sets only after a reserve or play; this cuts waits and motion short,
 * and FadeOut still deactivates the object. Hiding uses the assigned animator controller when
 * there is one, otherwise a scripted fade.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Allavo.View.SoccerLoad2 {
    public class SoccerLoad2CutInView : ViewMonoBehaviour {
        [SerializeField] private Image _charaImage = null;
        [SerializeField] private Text _nameText = null;
        [SerializeField] private Text _infoText = null;
        [SerializeField] private Text _subNameText = null;
        [SerializeField] private CanvasGroup _group = null;
        [SerializeField] private Animator _animator = null;
        /// <summary>
        /// When null, FadeOut uses a scripted alpha fade and upward drift instead of playing an
        /// animation.
        /// </summary>
        [SerializeField] private RuntimeAnimatorController _animatiorController = null;
        [SerializeField] private Image _paramColorImage = null;
        [SerializeField] private int _paramType = 0;
        /// <summary>
        /// Each Setup method sets _isSetupEnd and clears the other three flags.
        /// ReserveCutInAnimation sets _isReserve and PlayCutInAnimation sets _isPlayed, and those
        /// two gate CancelCutInAnimation.
        /// </summary>
        [SerializeField] private bool _isSetupEnd = false;
        [SerializeField] private bool _isReserve = false;
        [SerializeField] private bool _isPlayed = false;
        [SerializeField] private bool _isCancel = false;
        /// <summary>
        /// Position and alpha are captured on the first play. Later plays start from them rather
        /// than from where the previous fade or scroll left the panel.
        /// </summary>
        private Vector3 _basePosition;
        private float _baseAlpha = 1.0f;
        private bool _isBaseSet = false;

        private const int DISPLAY_CUTIN_NUM = 4;
        private const float CUTIN_WINDOW_HEIGHT = 132.0f;

        public int ParamType {
            get { return _paramType; }
        }

        public bool IsSetupEnd {
            get { return _isSetupEnd; }
        }

        /// <summary>
        /// paramtype 1 to 4 picks the sub-name label; any other value leaves it empty. Resetting
        /// the flags lets a reused panel play again after an earlier cancel.
        /// </summary>
        public void SetupStrategy(Color paramColor, string nameStr, string infoStr, int paramtype) {
            _paramColorImage.color = paramColor;
            _nameText.text = nameStr;
            _infoText.text = infoStr;
            string paramStr = string.Empty;
            switch (paramtype) {
                case 1:
                    paramStr += "作戦A";
                    break;
                case 2:
                    paramStr += "作戦B";
                    break;
                case 3:
                    paramStr += "作戦C";
                    break;
                case 4:
                    paramStr += "作戦D";
                    break;
            }
            _subNameText.text = paramStr;
            _paramType = paramtype;
            _isSetupEnd = true;
            _isCancel = false;
            _isPlayed = false;
            _isReserve = false;
        }

        /// <summary>
        /// Unlike SetupStrategy, this sets the character sprite and leaves the sub-name text and
        /// colour image as they were.
        /// </summary>
        public void SetupSkill(Sprite image, string nameStr, string infoStr, int paramtype) {
            _charaImage.sprite = image;
            _nameText.text = nameStr;
            _infoText.text = infoStr;
            _paramType = paramtype;
            _isSetupEnd = true;
            _isCancel = false;
            _isPlayed = false;
            _isReserve = false;
        }

        /// <summary>
        /// Same steps as SetupSkill.
        /// </summary>
        public void SetupWaza(Sprite image, string nameStr, string infoStr, int paramtype) {
            _charaImage.sprite = image;
            _nameText.text = nameStr;
            _infoText.text = infoStr;
            _paramType = paramtype;
            _isSetupEnd = true;
            _isCancel = false;
            _isPlayed = false;
            _isReserve = false;
        }

        public void ReserveCutInAnimation() {
            _isReserve = true;
        }

        /// <summary>
        /// index is this panel's slot in a group of skkillNum panels, and both feed the layout and
        /// the timings. Does nothing once cancelled, until a Setup call clears the flag.
        /// </summary>
        public void PlayCutInAnimation(int index = 0, int skkillNum = 1) {
            if (_isCancel) {
                return;
            }
            if (!_isBaseSet) {
                _basePosition = transform.localPosition;
                // With an animator controller the scripted fade is not used, so alpha is only
                // restored in the scripted case.
                _baseAlpha = _animatiorController == null ? _group.alpha : 1.0f;
                _isBaseSet = true;
            }
            if (_animatiorController == null) {
                _group.alpha = _baseAlpha;
            }
            SetPosition(index, skkillNum);
            gameObject.SetActive(true);
            // The fade delay depends on the group size, not on index.
            StartCoroutine(FadeOut(skkillNum));
            if (skkillNum > DISPLAY_CUTIN_NUM) {
                StartCoroutine(MoveOut(index, skkillNum));
            }
            _isReserve = false;
            _isPlayed = true;
        }

        /// <summary>
        /// Up to four panels are centred on the base position with 132 spacing. For 4 panels
        /// addHeight is 66 + 132 = 198, so index 0..3 get +198, +66, -66, -198; 3 panels get +132,
        /// 0, -132; 1 panel gets 0. Larger groups get an absolute y of 193.5 - 129 * index (index 2
        /// gives -64.5), keeping x and z from the base.
        /// </summary>
        private void SetPosition(int index, int skkillNum) {
            Vector3 pos = _basePosition;
            if (skkillNum <= DISPLAY_CUTIN_NUM) {
                float addHeight = 0.0f;
                if (skkillNum > 1 && skkillNum%2 == 0) {
                    addHeight = CUTIN_WINDOW_HEIGHT/2;
                }
                addHeight += Mathf.FloorToInt((skkillNum - 1) * 0.5f) * CUTIN_WINDOW_HEIGHT;
                addHeight -= index * CUTIN_WINDOW_HEIGHT;
                pos.y += addHeight;
            }
            else if (skkillNum > DISPLAY_CUTIN_NUM) {
                pos.y = 193.5f - index * 129.0f;
            }
            transform.localPosition = pos;
        }

        /// <summary>
        /// Only marks a panel that was reserved or played. The running coroutines notice the flag
        /// at their next check.
        /// </summary>
        public void CancelCutInAnimation() {
            if (_isPlayed || _isReserve) {
                _isCancel = true;
            }
        }

        /// <summary>
        /// Waits 1.5 s plus 0.1 s per panel in the group (2.0 s for 5 panels), then hides the
        /// panel. The object is deactivated at the end on every path, including cancel.
        /// </summary>
        private IEnumerator FadeOut(int skkillNum) {
            yield return WaitCoroutine(1.5f + skkillNum * 0.1f);
            if (!_isCancel) {
                _animator.runtimeAnimatorController = _animatiorController;
                if (_animatiorController != null) {
                    _animator.Play(0);
                    float animTime = 0.0f;
                    // Polls every 0.1 s until the first layer's normalized time reaches 1, meaning
                    // the state has played through once, or until a cancel arrives.
                    while (true) {
                        yield return new WaitForSeconds(0.1f);
                        AnimatorStateInfo stateinfo = _animator.GetCurrentAnimatorStateInfo(0);
                        animTime = stateinfo.normalizedTime;
                        if (_isCancel) {
                            break;
                        }
                        if (animTime < 1.0f) {
                            continue;
                        }
                        break;
                    }
                }
                else {
                    // Scripted fallback: each frame alpha drops by 0.15, so 1.0 reaches 0 on the
                    // 7th frame. Meanwhile the panel rises by a step that starts at 0.1 and grows
                    // 1.63 times per frame.
                    Vector3 pos = transform.localPosition;
                    float addY = 0.1f;
                    float alpha = _group.alpha;
                    while (alpha > 0) {
                        alpha -= 0.15f;
                        if (alpha < 0) {
                            alpha = 0;
                        }
                        _group.alpha = alpha;
                        pos.y += addY;
                        addY *= 1.63f;
                        transform.localPosition = pos;
                        yield return null;
                        if (_isCancel) {
                            break;
                        }
                    }
                }
            }
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Scrolls large groups upward. The start delay is 0.1 s per panel after this one plus 0.5
        /// s: with 6 panels, index 0 waits 1.1 s and index 5 waits 0.6 s. The distance is 132 per
        /// panel beyond four, so 264 for 6 panels.
        /// </summary>
        private IEnumerator MoveOut(int index, int skkillNum) {
            float allDisplaySeconds = skkillNum * 0.1f;
            float waitSeconds = allDisplaySeconds - index * 0.1f;
            yield return WaitCoroutine(waitSeconds + 0.5f);
            if (_isCancel) {
                yield break;
            }

            float moveDis = (skkillNum - DISPLAY_CUTIN_NUM) * CUTIN_WINDOW_HEIGHT;
            float moveTotalDis = 0.0f;
            Vector3 pos = transform.localPosition;
            float addY = 25.0f;
            while (moveTotalDis < moveDis) {
                pos.y += addY;
                // Within the last window height of travel, the 25-unit step shrinks by a factor of
                // 0.76 each frame to ease out.
                if (moveDis - moveTotalDis < CUTIN_WINDOW_HEIGHT) {
                    addY *= 0.76f;
                }
                transform.localPosition = pos;
                moveTotalDis += addY;
                yield return null;
                if (_isCancel) {
                    break;
                }
            }
        }

        /// <summary>
        /// Counts elapsed time in 0.1 s ticks, so the wait rounds up to whole ticks. A cancel ends
        /// it early.
        /// </summary>
        private IEnumerator WaitCoroutine(float waitSeconds) {
            float seconds = 0.0f;
            while (seconds < waitSeconds) {
                yield return new WaitForSeconds(0.1f);
                seconds += 0.1f;
                if (_isCancel) {
                    break;
                }
            }
        }
    }
}
