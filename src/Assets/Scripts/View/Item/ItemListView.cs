/*
 * Builds the owned-object grid for one category at a time from global data, with a scroll position
 * per category and, for types 3 and 7, a chara filter. Initialize fills the per-category id lists
 * once, sizes and wires the recycled scroll grid, shows the requested category, and only then sets
 * up ItemCharaFilterListView. SetCategory turns the stored ids into a cell list. When no filter is
 * set, it inserts a negative chara id before each chara group, and it pads the list with id 0.
 * ObjectSpriteCallback later refreshes cells whose sprite arrived after they were drawn, and
 * SetFilter stores a picked filter and rebuilds the same category.
 */
using System;
using System.Collections.Generic;
using Amazing;
using Allavo.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Gadget;
using Allavo.Domain.Item;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Item {
    public class ItemListView : ViewMonoBehaviour {
        [SerializeField] private ScrollManager _scrollManager;
        [SerializeField] private GameObject _noneObject;
        [SerializeField] private Text _noneObjectText;
        [SerializeField] private ItemCharaFilterView _itemCharaFilter;
        [SerializeField] private ItemCharaFilterListView _itemCharaFilterListView;

        private ObjectSprite _objectSprite;
        
        /// <summary>
        /// -1 until the first SetCategory, so the first saved scroll rate goes under key -1.
        /// </summary>
        private int _selectCategory = -1;
        /// <summary>
        /// Chosen chara id per category, where -1 means no filter; only keys 3 and 7 are read by
        /// the filter code.
        /// </summary>
        private Dictionary<int, int> _selectFilter = new Dictionary<int, int>();
        /// <summary>
        /// Ids per category. Nothing fills key 10 here, so that category shows no entries and turns
        /// on the empty-state object.
        /// </summary>
        private Dictionary<int, List<int>> _categoryList = new Dictionary<int, List<int>>();
        private Dictionary<int, float> _scrollPosition = new Dictionary<int, float>();
        /// <summary>
        /// Maps a scroll-manager object index to the RewardObject added there; it is cleared on
        /// each rebuild and scanned by ObjectSpriteCallback.
        /// </summary>
        private Dictionary<int, RewardObject> _objectIndex = new Dictionary<int, RewardObject>();

        public void Initialize(int category) {
            this._objectSprite = Singleton<ObjectSprite>.CreateInstance(); 
            this._objectSprite.Initialize(this);
            
            this._categoryList.Add(4, new List<int>());
            this._categoryList.Add(3, new List<int>());
            this._categoryList.Add(7, new List<int>());
            this._categoryList.Add(9, new List<int>());
            this._categoryList.Add(10, new List<int>());
            this._selectFilter.Add(4, -1);
            this._selectFilter.Add(3, -1);
            this._selectFilter.Add(7, -1);
            this._selectFilter.Add(9, -1);
            this._selectFilter.Add(10, -1);

            var items = GlobalData.Instance.ItemList.GetItems();
            for(var i = 0; i < items.Count; i++) {
                // Items and recovery items are listed only when their count is above 0; costumes
                // and skills are all listed.
                if (items[i].ItemNum > 0) {
                    this._categoryList[4].Add(items[i].ItemId);
                }
            }

            var costumes = GlobalData.Instance.CostumeList.GetCostumes();
            for(var i = 0; i < costumes.Count; i++) {
                this._categoryList[3].Add(costumes[i].CostumeId);
            }

            var skills = GlobalData.Instance.SkillList.GetSkills();
            // Orders skills by chara id, then rarity, type and skill id, all ascending; grouping
            // by chara is what gives SetCategory one header per chara. Costumes are not sorted
            // here, so their headers follow the order GetCostumes returns.
            skills.Sort((a, b) => {
                if (a.MasterSkill.CharaId != b.MasterSkill.CharaId) {
                    return a.MasterSkill.CharaId - b.MasterSkill.CharaId;
                }
                if (a.MasterSkill.Rarity != b.MasterSkill.Rarity) {
                    return a.MasterSkill.Rarity - b.MasterSkill.Rarity;
                }
                if (a.MasterSkill.Type != b.MasterSkill.Type) {
                    return a.MasterSkill.Type - b.MasterSkill.Type;
                }
                return a.SkillId - b.SkillId; 
            });
            for(var i = 0; i < skills.Count; i++) {
                this._categoryList[7].Add(skills[i].SkillId);
            }
            
            var recoveryItems = GlobalData.Instance.RecoveryItemList.GetItems();
            for(var i = 0; i < recoveryItems.Count; i++) {
                if (recoveryItems[i].ItemNum > 0) {
                    this._categoryList[9].Add(recoveryItems[i].ItemId);
                }
            }
            
            var height = this.rectTransform.rect.height;
            // Rows that fit in this view's height after the grid spacing, floored. E.g. height
            // 800, spacings 20 and 20, cell height 100, top and bottom 5 give (800 - 40) / 110 =
            // 6.9, so 6 rows and a pool of 66 cells.
            var maxRows = Mathf.FloorToInt((height - (this._scrollManager.SpacingLeftTop + this._scrollManager.SpacingRightBottom)) / (this._scrollManager.BaseSizeVector.y + this._scrollManager.Top + this._scrollManager.Bottom));
            this._scrollManager.SetMaxRows(maxRows);
            this._scrollManager.Initialize(maxRows * 11, 2, (obj) => {
                var script = obj.GetComponent<ItemView>();
                script.Initialize();
            }, null);
            this._scrollManager.SetUpdateCallback((obj, objParam) => {
                var rewardObject = (RewardObject)objParam;
                var script = obj.GetComponent<ItemView>();
                script.SetObject(rewardObject.objectType, rewardObject.objectId);
                // Negative ids (chara headers) and 0 (padding) get no image; other ids start a
                // load whose later result arrives through ObjectSpriteCallback.
                if (rewardObject.objectId <= 0) {
                    script.UpdateImage(null);
                }
                else {
                    script.UpdateImage(this._objectSprite.LoadAsset(
                        rewardObject.objectType, 
                        rewardObject.objectId, 
                        this.ObjectSpriteCallback, 
                        ImageSize.Format.S));
                }
            });

            this._scrollManager.StartScroll();
            
            // On this first call every filter is -1, so UpdateCharaFilter takes the _allSprite
            // path and does not need the filter list's sprite loader, which the next line creates.
            this.SetCategory(category);
            this._itemCharaFilterListView.Initialize(this);
        }

        public void SetCategory(int category) {
            var isFilter = false;
            this._scrollManager.ClearObject();
            this._objectIndex.Clear();

            // The scroll rate is saved under the category being left, before _selectCategory
            // changes.
            this._scrollPosition[this._selectCategory] = this._scrollManager.GetScrollRate();
            if (this._scrollPosition.ContainsKey(category)) {
                this._scrollManager.SetScrollPos(this._scrollPosition[category]);
            }
            else {
                this._scrollManager.SetScrollPos(0f);
            }
            
            this._selectCategory = category;
            // The filter cell is shown only for types 3 and 7; loadStart true starts loading the
            // selected chara's icon.
            if (this._selectCategory == 3 || this._selectCategory == 7) {
                isFilter = true;
                this._itemCharaFilterListView.UpdateCharaFilter(this._selectCategory, this._selectFilter[this._selectCategory], this._itemCharaFilter, true);
            }
            this._itemCharaFilter.gameObject.SetActive(isFilter);
            
            List<int> castList = new List<int>();
            // category must be a key of _categoryList, or the indexer throws KeyNotFoundException;
            // num is the unfiltered count.
            var num = this._categoryList[this._selectCategory].Count;
            if (this._selectCategory == 3) {
                var oldCharaId = -1;
                for(var i = 0; i < num; i++) {
                    var obj = this._categoryList[this._selectCategory][i];
                    var masterCostume = Singleton<MasterDataManager>.Instance.MasterCostume.Find(obj);
                    // With a filter set, other charas' entries are skipped and no headers are
                    // added; without one, a -charaId header is added whenever the chara changes.
                    // E.g. costumes c1 and c2 of chara 5 and c3 of chara 8 give [-5, c1, c2, -8,
                    // c3] unfiltered, and [c3] with filter 8.
                    if (isFilter && this._selectFilter[this._selectCategory] != -1) {
                        if (masterCostume.charaId != this._selectFilter[this._selectCategory]) {
                            continue;
                        }
                    }
                    else {
                        if (oldCharaId != masterCostume.charaId) {
                            oldCharaId = masterCostume.charaId;
                            castList.Add(-oldCharaId);
                        }
                    }
                    castList.Add(obj);
                }
            }
            else if (this._selectCategory == 7) {
                var oldCharaId = -1;
                for(var i = 0; i < num; i++) {
                    var obj = this._categoryList[this._selectCategory][i];
                    var masterSkill = Singleton<MasterDataManager>.Instance.MasterSkill.Find(obj);
                    if (isFilter && this._selectFilter[this._selectCategory] != -1) {
                        if (masterSkill.CharaId != this._selectFilter[this._selectCategory]) {
                            continue;
                        }
                    }
                    else {
                        if (oldCharaId != masterSkill.CharaId) {
                            oldCharaId = masterSkill.CharaId;
                            castList.Add(-oldCharaId);
                        }
                    }

                    castList.Add(obj);
                }
            }
            else {
                for(var i = 0; i < num; i++) {
                    var obj = this._categoryList[this._selectCategory][i];
                    castList.Add(obj);
                }
            }

            for (var i = 0; i < castList.Count; i++) {
                this.AddObject(i, this._selectCategory, castList[i]);
            }

            // A non-empty list is padded with id 0 cells up to MaxRows * 7 entries; an empty list
            // gets no padding.
            var objNum = this._scrollManager.ObjectNum;
            if (objNum > 0) {
                var maxNum = this._scrollManager.MaxRows * 7;
                for (int i = objNum; i < maxNum; i++) {
                    this.AddObject(i, this._selectCategory, 0);
                }
            }
            
            this._scrollManager.CallUpdateCallbackAllReverse();
            // The empty-state object depends on the unfiltered num, and its text names the
            // category type.
            this._noneObject.SetActive(num <= 0);
            this._noneObjectText.text = string.Format("{0}を持っていません", RewardObject.getObjectTypeName(this._selectCategory));
        }

        public void OnClickCharaFilter() {
            // Only types 3 and 7 have a filter list; other categories ignore the click.
            if (this._selectCategory != 3 && this._selectCategory != 7) {
                return;
            }
            this._itemCharaFilterListView.Open(this._selectCategory);
        }

        /// <summary>
        /// Called by filter cells: it stores the choice, rebuilds the category with it, then hides
        /// the filter list.
        /// </summary>
        public void SetFilter(int objectType, int filter) {
            this._selectFilter[objectType] = filter;
            this.SetCategory(objectType);
            this._itemCharaFilterListView.Close();
        }
        
        private void AddObject(int index, int objectType, int objectId) {
            RewardObject rewardObject = new RewardObject(objectType, objectId, 0);
            // The key is ObjectNum read before the add, the same scheme ItemCharaFilterListView
            // uses.
            this._objectIndex[this._scrollManager.ObjectNum] = rewardObject;
            this._scrollManager.AddObject(rewardObject);
        }

        /// <summary>
        /// Unlike the filter list, this matches both type and id, and it skips entries for which
        /// the scroll manager returns no view.
        /// </summary>
        private void ObjectSpriteCallback(int objectType, int objectId, ImageSize.Format format) {
            foreach (var key in this._objectIndex.Keys) {
                if (this._objectIndex[key].objectType == objectType && this._objectIndex[key].objectId == objectId) {
                    var obj = this._scrollManager.GetObjectFromObjectIndex<ItemView>(key);
                    if (obj != null) {
                        obj.UpdateImage(this._objectSprite.GetSprite(objectType, objectId, format));
                    }
                }
            }
        }
    }
}
