/*
 * Shows the selectable contents of a select-type gacha in a pooled scroll list. Tapping one entry
 * asks the scene to run the gacha once for that content index. Initialize must come first: it
 * registers the row callback once, and that callback later reads _scene and _gacha. SetGachaData
 * rebuilds the list only when the gacha changes, but resets the scroll to the top on every call.
 */
using Amazing;
using Allavo.Domain.Gacha;
using Allavo.Domain.Gadget;
using Allavo.Scene;
using UnityEngine;
using ObjectDetail = Allavo.View.Gadget.ObjectDetail;
using Allavo.Core;
using Allavo.Infrastructure.WebAPI.Gacha;

namespace Allavo.View.Gacha
{
    public class GachaSelectListView : ViewMonoBehaviour
    {
        [SerializeField]
        private ScrollManager _contentsScrollManager;

        private GachaScene _scene;
        private Domain.Gacha.Gacha _gacha;

        public void Initialize(GachaScene scene)
        {
            _scene = scene;

            // The guard stops repeated Initialize calls from setting up the scroll manager and its
            // callbacks again.
            if (_contentsScrollManager.IsInitialize == false)
            {
                _contentsScrollManager.Initialize(7, 2, (obj) =>
                {
                }
                );
                _contentsScrollManager.SetUpdateCallback((obj, objParam) =>
                {
                    var selectContent = (MasterSelectGachaContentResponse) objParam;

                    var detail = obj.GetComponent<ObjectDetail>();
                    detail.gameObject.SetActive(true);
                    detail.SetObject(selectContent.objectType, selectContent.objectId, selectContent.objectNum);
                    detail.InitListenerButton();
                    // Captures this row's contentIndex, so a tap sends the content bound to that
                    // row. The listeners are reset by InitListenerButton just above, which keeps
                    // one listener per row.
                    detail.AddListenerButton((param)=>
                    {
                        OnClickObject(selectContent.contentIndex);
                    });
                    detail.LoadAssetCoroutine(_scene);
                }
                );
            }
        }

        /// <summary>
        /// ガチャ登録.
        /// </summary>
        /// <param name="gachaId"></param>
        public void SetGachaData(int gachaId)
        {
            var gacha = _scene.GetGacha(gachaId);

            // Reuses the existing rows when the same gacha is shown again. Otherwise the list is
            // cleared and rebuilt from the gacha's select contents.
            if(_gacha == null || _gacha.GachaId != gacha.GachaId)
            {
                _gacha = gacha;

                _contentsScrollManager.ClearObject();
                for (int i = 0, iMax = _gacha.MasterSelectGachaContentResponse.Count; i < iMax; i++)
                {
                    MasterSelectGachaContentResponse selectContent = _gacha.MasterSelectGachaContentResponse[i];
                    _contentsScrollManager.AddObject(selectContent);
                }
            }

            // Runs on every call, so even an unchanged list is re-bound and scrolled back to the
            // top.
            _contentsScrollManager.CallUpdateCallbackAll();
            _contentsScrollManager.SetScrollPos(0.0f);
            _contentsScrollManager.StartScroll();
        }
        
        /// <summary>
        ///内容物ボタンを押したとき.
        /// </summary>
        /// <param name="contentIndex"></param>
        private void OnClickObject(int contentIndex)
        {
            // Requests one roll of the current gacha for the chosen content index. _gacha is the
            // one last set by SetGachaData.
            _scene.RequestGachaExecuteAPI(_gacha.GachaId, 1, contentIndex);
        }

        /// <summary>
        /// 戻るボタン.
        /// </summary>
        public void OnClickReturn()
        {
            Amazing.Audio.AudioManager.Instance.PlaySE(2);
            _scene.CloseSelect();
        }
    }
}
