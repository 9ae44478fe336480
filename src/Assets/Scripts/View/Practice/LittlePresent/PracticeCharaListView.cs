/*
 * Lists characters to choose from and slides the panel in and out sideways. `SetCharaList` runs
 * only once: it hides the group and starts a coroutine that fills one layout per character, one
 * each frame, cloning the last layout when the serialized list is too short. `Display` updates
 * every entry against the target, shows the group and slides it in. Choosing a character hands off
 * to the item-count popup and slides the panel out.
 */
using System.Collections;
using System.Collections.Generic;
using Amazing;
using Amazing.Audio;
using Allavo.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Practice.LittlePresent
{
    public class PracticeCharaListView : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup _group = null;

        [SerializeField]
        private List<PracticeCharaListLayoutView> _layoutViewList = null;

        [SerializeField]
        private Button _backButton = null;

        [SerializeField]
        private PracticeItemNumSelectPopupController _itemNumSelectPopupController = null;

        [SerializeField]
        private PracticeScene _scene = null;

        private int _activeViewNum;
        public bool IsCanShowItemList
        {
            get { return _activeViewNum > 0; }
        }

        private bool _isSetEnd;
        public void SetCharaList()
        {
            // `_isSetEnd` makes this a one-time setup, so later calls return at once.
            if (_isSetEnd) return;

            _isSetEnd = true;

            // The group is hidden and ignores clicks until Display shows it.
            _group.alpha = 0;
            _group.blocksRaycasts = false;

            StartCoroutine(SetCharaListCoroutine());
        }

        private IEnumerator SetCharaListCoroutine()
        {
            List<Domain.Chara.Chara> charas = GlobalData.Instance.CharaList.GetCharas();

            int num = _layoutViewList.Count;

            int listNum = charas.Count;
            int index = 0;

            for (int i = 0; i < listNum; ++i)
            {
                Domain.Chara.Chara chara = charas[i];

                int charaId = chara.CharaId;

                // During the tutorial, only the characters with ids 1 and 4 are listed.
                if (_scene.IsTutorial() && charaId != 1 && charaId != 4)
                {
                    continue;
                }

                PracticeCharaListLayoutView layoutView;

                // Cloning reads the layout at index - 1, so the serialized list must hold at least
                // one layout.
                if (index >= num)
                {
                    GameObject objRes = GameObject.Instantiate(_layoutViewList[index - 1].gameObject, _layoutViewList[index - 1].transform.parent);
                    layoutView = objRes.GetComponent<PracticeCharaListLayoutView>();
                    layoutView.SetCharaData(charaId);

                    _layoutViewList.Add(layoutView);
                }
                else
                {
                    layoutView = _layoutViewList[index];
                    layoutView.SetCharaData(charaId);
                }

                ++index;

                // One character is filled each frame.
                yield return null;
            }
        }

        public void Display(int targetId, bool isTutorial)
        {
            int num = _layoutViewList.Count;
            for (int i = 0; i < num; ++i)
            {
                // A GetCharaIndex result of -1 makes Display treat the entry as inactive.
                int index = _scene.SdController.GetCharaIndex(_layoutViewList[i].CharaId);
                _layoutViewList[i].Display(targetId, index != -1);
            }

            _group.alpha = 1.0f;
            _group.blocksRaycasts = true;

            MoveIn();

            if (isTutorial)
            {
                _backButton.interactable = false;
            }
        }

        public void OnCharaSelect(int charaId)
        {
            _itemNumSelectPopupController.SelectTwoPerson(charaId);
            _itemNumSelectPopupController.Switching();

            _itemNumSelectPopupController.MoveIn();

            // The back button is hidden while the panel slides out.
            _backButton.gameObject.SetActive(false);

            MoveOut();
        }

        public void OnBackButton()
        {
            Singleton<AudioManager>.Instance.PlaySE((int)SeId.Cancel);

            _backButton.gameObject.SetActive(false);

            MoveOut();
        }

        public void MoveIn()
        {
            StartCoroutine(MoveInCoroutine());
        }

        private IEnumerator MoveInCoroutine()
        {
            Vector3 pos = transform.parent.localPosition;

            // Each frame the step shrinks to 0.65 of itself, so the total travel approaches about
            // 1028.6 (360 / 0.35). The loop therefore ends only when the start is within that
            // distance of 0. From 1024 it passes 0 after 13 frames and then snaps to 0.
            float addX = -360;
            float endPosX = 0;

            while (pos.x > endPosX)
            {
                pos.x += addX;
                addX *= 0.65f;

                transform.parent.localPosition = pos;

                yield return null;
            }

            pos.x = endPosX;
            transform.parent.localPosition = pos;

            // The back button appears only after the slide-in has finished.
            _backButton.gameObject.SetActive(true);
        }

        public void MoveOut()
        {
            StartCoroutine(MoveOutCoroutine());
        }

        private IEnumerator MoveOutCoroutine()
        {
            Vector3 pos = transform.parent.localPosition;

            // This mirrors MoveInCoroutine: from 0 it reaches 1024 after 13 frames, and the same
            // limit of about 1028.6 applies.
            float addX = 360;
            float endPosX = 1024;

            while (pos.x < endPosX)
            {
                pos.x += addX;
                addX *= 0.65f;

                transform.parent.localPosition = pos;

                yield return null;
            }

            pos.x = endPosX;
            transform.parent.localPosition = pos;

            // After the slide-out the group is hidden and stops taking clicks again.
            _group.alpha = 0;
            _group.blocksRaycasts = false;
        }
    }
}
