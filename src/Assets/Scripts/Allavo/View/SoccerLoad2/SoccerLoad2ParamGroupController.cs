/*
 * Drives one numeric parameter display through a battle. A Setup method stores a before, after and
 * effect value for strategy, skill or waza and shows the before value. The matching ParamUp method
 * then counts the text up to the after value and starts the skill effect, returning how long the
 * counting steps take so the caller can wait. BattleStart shows the group, and BattleEnd fades it
 * out and deactivates it. CancelParamUp makes a running count jump to its final value and cancels
 * the effect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Amazing.Audio;

namespace Allavo.View.SoccerLoad2 {
    public class SoccerLoad2ParamGroupController : MonoBehaviour {
        [SerializeField]
        private Text _paramValueText = null;
        [SerializeField]
        private Animator _paramValueAnimator = null;
        [SerializeField]
        private CanvasGroup _group = null;
        [SerializeField]
        private Animator _animInAnimator = null;
        [SerializeField]
        private SoccerLoad2SkillEffectGroupController _skillEffectGroupController = null;

        /// <summary>
        /// One record per source; each ParamUp method reads the record its matching Setup stored.
        /// </summary>
        private ParamData strategyParamData = null;
        private ParamData skillParamData = null;
        private ParamData wazaParamData = null;

        private bool _isSetDefaultParam = false;
        private bool _isCancel = false;

        private const float COUNT_PARAM_WAIT = 0.033f;

        void OnDestroy() {
            strategyParamData = null;
            skillParamData = null;
            wazaParamData = null;
        }

        /// <summary>
        /// Only the first call sets the text. Setup calls still overwrite it with their before
        /// value.
        /// </summary>
        public void InitDefaultParam(int defaultParam) {
            if (!_isSetDefaultParam) {
                _isSetDefaultParam = true;
                _paramValueText.text = string.Empty + defaultParam;
            }
        }

        public void SetupStrategy(int paramValue, int beforeParam, int afterParam) {
            strategyParamData = new ParamData(paramValue, beforeParam, afterParam);
            _paramValueText.text = string.Empty + beforeParam;
        }

        public void SetupSkill(int paramValue, int beforeParam, int afterParam) {
            skillParamData = new ParamData(paramValue, beforeParam, afterParam);
            _paramValueText.text = string.Empty + beforeParam;
        }

        public void SetupWaza(int paramValue, int beforeParam, int afterParam) {
            wazaParamData = new ParamData(paramValue, beforeParam, afterParam);
            _paramValueText.text = string.Empty + beforeParam;
        }

        public void BattleStart() {
            _group.alpha = 1.0f;
            _animInAnimator.enabled = true;
            gameObject.SetActive(true);
        }

        public float ParamUpStrategy() {
            return ParamUp(strategyParamData);
        }

        public float ParamUpSkill() {
            return ParamUp(skillParamData);
        }

        public float ParamUpWaza() {
            return ParamUp(wazaParamData);
        }

        /// <summary>
        /// The step is a twentieth of the change, truncated, but at least one unit in the change's
        /// direction. From 100 to 150 gives count 2 and 25 steps, so 25 * 0.033 = 0.825 s; 100 to
        /// 105 gives count 1; a drop of 30 gives count -1. The returned time leaves out the
        /// coroutine's initial 1 s wait. No change returns 0 without starting a count or an effect.
        /// </summary>
        private float ParamUp(ParamData paramData) {
            int before = paramData.beforeParam;
            int after = paramData.afterParam;
            int disVal = after - before;

            int count = (int)(disVal / 20.0f);
            if (disVal > 0) {
                if (count < 1) {
                    count = 1;
                }
            }
            else if (disVal < 0) {
                if (count > -1) {
                    count = -1;
                }
            }
            
            if (disVal != 0) {
                //終了にかかる時間
                float waitSecond = Mathf.Abs(disVal/count)*COUNT_PARAM_WAIT;
                StartCoroutine(ParamCountUpCoroutine(before, after, count));
                _skillEffectGroupController.StartEffect(paramData.paramValue);
                return waitSecond;
            }
            return 0.0f;
        }

        public void CancelParamUp() {
            _isCancel = true;
            _skillEffectGroupController.CancelEffect();
        }

        public void BattleEnd() {
            StartCoroutine(FadeOutCoroutine());
        }

        /// <summary>
        /// Waits 1 s, then adds add every 0.033 s, clamping the last step so the count lands
        /// exactly on after.
        /// </summary>
        private IEnumerator ParamCountUpCoroutine(int before, int after, int add) {
            int value = before;
            yield return new WaitForSeconds(1.0f);

            _paramValueAnimator.enabled = true;
            _paramValueAnimator.Play(0);
            int seTimer = 0;
            while (value != after) {
                value += add;
                if ((add > 0 && value >= after) || (add < 0 && value <= after)) {
                    value = after;
                }
                _paramValueText.text = string.Empty + value;
                // The sound plays on every other step.
                if (seTimer <= 0) {
                    AudioManager.Instance.PlaySE(4);
                    seTimer = 1;
                }
                else seTimer--;

                yield return new WaitForSeconds(COUNT_PARAM_WAIT);
                // A cancel shows the final value at once. The flag is cleared below so the next
                // count runs normally.
                if (_isCancel) {
                    value = after;
                    _paramValueText.text = string.Empty + value;
                    break;
                }
            }
            _paramValueAnimator.enabled = false;
            _isCancel = false;
        }

        /// <summary>
        /// Alpha drops by 0.12 per frame, so from 1.0 the group is fully transparent after 9
        /// frames.
        /// </summary>
        private IEnumerator FadeOutCoroutine() {
            _animInAnimator.enabled = false;

            float alpha = _group.alpha;
            while (alpha > 0) {
                alpha -= 0.12f;
                if (alpha < 0) {
                    alpha = 0;
                }
                _group.alpha = alpha;
                yield return null;
            }
            gameObject.SetActive(false);
        }

        private void SetDefaultParam(int defaultParam) {
            if (!_isSetDefaultParam) {
                _isSetDefaultParam = true;
                _paramValueText.text = string.Empty + defaultParam;
            }
        }

        /// <summary>
        /// Holds the effect value passed to the skill effect, plus the start and end values of one
        /// count.
        /// </summary>
        private class ParamData {
            public int paramValue;
            public int beforeParam;
            public int afterParam;

            public ParamData(int value, int before, int after) {
                paramValue = value;
                beforeParam = before;
                afterParam = after;
            }
        }
    }
}
