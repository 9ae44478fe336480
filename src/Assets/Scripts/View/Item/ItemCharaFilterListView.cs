/*
 * Builds and shows a pop-up list of character filters for two object types, keys 3 and 7, each
 * list headed by a -1 entry. Initialize collects the distinct chara ids from the owned costumes
 * and skills, starts loading their sprites, and wires a recycled scroll list whose cells report a
 * pick to ItemListView.SetFilter. Open rebuilds the list for one type and keeps a scroll position
 * per type. ObjectSpriteCallback refreshes cells whose sprite finished loading after they were
 * drawn. Initialize must run before Open, or before UpdateCharaFilter with an id other than -1,
 * because it creates the sprite loader.
 */
using System.Collections.Generic;
using Amazing;
using Amazing.Audio;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Gadget;
using Allavo.Infrastructure.WebAPI.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Item {
    public class ItemCharaFilterListView : ViewMonoBehaviour {
        [SerializeField] private ScrollManager _scrollManager;
        [SerializeField] private Sprite _allSprite;
        private ItemListView _parent;
        private ObjectSprite _objectSprite;
        private int _type = -1;
        /// <summary>
        /// Chara ids per filter type, in first-seen order; index 0 is always -1, which the cells
        /// show with _allSprite.
        /// </summary>
        private Dictionary<int, List<int>> _charaList = new Dictionary<int, List<int>>();
        /// <summary>
        /// Last scroll rate per type, so reopening a type returns to where the user left it.
        /// </summary>
        private Dictionary<int, float> _scrollPosition = new Dictionary<int, float>();
        /// <summary>
        /// Maps a scroll-manager object index (the object count before each add) to the
        /// RewardObject placed there, so a finished sprite load can find which cells to refresh.
        /// </summary>
        private Dictionary<int, RewardObject> _objectIndex = new Dictionary<int, RewardObject>();

        public void Initialize(ItemListView parent) {
            this._parent = parent;
            this._objectSprite = Singleton<ObjectSprite>.CreateInstance(); 
            this._objectSprite.Initialize(parent);

            this._charaList.Add(3, new List<int>());
            this._charaList.Add(7, new List<int>());
            this._charaList[3].Add(-1);
            this._charaList[7].Add(-1);

            var costumes = GlobalData.Instance.CostumeList.GetCostumes();
            for(var i = 0; i < costumes.Count; i++) {
                // Contains keeps each chara only once; e.g. costumes for charas 5, 5 and 8 give
                // [-1, 5, 8] and two sprite loads.
                if (this._charaList[3].Contains(costumes[i].CharaId)) {
                    continue;
                }
                this._charaList[3].Add(costumes[i].CharaId);
                this._objectSprite.LoadAssetChara(costumes[i].CharaId, ObjectSpriteCallback, ImageSize.Format.Default);
            }
            
            var skills = GlobalData.Instance.SkillList.GetSkills();
            for(var i = 0; i < skills.Count; i++) {
                if (this._charaList[7].Contains(skills[i].MasterSkill.CharaId)) {
                    continue;
                }
                this._charaList[7].Add(skills[i].MasterSkill.CharaId);
                this._objectSprite.LoadAssetChara(skills[i].MasterSkill.CharaId, ObjectSpriteCallback, ImageSize.Format.Default);
            }
            
            // Each pooled cell forwards a click with its type and chara id to the parent, which
            // stores the filter, rebuilds its list and closes this view.
            this._scrollManager.Initialize(18, 2, (obj) => {
                var script = obj.GetComponent<ItemCharaFilterView>();
                script.Initialize((objectType, objectId) => {
                    this._parent.SetFilter(objectType, objectId);
                });
            }, null);
            this._scrollManager.SetUpdateCallback((obj, objParam) => {
                var rewardObject = (RewardObject)objParam;
                var script = obj.GetComponent<ItemCharaFilterView>();
                this.UpdateCharaFilter(rewardObject.objectType, rewardObject.objectId , script);
            });

            this._scrollManager.StartScroll();

            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// With loadStart true, this starts an async load that reports through ObjectSpriteCallback
        /// and shows whatever LoadAsset returns right away; with false, it only asks GetSprite.
        /// Views without an icon image get only the name and colour set by SetChara.
        /// </summary>
        public void UpdateCharaFilter(int objectType, int charaId, ItemCharaFilterView view, bool loadStart = false) {
            view.SetChara(objectType, charaId);
            if (charaId == -1) {
                view.UpdateImage(this._allSprite);
            }
            else if (view.IsIconImage) {
                if (loadStart) {
                    view.UpdateImage(this._objectSprite.LoadAsset(2, charaId, ObjectSpriteCallback, ImageSize.Format.Default));
                }
                else {
                    view.UpdateImage(this._objectSprite.GetSprite(2, charaId, ImageSize.Format.Default));
                }
            }
        }
        
        public void Open(int type) {
            Singleton<AudioManager>.Instance.PlaySE((int)kSE.DECIDE);
            this._objectIndex.Clear();
            this._scrollManager.ClearObject();

            // Saves the current rate under the type being left (under -1 on the first open) before
            // switching.
            this._scrollPosition[this._type] = this._scrollManager.GetScrollRate();
            if (this._scrollPosition.ContainsKey(type)) {
                this._scrollManager.SetScrollPos(this._scrollPosition[type]);
            }
            else {
                this._scrollManager.SetScrollPos(0f);
            }

            this._type = type;

            // type must be 3 or 7; any other key makes the dictionary indexer throw
            // KeyNotFoundException. ItemListView.OnClickCharaFilter only calls with those two.
            var num = this._charaList[_type].Count;
            for (var i = 0; i < num; i++) {
                var charaId = this._charaList[_type][i];
                RewardObject rewardObject = new RewardObject(type, charaId, 0);
                // ObjectNum is read before AddObject, so the key is the object count before this
                // add, matching how ItemListView keys its own index.
                this._objectIndex[this._scrollManager.ObjectNum] = rewardObject;
                this._scrollManager.AddObject(rewardObject);
            }
            
            this._scrollManager.CallUpdateCallbackAllReverse();
            this.gameObject.SetActive(true);
        }
        
        public void Close() {
            this.gameObject.SetActive(false);
        }

        public void OnClickButtonClose() {
            Singleton<AudioManager>.Instance.PlaySE((int)kSE.CANCEL);
            this.Close();
        }
        
        /// <summary>
        /// Ignores loads of any type other than OBJECT_TYPE_CHARA. For a chara load it refreshes
        /// every listed cell with that chara id, skipping any for which the scroll manager returns
        /// no view.
        /// </summary>
        private void ObjectSpriteCallback(int objectType, int objectId, ImageSize.Format format) {
            foreach (var key in this._objectIndex.Keys) {
                if (objectType == RewardObjectResponse.OBJECT_TYPE_CHARA && this._objectIndex[key].objectId == objectId) {
                    var obj = this._scrollManager.GetObjectFromObjectIndex<ItemCharaFilterView>(key);
                    if (obj != null) {
                        obj.UpdateImage(this._objectSprite.GetSprite(objectType, objectId, format));
                    }
                }
            }
        }
    }
}
