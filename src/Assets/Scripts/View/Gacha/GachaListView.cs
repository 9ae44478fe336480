/*
 * Builds one page per gacha from the scene's gacha list, plus a matching row of shortcut buttons,
 * and shows one page at a time. _nowGachaIndex is the single cursor shared by every method:
 * ChangeGacha moves it, SetGachafromIndex shows that page and hides the rest, and
 * UpdateShortCutGacha highlights the matching shortcut. Any navigation must call these three in
 * that order. _gachaViewList and _gachaShortCutViewList are kept index-aligned, so entry i in both
 * lists refers to the same gacha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Allavo.Scene;
using Allavo.Domain.Gacha;
using Allavo.Core;
using Allavo.View.Common;

namespace Allavo.View.Gacha
{
    /// <summary>
    /// ガチャリストの表示クラス.
    /// </summary>
    public class GachaListView : ViewMonoBehaviour
    {
        /// <summary>
        /// Gachaシーン.
        /// </summary>
        [SerializeField]
        GachaScene _gachaScene;

        /// <summary>
        /// ガチャスクリプト.
        /// </summary>
        GachaScene _scene;

        /// <summary>
        /// ガチャコンテンツのオブジェクト.
        /// </summary>
        [SerializeField]
        GameObject _gachaContents;

        /// <summary>
        /// ガチャViewのリスト.
        /// </summary>
        List<GachaView> _gachaViewList;

        /// <summary>
        /// ガチャのプレファブ.
        /// </summary>
        [SerializeField]
        GameObject _gachaPrefab;

        /// <summary>
        /// ボックスガチャのプレファブ.
        /// </summary>
        [SerializeField]
        GameObject _boxGachaPrefab;

        /// <summary>
        /// ショートカットビューのプレファブ.
        /// </summary>
        [SerializeField]
        GachaShortCutView _gachaShortCutViewPrefab;

        /// <summary>
        /// ショートカットビューのリスト.
        /// </summary>
        List<GachaShortCutView> _gachaShortCutViewList = new List<GachaShortCutView>();

        /// <summary>
        /// ショートカットのオブジェクト.
        /// </summary>
        [SerializeField]
        GameObject _gachaShortCutContents;

        /// <summary>
        /// ガチャリスト中で見ているガチャのインデックス.
        /// </summary>
        int _nowGachaIndex;

        /// <summary>
        /// 初回初期化.
        /// </summary>
        /// <param name="scene"></param>
        /// <param name="initGachaId"></param>
        public void Initialize(GachaScene scene, int initGachaId = -1)
        {
            // The scene must be stored before InitializeGachaList, because UpdateShortCutGacha,
            // called at its end, sends the info bar message through _scene.
            _scene = scene;

            InitializeGachaList();

            // An unknown id, including the default -1, resolves to index 0, so the first gacha is
            // shown.
            int gachaIndex = GetGachaListIndex(initGachaId);

            // _nowGachaIndex starts at 0, so when the target is index 0 this returns false but the
            // cursor is already correct.
            ChangeGacha(gachaIndex);

            SetGachafromIndex(_nowGachaIndex);

            UpdateShortCutGacha();

            gameObject.SetActive(true);
        }
        
        /// <summary>
        /// ガチャの更新を行う.
        /// </summary>
        /// <param name="gacha"></param>
        public void UpdateGacha(Domain.Gacha.Gacha gacha)
        {
            // Matches by GachaId rather than by list position, because positions shift after a
            // removal.
            for (int i = 0; i < _gachaViewList.Count; i++)
            {
                if (_gachaViewList[i].Gacha.GachaId == gacha.GachaId)
                {
                    _gachaViewList[i].UpdateGacha(gacha);

                    // When even one more roll would pass the total limit, the page and its
                    // shortcut are removed at once. The loop then stops, since the list has just
                    // been changed.
                    if (gacha.IsTotalLimitOver(1))
                    {
                        // The view is updated before removal, so the freshly destroyed object has
                        // still received the latest data.
                        RemoveGacha(i);
                    }
                    
                    break;
                }
            }
        }

        /// <summary>
        /// ガチャの削除を行う.
        /// </summary>
        /// <param name="index"></param>
        void RemoveGacha(int index)
        {
            // Both lists are trimmed at the same index to keep them aligned. Destroy only takes
            // effect at the end of the frame, while RemoveAt is immediate.
            Destroy(_gachaViewList[index].gameObject);
            _gachaViewList.RemoveAt(index);
            Destroy(_gachaShortCutViewList[index].gameObject);
            _gachaShortCutViewList.RemoveAt(index);
            // Steps the cursor back one place. If it was 0, ChangeGacha(-1) is out of range and
            // the cursor stays at 0, which now points at the entry that followed the removed one.
            OnGachaPrev();
        }

        /// <summary>
        /// 指定したガチャを表示する.
        /// </summary>
        /// <param name="gachaIndex"></param>
        void SetGachafromIndex(int gachaIndex)
        {
            // Every page other than the target is deactivated, so exactly one page is active when
            // the index is in range.
            for (int i = 0, iMax = _gachaViewList.Count; i < iMax; i++)
            {
                if (gachaIndex == i)
                {
                    // The target page is activated inside the coroutine, which may also wait for
                    // its asset load.
                    StartCoroutine(SetGachaCoroutine(gachaIndex));
                }
                else
                {
                    _gachaViewList[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// ガチャをセットするコルーチン.
        /// </summary>
        /// <param name="gachaIndex"></param>
        /// <returns></returns>
        IEnumerator SetGachaCoroutine(int gachaIndex)
        {
            GachaView gachaView = _gachaViewList[gachaIndex];
            gachaView.gameObject.SetActive(true);

            // Pages that are already loaded skip the overlay, so revisiting a page shows it
            // immediately.
            if (gachaView.IsLoadedAssetBundle == false)
            {
                // A half-transparent black overlay covers the screen while the page's assets load.
                Loading.Instance.ShowLight(new Color(0.0f, 0.0f, 0.0f, 0.5f));

                StartCoroutine(gachaView.LoadAsset());

                // Polls once per frame until the page reports that its asset bundle is loaded. If
                // loading never finishes, the overlay stays up.
                while (gachaView.IsLoadedAssetBundle == false)
                {
                    yield return 0;
                }

                Loading.Instance.HideLight();
            }
        }

        /// <summary>
        /// 次のガチャに移動する.
        /// </summary>
        public void OnGachaNext()
        {
            // ChangeGacha rejects indices past the end, so on the last page the cursor stays put
            // and the same page is simply shown again.
            ChangeGacha(_nowGachaIndex + 1);
            SetGachafromIndex(_nowGachaIndex);
            UpdateShortCutGacha();
        }

        /// <summary>
        /// 前のガチャに移動する.
        /// </summary>
        public void OnGachaPrev()
        {
            ChangeGacha(_nowGachaIndex - 1);
            SetGachafromIndex(_nowGachaIndex);
            UpdateShortCutGacha();
        }

        /// <summary>
        /// 指定したガチャまで移動する.
        /// </summary>
        /// <param name="gachaId"></param>
        public void SetGachaScroll(int gachaId)
        {
            int listIndex = 0;
            // listIndex always equals i here. An id that is not in the list changes nothing.
            for (int i = 0, iMax = _gachaViewList.Count; i < iMax; i++)
            {
                if (_gachaViewList[i].Gacha.GachaId == gachaId)
                {
                    bool isChanged = ChangeGacha(listIndex);
                    SetGachafromIndex(_nowGachaIndex);
                    // The info bar message is refreshed only when the cursor actually moved, so
                    // tapping the shortcut that is already selected does not resend it.
                    UpdateShortCutGacha(isChanged);
                    break;
                }
                listIndex++;
            }
        }

        /// <summary>
        /// ショートカットガチャの更新.
        /// </summary>
        /// <param name="update">インフォバーのメッセージも更新するか.</param>
        protected void UpdateShortCutGacha(bool update = true)
        {
            for (int i = 0; i < _gachaShortCutViewList.Count; i++)
            {
                // Exactly one shortcut is switched on, the one at _nowGachaIndex, because the
                // lists are index-aligned.
                if (i == _nowGachaIndex)
                {
                    _gachaShortCutViewList[i].SetOn();
                    if (update)
                    {
                        _scene.UpdateInfoBarMessage(_gachaViewList[_nowGachaIndex].Gacha.GachaId);
                    }
                }
                else
                {
                    _gachaShortCutViewList[i].SetOff();
                }
            }
        }

        /// <summary>
        /// ショートカットガチャリストのボタンを有効に.
        /// </summary>
        /// <param name="active"></param>
        public void SetShortCutGachaButtonEnable(bool active)
        {
            for (int i = 0; i < _gachaShortCutViewList.Count; i++)
            {
                _gachaShortCutViewList[i].SetButtonEnable(active);
            }
        }

        /// <summary>
        /// ガチャリストの初期化.
        /// </summary>
        private void InitializeGachaList()
        {
            // Existing views are reused on a repeated call. Children placed in the containers in
            // the editor are cleared only when no views have been created yet.
            if (_gachaViewList == null)
            {
                _gachaViewList = new List<GachaView>();
                ObjectUtility.DeleteChildAll(_gachaContents);
            }

            if (_gachaShortCutViewList.Count == 0)
            {
                ObjectUtility.DeleteChildAll(_gachaShortCutContents);
            }

            GachaList gachaList = _gachaScene.GetGachas();
                
            for (int i = 0, iMax = gachaList.GetGachaNum(); i < iMax; i++)
            {
                // A new view is created only when the list is shorter than the gacha count.
                // Positions that already have a view are re-initialised with the new data.
                if (_gachaViewList.Count <= i)
                {
                    GameObject gachaPrefab = null;
                    // Box gachas use their own prefab. For example, a list of [normal, box]
                    // instantiates _gachaPrefab and then _boxGachaPrefab.
                    if (gachaList.GetGachaByIndex(i).IsBoxGacha())
                    {
                    gachaPrefab = _boxGachaPrefab;
                    }
                    else
                    {
                    gachaPrefab = _gachaPrefab;
                    }

                    GachaView gachaObject = UIUtil.Instantiate<GachaView>(gachaPrefab, _gachaContents.transform, false);
                    _gachaViewList.Add(gachaObject);
                }
                Domain.Gacha.Gacha gacha = gachaList.GetGachaByIndex(i);
                _gachaViewList[i].Initialize(_gachaScene, gacha);

                if (_gachaShortCutViewList.Count <= i)
                {
                    GachaShortCutView view = UIUtil.Instantiate<GachaShortCutView>(_gachaShortCutViewPrefab, _gachaShortCutContents.transform, false);
                    _gachaShortCutViewList.Add(view);
                }

                _gachaShortCutViewList[i].SetGacha(this, gacha.GachaId, gacha.TabName);
            }

            // Runs before Initialize sets the cursor, so it highlights whichever index
            // _nowGachaIndex holds at this point.
            UpdateShortCutGacha();
        }
        
        /// <summary>
        /// ガチャリストの指定したIDがIndexのどこか返す.
        /// </summary>
        /// <param name="gachaId"></param>
        /// <returns></returns>
        private int GetGachaListIndex(int gachaId)
        {
            // Linear search. It returns the first match, and 0 when no view has the id.
            int listIndex = 0;
            for (int i = 0, iMax = _gachaViewList.Count; i < iMax; i++)
            {
                if (_gachaViewList[i].Gacha.GachaId == gachaId)
                {
                    return listIndex; 
                }
                listIndex++;
            }
            
            return 0;
        }

        /// <summary>
        /// 参照中のガチャを変更する、有効範囲は超えないようにアジャスト.
        /// </summary>
        /// <param name="changeIndex"></param>
        /// <returns>引数が範囲外の場合、または変更がない場合、返り値は false.</returns>
        bool ChangeGacha(int changeIndex)
        {
            
            int gachaMax = _gachaViewList.Count;
            // Mathf.Repeat wraps the value into [0, gachaMax). For example, -1 with 4 pages gives
            // 3. Because of the range check below, the wrapped value is only used when changeIndex
            // is already in range.
            int newGachaIndex = (int)Mathf.Repeat(changeIndex, gachaMax);

            // Out-of-range indices return false and leave _nowGachaIndex unchanged, so navigation
            // clamps at both ends rather than wrapping.
            if( changeIndex < 0 || changeIndex >= gachaMax)
                return false;

            bool isChanged = _nowGachaIndex != newGachaIndex;

            _nowGachaIndex = newGachaIndex;

            return isChanged;
        }
        
    }
}
