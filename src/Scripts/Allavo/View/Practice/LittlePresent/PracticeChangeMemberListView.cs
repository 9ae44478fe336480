/*
 * Drives a pop-up list for choosing which characters appear in the club room. SetCharaList fills
 * one layout row per owned character over several frames, counting those already placed in the
 * scene's SD controller, then shows the window; later calls only show it again. OnCharaSelect
 * enforces the room's capacity and its minimum of one occupant, passes accepted toggles to the
 * scene and keeps the remaining-space text current. ScaleIn and ScaleOut share one frame-driven
 * scale and fade animation, and OnBackButton closes the window and saves PlayerPrefs.
 */
using System.Collections.Generic;
using Amazing.Audio;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Scene;
using Allavo.View.Gadget;
using Allavo.View.SdChara;
using Allavo.View.SdCharaRoom;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Allavo.View.Practice.LittlePresent
{
    public class PracticeChangeMemberListView : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup _group;

        [SerializeField]
        private RectTransform _windowRect;

        [SerializeField]
        private Image _overlay;

        [SerializeField]
        private List<PracticeChangeMemberListLayoutView> _layoutViewList;

        [SerializeField]
        private Button _backButton;

        [SerializeField]
        private Text _numInfoText;

        [SerializeField]
        private PracticeScene _scene;

        /// <summary>
        /// Number of characters currently in the room; counted while the rows are built, then
        /// changed by each accepted toggle.
        /// </summary>
        private int _activeNum;

        /// <summary>
        /// Set once the rows have been built, so later opens skip the rebuild.
        /// </summary>
        private bool _isSetEnd;

        /// <summary>
        /// Per-frame scale step; ScaleIn and ScaleOut recompute it, and it shrinks each frame so
        /// the motion eases out.
        /// </summary>
        private Vector3 _windowScaleSpeed = new Vector3(0.2f, 0.2f, 0.2f);
        private Vector3 _targetScale;
        private Vector3 _maxScale = Vector3.one;
        private Vector3 _minScale = Vector3.zero;
        private bool _isUpdate;
        /// <summary>
        /// Frames left in the current animation; UpdateLocalScale counts it down and finishes when
        /// it reaches zero.
        /// </summary>
        private int _updateTime;
        private float _groupAlpha;

        /// <summary>
        /// The window counts as shown while its group has any opacity, including mid-fade.
        /// </summary>
        public bool IsShowCharaList { get { return _group.alpha > 0; } }

        /// <summary>
        /// Warning pop-up for removing the last occupant; created the first time it is needed and
        /// reused afterwards.
        /// </summary>
        private PopUpWindow _areatPopUpWindow;
        
        public void SetCharaList(PracticeScene scene)
        {
            // Ignores calls while the build coroutine is still running, so rows are not filled
            // twice.
            if (_isLoad){ return; };

            if (_isSetEnd)
            {
                Display();
                return;
            }

            _scene = scene;

            _overlay.enabled = true;

            _isLoad = true;
            // The list stays hidden and takes no clicks until the coroutine finishes and Display
            // runs ScaleIn.
            _group.alpha = 0;
            _group.blocksRaycasts = false;
            StartCoroutine(SetCharaListCoroutine());
        }

        private bool _isLoad;
        IEnumerator SetCharaListCoroutine()
        {
            SdCharaController controller = _scene.SdController;
            List<Domain.Chara.Chara> charas = GlobalData.Instance.CharaList.GetCharas();
            int layoutNum = _layoutViewList.Count;
            int listNum = charas.Count;
            int num = 0;

            for (int charaNum = 0; charaNum < listNum; charaNum++)
            {
                Domain.Chara.Chara chara = charas[charaNum];

                // An index of -1 means the character is not in the room, so its row starts
                // unselected.
                int index = controller.GetCharaIndex(chara.CharaId);

                PracticeChangeMemberListLayoutView layoutView;
                // When there are more characters than serialized rows, the last row is cloned
                // under the same parent and added to the list for later opens; at least one
                // serialized row is needed to clone.
                if (num >= layoutNum)
                {
                    GameObject layoutObj = Instantiate(_layoutViewList[num - 1].gameObject, _layoutViewList[num - 1].transform.parent);
                    layoutView = layoutObj.GetComponent<PracticeChangeMemberListLayoutView>();
                    layoutView.SetCharaData(chara.CharaId, index != -1);
                    _layoutViewList.Add(layoutView);
                }
                else
                {
                    layoutView = _layoutViewList[num];
                    layoutView.SetCharaData(chara.CharaId, index != -1);
                }
                num++;

                if (index != -1)
                {
                    _activeNum++;
                }

                // Fills one row per frame to spread the work.
                yield return null;
            }
            _isLoad = false;
            _isSetEnd = true;
            Display();
        }

        public void Display()
        {
            int num = _layoutViewList.Count;
            for (int i = 0; i < num; i++)
            {
                _layoutViewList[i].Display();
            }
            UpdateNumInfoText();
            ScaleIn();
            _overlay.enabled = true;
        }

        /// <summary>
        /// Returns the state the row should end in: the requested isActive when accepted, or its
        /// opposite when refused, so the toggle stays as it was.
        /// </summary>
        public bool OnCharaSelect(int charaId, bool isActive)
        {
            if (_activeNum >= _scene.SdMaxDisplayNum && isActive)
            {
                return !isActive;
            }

            // Removing the only occupant is refused and the warning pop-up is shown instead.
            if (_activeNum == 1 && !isActive)
            {
                if (_areatPopUpWindow == null)
                {
                    Transform parentTransform = this.transform.parent;
                    // The pop-up prefab is loaded from Resources and placed under this view's
                    // parent at unit scale and the origin.
                    GameObject loadObj = Resources.Load("Prefabs/Gadget/PopUp") as GameObject;
                   
                    _areatPopUpWindow = Instantiate(loadObj).GetComponent<PopUpWindow>();
                    _areatPopUpWindow.transform.SetParent(parentTransform, false);
                    _areatPopUpWindow.transform.localScale = Vector3.one;
                    _areatPopUpWindow.transform.localPosition = Vector3.zero;
                }
                
                _areatPopUpWindow.Initialize();
                _areatPopUpWindow.SetButtonOne(true);
                _areatPopUpWindow.SetWindowText("部室を無人にはできません。\n\n部室には必ず\n部員がひとり以上は居る必要があります。", 20);
                _areatPopUpWindow.SetCloseButtonText("閉じる", 20);
                _areatPopUpWindow.SetCloseOnClickCallback(() =>
                {
                    _areatPopUpWindow.UpdatePopUp(false);   
                });
                _areatPopUpWindow.UpdatePopUp(true);
                return !isActive;
            }

            int index = _scene.SdController.GetCharaIndex(charaId);

            // A character outside the room reaches the scene only when it is being added; a
            // removal request for it skips ChangeMember.
            if (index == -1)
            {
                if (isActive)
                {
                    _scene.ChangeMember(charaId, index, isActive);
                }
            }
            else
            {
                _scene.ChangeMember(charaId, index, isActive);
            }

            if (isActive)
            {
                _activeNum++;
            }
            else
            {
                _activeNum--;
            }

            UpdateNumInfoText();
            _scene.UpdatePlayerPrefsPracticeCharaList(charaId, isActive);
            return isActive;
        }

        /// <summary>
        /// Shows a full-room message when the count equals the capacity; otherwise shows the places
        /// left, e.g. capacity 5 with 3 placed shows 2.
        /// </summary>
        private void UpdateNumInfoText()
        {
            if (_scene.SdMaxDisplayNum == _activeNum)
            {
                _numInfoText.text = "<color=#ff4747><b>" + "部室は満員です" + "</b></color>";
            }
            else
            {
                _numInfoText.text = "部室に入れる人数 : あと<b>" + (_scene.SdMaxDisplayNum - _activeNum) + "</b>人";
            }
        }

        public void OnBackButton()
        {
            AudioManager.Instance.PlaySE((int)AudioEnums.SEType.SE_MENU_LIST_SELECT);
            _backButton.gameObject.SetActive(false);
            ScaleOut();
            // Re-aligns the SD characters after the member changes made while the list was open.
            _scene.SdController.SetupAlignmentPos();
            // PlayerPrefs.Save writes pending preference changes to storage, once per close.
            PlayerPrefs.Save();
            _overlay.enabled = false;
        }

        #region アニメーション
        /// <summary>
        /// Starts fully transparent at zero scale; blocksRaycasts is set so the list takes clicks
        /// while it grows.
        /// </summary>
        public void ScaleIn()
        {
            _groupAlpha = 0;
            _group.alpha = _groupAlpha;
            _group.blocksRaycasts = true;

            _updateTime = 5;

            _windowScaleSpeed = _maxScale / _updateTime * 1.6f;
            _targetScale = _maxScale;
            _windowRect.localScale = _minScale;
            _backButton.gameObject.SetActive(true);

            _isUpdate = true;
            StartCoroutine(UpdateCoroutinePopUp());
        }

        /// <summary>
        /// Shrinks from the current scale with the same easing; the fade goes down from the current
        /// alpha.
        /// </summary>
        public void ScaleOut()
        {
            _updateTime = 5;

            _windowScaleSpeed = _maxScale / _updateTime * 1.6f;
            _targetScale = _minScale;
            _backButton.gameObject.SetActive(false);
            _isUpdate = true;
            StartCoroutine(UpdateCoroutinePopUp());
        }

        private IEnumerator UpdateCoroutinePopUp()
        {
            while (_isUpdate)
            {
                UpdateLocalScale();
                yield return null;
            }
        }

        /// <summary>
        /// Each frame with frames left moves the scale by the step, then multiplies the step by
        /// 0.77. Steps run 0.32, 0.2464, about 0.190, 0.146 and 0.112, about 1.015 in total. Alpha
        /// moves by 0.2, clamped to 0..1. On the next frame the scale snaps to the exact target and
        /// the loop stops.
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
                // A closed window also stops blocking raycasts so the scene beneath gets input.
                if (_targetScale == _minScale)
                {
                    _group.alpha = 0;
                    _group.blocksRaycasts = false;
                }
                else
                {
                    _group.alpha = 1;
                }
                _isUpdate = false;
            }
        }

        #endregion
    }
}
