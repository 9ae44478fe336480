/*
 * Shows the practice confirmation pop-up with the gain each stat will receive, using a
 * grow-and-fade animation. DisplayPopup applies the tutorial lock to the cancel button, fills the
 * four gain texts from the game definitions for the given character count and starts the
 * animation; HidePopUp runs the animation in reverse. Both go through UpdateCoroutinePopUp, which
 * plays the pop-up sound and calls UpdateLocalScale once per frame until _isUpdate is cleared.
 */
using System.Collections;
using Amazing.Audio;
using Allavo.Domain.Core;
using Allavo.View.Practice.Status;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Practice
{
    public class PracticeSelectPopupView : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup _group;

        [SerializeField]
        private RectTransform _windowRect;

        [SerializeField]
        private Text _shootAddValueText;

        [SerializeField]
        private Text _dribbleAddValueText;

        [SerializeField]
        private Text _passAddValueText;

        [SerializeField]
        private Text _defenseAddValueText;
        
        [SerializeField]
        private Button _cancelButton;

        [SerializeField]
        private PracticeSkillSpecialController _skillSpecialController;
        
        private Vector3 _targetScale;
        private bool _isUpdate;
        private int _updateTime;
        private float _groupAlpha;
        private Vector3 _windowScaleSpeed = new Vector3(0.2f, 0.2f, 0.2f);
        private Vector3 _maxScale = Vector3.one;
        private Vector3 _minScale = Vector3.zero;

        public void DisplayPopup(bool isTutorial, int charaNum)
        {
            if (isTutorial)
            {
                // In the tutorial the cancel button cannot be pressed; outside it, the button's
                // state is left unchanged.
                _cancelButton.interactable = false;
            }
            
            _groupAlpha = 0;
            _group.alpha = _groupAlpha;
            this.gameObject.SetActive(true);

            // Counts of two and three use their own values; any other count uses the
            // single-character value.
            int statusUp = GlobalData.Instance.GameDefine.PracticeCharaStatusOne;
            if (charaNum == 2)
            {
                statusUp = GlobalData.Instance.GameDefine.PracticeCharaStatusTwo;
            }
            else if (charaNum == 3)
            {
                statusUp = GlobalData.Instance.GameDefine.PracticeCharaStatusThree;
            }

            var userRankBonus = GlobalData.Instance.GameDefine.PracticeCharaStatusUserRankBonus;
            
            // All four stats show the same text, e.g. statusUp 3 and bonus 1 give "+3（+1）".
            _shootAddValueText.text = "+" + statusUp + "（+" + userRankBonus + "）";
            _dribbleAddValueText.text = "+" + statusUp + "（+" + userRankBonus + "）";
            _passAddValueText.text = "+" + statusUp + "（+" + userRankBonus + "）";
            _defenseAddValueText.text = "+" + statusUp + "（+" + userRankBonus + "）";

            _skillSpecialController.Setup(false);

            _isUpdate = true;
            _updateTime = 5;
            // 1 / 5 * 1.6 is 0.32; with the 0.77 decay in UpdateLocalScale, the five steps total
            // about 1.015 before the final snap.
            _windowScaleSpeed = _maxScale / _updateTime * 1.6f;
            _targetScale = _maxScale;
            _windowRect.localScale = _minScale;
            StartCoroutine(UpdateCoroutinePopUp());
        }

        public void HidePopUp()
        {
            _isUpdate = true;
            _updateTime = 5;
            _windowScaleSpeed = _maxScale / _updateTime * 1.6f;
            // The fade starts from the current alpha, so after a full show it goes down from 1 in
            // steps of 0.2.
            _targetScale = _minScale;
            StartCoroutine(UpdateCoroutinePopUp());
        }

        private IEnumerator UpdateCoroutinePopUp()
        {
			AudioManager.Instance.PlaySE((int)AudioEnums.SEType.SE_MENU_POPUP);
			while (_isUpdate)
            {
                UpdateLocalScale();
                yield return null;
            }
        }

        /// <summary>
        /// Five frames move the scale and alpha; the sixth snaps the scale to the target and ends
        /// the loop.
        /// </summary>
        private void UpdateLocalScale()
        {
            if (_updateTime > 0)
            {
                _updateTime--;
                _windowRect.localScale += _targetScale == _maxScale ? _windowScaleSpeed : -1f * _windowScaleSpeed;
                _windowScaleSpeed *= 0.77f;

                _groupAlpha += _targetScale == _maxScale ? 0.2f : -0.2f;

                _groupAlpha = Mathf.Clamp(_groupAlpha, 0, 1);
                _group.alpha = _groupAlpha;
            }
            else if (_updateTime == 0)
            {
                _windowRect.localScale = _targetScale;
                if (_targetScale == _minScale)
                {
                    // A fully hidden pop-up deactivates its object rather than only clearing
                    // alpha.
                    gameObject.SetActive(false);
                }
                else
                {
                    _group.alpha = 1;
                }
                _isUpdate = false;
            }
        }
    }
}
