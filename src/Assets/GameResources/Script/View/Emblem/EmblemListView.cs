/*
 * Builds the scrollable emblem list. Initialize loads sprites, sets up the detail popup and walks
 * every master emblem record, skipping records outside their start and end time. Each kept record
 * is paired with the player's Emblem, or null if not owned, and stored in _emblemObjectList as the
 * full unfiltered set. The scroll manager holds only the visible subset, and
 * CallbackScrollManagerUpdate fills each row's EmblemView from its EmblemObject. Rarity counts
 * come from the full set, while the filter popup's set button rebuilds the visible subset through
 * IsFilter.
 */
namespace Allavo.View.Emblem
{
    using UnityEngine;
    using Amazing;
    using System.Collections.Generic;
    using Allavo.Domain.Core;
    using Allavo.Domain.Gadget;
    using Allavo.Domain.Emblem;
    using Amazing.Audio;

    // 称号リストクラス
    public class EmblemListView : ViewMonoBehaviour
    {
        [SerializeField]
        private GameObject _prefabEmblem = null;

        [SerializeField]
        private Transform _transformEmblemContents = null;

        [SerializeField]
        private EmblemRarityView _emblemRarityView = null;

        [SerializeField]
        private EmblemDetailView _emblemDetailView = null;

        [SerializeField]
        private EmblemFilterView _emblemFilterView = null;

        [SerializeField]
        private ScrollManager _scrollManager = null;

        private EmblemFilter _emblemFilter = null;
        private EmblemSpriteStorage _spriteStorage = null;
        /// <summary>
        /// Full set of in-period emblems; filtering never removes entries from it, so counts and
        /// repeated filtering both start from it.
        /// </summary>
        private List<EmblemObject> _emblemObjectList = null;

        // 初期化
        public void Initialize()
        {
            _spriteStorage = new EmblemSpriteStorage();
            _spriteStorage.LoadSprites();

            // 描画オブジェクト
            _emblemObjectList = new List<EmblemObject>();

            // Runs after LoadSprites because the detail popup keeps this storage, and before rows
            // are bound because SetButton hands each row this popup.
            _emblemDetailView.Init(_spriteStorage);

            // ユーザーの称号リストの取得
            var gData = GlobalData.Instance;
            var masterEmblemRecordList = MasterDataManager.Instance.MasterEmblem.FindAll();
            var masterEmblemRecordCount = masterEmblemRecordList.Count;

            _scrollManager.SetMaxRows(3);
            _scrollManager.Initialize(
                30
                , 2
                , (go) => {}
                , null);
            // Rows are filled through this callback, so it is set before objects are added and the
            // scroll starts.
            _scrollManager.SetUpdateCallback(this.CallbackScrollManagerUpdate);

            for (int i = 0; i < masterEmblemRecordCount; i++)
            {
                var record = masterEmblemRecordList[i];

                // 実装条件チェック
                var result = TimeUtil.IsTimeOfBetween(record.start_time, record.end_time);
                // Emblems outside their period are left out of both the list and the rarity
                // counts.
                if (!result)
                {
                    continue;
                }

                // A null result is treated everywhere in these views as not owned.
                var emblem = gData.EmblemList.GetEmblem(record.emblem_id);
                var emblemObject = new EmblemObject(
                    emblem
                    , record.emblem_id
                    , record.rarity
                    , record.name);
                // The initial list is added without any filtering.
                _scrollManager.AddObject(emblemObject, false);
                _emblemObjectList.Add(emblemObject);
            }

            // 希少度別取得数表示
            _emblemRarityView.Init();
            // Counts are taken once from the full set, so applying a filter does not change them.
            this.SetEmblemRarityText();

            // フィルタービュー初期化
            _emblemFilter = new EmblemFilter();
            _emblemFilterView.Init(_emblemFilter);
            // Pressing the filter popup's set button applies the filter through
            // CallbackFilterSetting.
            _emblemFilterView.SetTrueOnClickCallback(this.CallbackFilterSetting);

            this.ResetScroll();
        }

        public void OnFilter()
        {
            AudioManager.Instance.PlaySE((int)AudioGlobalData.UI_SE.COMMON_TAP);

            // Passing the applied filter makes the popup show it and start from a fresh copy.
            _emblemFilterView.SetEmblemFilter(_emblemFilter);
            _emblemFilterView.UpdatePopUp(true);
        }

        public void OnRarityList()
        {
            AudioManager.Instance.PlaySE((int)AudioGlobalData.UI_SE.COMMON_TAP);

            _emblemRarityView.UpdatePopUp(true);
        }

        // 希少度別取得数の文字列をセット
        private void SetEmblemRarityText()
        {
            var count = _emblemObjectList.Count;
            for (int i = 0; i < count; i++)
            {
                var data = _emblemObjectList[i];
                // Each entry adds one to its rarity's total and, when owned, one to its owned
                // count.
                var check = data.Emblem == null ? false : true;
                _emblemRarityView.SetEmblemCount(data.Rarity, check);
            }
            _emblemRarityView.SetText();
        }

        // 絞り込み設定
        private void CallbackFilterSetting()
        {
            // The visible list is cleared and rebuilt from the full set, so one filter never
            // narrows the result of an earlier one.
            _scrollManager.ClearObject();
            // The popup's working copy becomes the applied filter that IsFilter reads.
            _emblemFilter = _emblemFilterView.GetEmblemFilterData();

            var count = _emblemObjectList.Count;
            for (int i = 0; i < count; i++)
            {
                var data = _emblemObjectList[i];
                var check = this.IsFilter(data);
                if (check)
                {
                    _scrollManager.AddObject(data, false);
                }
            }

            this.ResetScroll();

            _emblemFilterView.UpdatePopUp(false);
        }

        // リスト表示の可否チェック
        private bool IsFilter(EmblemObject emblem)
        {
            // 希少度で可否
            var rarity = _emblemFilter.GetRarityFilterFlag(emblem.Rarity);

            // 所持状態で可否
            var possession = true;
            // Example: an owned gold emblem shows only if the gold flag and PossessionFilter are
            // both true; an unowned gold one needs the gold flag and NotPossessionFilter. With
            // both possession flags off, nothing is shown.
            var check = emblem.Emblem == null ? false : true;
            if (check)
            {
                possession = _emblemFilter.PossessionFilter;
            }
            else
            {
                possession = _emblemFilter.NotPossessionFilter;
            }

            var result = false;
            if (rarity && possession)
            {
                result = true;
            }
            return result;
        }

        private void CallbackScrollManagerUpdate(GameObject obj, object objParam)
        {
            var emblemView = obj.GetComponent<EmblemView>();
            // Rows with no parameter are left as they are.
            if (objParam != null)
            {
                var emblemObject = (EmblemObject)objParam;
                // The id is stored before SetButton, because the detail popup needs it to look up
                // master data for unowned emblems.
                emblemView.SetEmblemId(emblemObject.EmblemId);
                emblemView.SetEmblemObject(
                    emblemObject.Emblem
                    , emblemObject.Rarity
                    , emblemObject.Name
                    , _spriteStorage);
                emblemView.SetButton(_emblemDetailView);
            }
        }

        private void ResetScroll()
        {
            // After any change to the contents, the list returns to the top and every row is
            // refreshed.
            _scrollManager.SetScrollPos(0f);
            _scrollManager.StartScroll();
            _scrollManager.CallUpdateCallbackAll();
        }
    }
}
