/*
 * Shows a scrolling list of the remaining contents of a box gacha. Initialize loads four shared
 * background sprites once; the rows read them through the sprite properties. It also sets up the
 * ScrollManager once, with a creation callback and an update callback, and then rebuilds the list
 * for the given gacha. Each row's update callback pushes the content data and its current count
 * taken from _gacha, then starts the row's asset load on this list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Amazing;
using Allavo.Data.Master;
using Allavo.Core;
using Allavo.Scene;
using Allavo.Domain.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Gadget;
using Allavo.Domain.Gacha;
using Allavo.Domain.Item;
using Allavo.Infrastructure.WebAPI.Gacha;

namespace Allavo.View.Gacha
{
    /// <summary>
    /// ガチャ中身リストビューコンポーネント
    /// </summary>
    public class GachaContentListView : ViewMonoBehaviour
    {

        /// <summary>
        /// コンテンツリストのキャッシュ
        /// </summary>
        [SerializeField]
        private ScrollManager _contentsScrollManager;

        /// <summary>
        /// ガチャデータ
        /// </summary>
        private Domain.Gacha.Gacha _gacha;

        /// <summary>
        /// コンテンツデータのディクショナリ
        /// </summary>
        private Dictionary<int, MasterBoxGachaContentResponse> _contentsDicitonay = new Dictionary<int, MasterBoxGachaContentResponse>();

        /// <summary>
        /// Shared sprites that GachaContentView.LoadAsset reads to pick the row background and
        /// window frame for costume and non-costume rewards.
        /// </summary>
        public Sprite BgSprite { get; private set; }

        public Sprite BgSpriteCostume { get; private set; }

        public Sprite WindowSprite { get; private set; }

        public Sprite WindowSpriteCostume { get; private set; }

        private bool _isSpriteLoad;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(GachaScene scene, Domain.Gacha.Gacha gacha)
        {
            // The sprites are loaded from Resources only once in this component's lifetime,
            // however many times Initialize runs.
            if (!_isSpriteLoad)
            {
                BgSprite = Resources.Load<Sprite>("Textures/icon_bg");
                BgSpriteCostume = Resources.Load<Sprite>("Textures/icon_bg_costume");
                WindowSprite = Resources.Load<Sprite>("Textures/gacha_window");
                WindowSpriteCostume = Resources.Load<Sprite>("Textures/gacha_window_costume");
                _isSpriteLoad = true;
            }

            if (_contentsScrollManager.IsInitialize == false)
            {

                // Each pooled row created by the manager is given this list as its root so it can
                // read the shared sprites.
                _contentsScrollManager.Initialize(10, 2, (obj) =>
                {
                    var content = obj.GetComponent<GachaContentView>();
                    content.Initialize(this);
                });

                _contentsScrollManager.SetUpdateCallback((obj, objParam) =>
                {
                    var content = obj.GetComponent<GachaContentView>();

                    MasterBoxGachaContentResponse masterBoxGachaContentResponse = (MasterBoxGachaContentResponse)objParam;

                    // The count is read from _gacha when the callback runs, so after a new gacha
                    // is assigned every refreshed row shows that gacha's counts.
                    int num = _gacha.GetNum(masterBoxGachaContentResponse.contentIndex);

                    content.UpdateData(masterBoxGachaContentResponse);
                    content.UpdateNum(num);
                    // The load coroutine runs on the list rather than on the row.
                    StartCoroutine(content.LoadAsset(this));
                });
            }

            InitializeGachaContentList(gacha);

            gameObject.SetActive(true);
        }

        /// <summary>
        /// 中身リストを初期化
        /// </summary>
        private void InitializeGachaContentList(Domain.Gacha.Gacha gacha)
        {
            // A different gacha id clears the dictionary and all scroll objects. Reopening the
            // same gacha keeps the existing entries and adds only new content indices.
            if (_gacha == null || _gacha.GachaId != gacha.GachaId)
            {
                _contentsDicitonay.Clear();
                _contentsScrollManager.ClearObject();
            }

            _gacha = gacha;

            int count = _gacha.MasterBoxGachaContentResponses.Count;
            for (var i = 0; i < count; i++)
            {
                var masterBoxGachaContentResponse = _gacha.MasterBoxGachaContentResponses[i];

                // Entries whose num is zero or less are skipped and never get a row.
                if (masterBoxGachaContentResponse.num <= 0)
                {
                    continue;
                }

                // The dictionary is keyed by contentIndex, so the first response for an index is
                // kept and later duplicates add no second row.
                if (_contentsDicitonay.ContainsKey(masterBoxGachaContentResponse.contentIndex) == false)
                {
                    _contentsDicitonay.Add(masterBoxGachaContentResponse.contentIndex, masterBoxGachaContentResponse);
                    _contentsScrollManager.AddObject(masterBoxGachaContentResponse);
                }
            }

            // Every row is refreshed, the scroll position is reset to 0 and scrolling starts.
            _contentsScrollManager.CallUpdateCallbackAll();
            _contentsScrollManager.SetScrollPos(0f);
            _contentsScrollManager.StartScroll();
        }
    }
}
