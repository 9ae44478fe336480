/*
 * Shows the items obtained from a gacha roll in a pooled scroll list and fills in their images as
 * the sprites load. Initialize must run first: it creates the sprite loader and registers the
 * callback that configures each visible row. SetGachaContents appends the main results and then
 * the omake results, requests each sprite, and records which response sits at each scroll object
 * index in _objectIndex. When a sprite finishes loading, the callbacks use that map to find every
 * row showing the same object and apply the image.
 */
using System.Collections.Generic;
using Amazing;
using UnityEngine;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Gadget;
using Allavo.Infrastructure.WebAPI.Gacha;
using Allavo.Scene;
using Allavo.View.Gadget;

namespace Allavo.View.Gacha
{
    public class GachaResultListView : ViewMonoBehaviour
    {
        /// <summary>
        /// ガチャリスト.
        /// </summary>
        [SerializeField]
        ScrollManager _contentScrollManager;

        /// <summary>
        /// ガチャリストのスクロールマネージャ.
        /// </summary>
        public ScrollManager ContentScrollManager
        {
            get { return _contentScrollManager; }
        }

        /// <summary>
        /// ルートスクリプト.
        /// </summary>
        private GachaScene _root;

        /// <summary>
        /// オブジェクトロードの管理.
        /// </summary>
        private ObjectSprite _objectSprite;

        /// <summary>
        /// ロードするオブジェクトリスト.
        /// </summary>
        private List<RewardObject> _loadObjects = new List<RewardObject>();

        /// <summary>
        /// オブジェクトのインデックスリスト.
        /// </summary>
        private Dictionary<int, GachaContentResponse> _objectIndex = new Dictionary<int, GachaContentResponse>();

        /// <summary>
        /// Must be called before SetGachaContents, which relies on _objectSprite and the registered
        /// update callback.
        /// </summary>
        public void Initialize(GachaScene root)
        {
            _root = root;

            // オブジェクト読み込み基礎クラスを生成.
            _objectSprite = Singleton<ObjectSprite>.CreateInstance();
            _objectSprite.Initialize(_root);

            // スクロールリストの初期化.
            _contentScrollManager.Initialize(7, 2);
            // Runs for each row when its data is bound, and re-binds the row's type, id, count,
            // button and sprite requests.
            _contentScrollManager.SetUpdateCallback((obj, objParam) =>
            {
                var contentResponse = (GachaContentResponse) objParam;

                var objectDetail = obj.GetComponent<ObjectDetail>();
                objectDetail.gameObject.SetActive(true);
                objectDetail.SetObject(contentResponse.objectType, contentResponse.objectId, contentResponse.objectNum);
                objectDetail.InitListenerButton();
                // Passes both callbacks so that the foreground and background images are each
                // applied when ready.
                objectDetail.SetSprite(_objectSprite, contentResponse.objectType, contentResponse.objectId, ObjectSpriteCallback, ObjectSpriteBackCallback);
            });
        }

        /// <summary>
        /// ガチャの中身を表示する.
        /// </summary>
        /// <param name="gachaContentReponses"></param>
        public void SetGachaContents(MonoBehaviour monoBehaviour, List<GachaContentResponse> gachaContentReponses, List<GachaContentResponse> omakeGachaContentReponses)
        {
            _loadObjects.Clear();

            // Main results come first and omake results follow, which fixes the display order.
            List<GachaContentResponse> loadObjectList = new List<GachaContentResponse>();

            for (int i = 0, iMax = gachaContentReponses.Count; i < iMax; i++)
            {
                loadObjectList.Add(gachaContentReponses[i]);
                // Sprite loads are requested before the rows exist. A load that finishes early
                // finds no matching key in _objectIndex and sets nothing; the row then gets its
                // image through SetSprite in the update callback.
                _objectSprite.LoadAsset(gachaContentReponses[i].objectType, gachaContentReponses[i].objectId, ObjectSpriteCallback);
            }

            for (int i = 0, iMax = omakeGachaContentReponses.Count; i < iMax; i++)
            {
                loadObjectList.Add(omakeGachaContentReponses[i]);
                _objectSprite.LoadAsset(omakeGachaContentReponses[i].objectType, omakeGachaContentReponses[i].objectId, ObjectSpriteCallback);
            }

            // The map and the scroll list are cleared together so that keys match the new list
            // positions.
            _objectIndex.Clear();
            _contentScrollManager.ClearObject();
            for (int i = 0; i < loadObjectList.Count; i++)
            {
                // ObjectNum is read before AddObject, so keys are consecutive from 0. For example,
                // 3 main results and 1 omake result give keys 0 to 3.
                _objectIndex[_contentScrollManager.ObjectNum] = loadObjectList[i];
                _contentScrollManager.AddObject(loadObjectList[i]);
            }

            // Binds every row at once, then resets to the top before scrolling starts.
            _contentScrollManager.CallUpdateCallbackAll();
            _contentScrollManager.SetScrollPos(0.0f);
            _contentScrollManager.StartScroll();
        }

        /// <summary>
        /// ガチャ出現コンテンツの読み込み完了したかどうか返す.
        /// </summary>
        /// <returns></returns>
        public bool IsAssetLoadedNowGachaContents()
        {
            // Reflects the shared loader's overall state, not only the sprites requested by the
            // last SetGachaContents call.
            return _objectSprite.IsLoading == false;
        }

        /// <summary>
        /// スプライトを獲得しコールバックを受け取る.
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="objectId"></param>
        void ObjectSpriteCallback(int objectType, int objectId, ImageSize.Format format)
        {
            // Every matching entry is updated, so the same item appearing twice in one result gets
            // the sprite in both rows.
            foreach (var key in _objectIndex.Keys)
            {
                if (_objectIndex[key].objectType == objectType && _objectIndex[key].objectId == objectId)
                {
                    ObjectDetail objectDetail = _contentScrollManager.GetObjectFromObjectIndex<ObjectDetail>(key);
                    // A null check is needed because the lookup may return no row for that index.
                    if (objectDetail != null)
                        objectDetail.SetSprite(_objectSprite.GetSprite(objectType, objectId, format));
                }
            }
        }

        /// <summary>
        /// 背景スプライトを獲得しコールバックを受け取る.
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="objectId"></param>
        void ObjectSpriteBackCallback(int objectType, int objectId, ImageSize.Format format)
        {
            // Same search as ObjectSpriteCallback, but applies the sprite as the row background.
            foreach (var key in _objectIndex.Keys)
            {
                if (_objectIndex[key].objectType == objectType && _objectIndex[key].objectId == objectId)
                {
                    ObjectDetail objectDetail = _contentScrollManager.GetObjectFromObjectIndex<ObjectDetail>(key);
                    if (objectDetail != null)
                        objectDetail.SetSpriteBack(_objectSprite.GetSprite(objectType, objectId, format));
                }
            }
        }
    }
}
