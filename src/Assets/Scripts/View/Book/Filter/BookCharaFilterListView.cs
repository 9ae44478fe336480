/*
 * Lists the character filter choices for three book categories (types 3, 7 and 8) and forwards the
 * chosen one to the parent BookListView through SetFilter. Initialize collects, per type, the
 * distinct character ids from the master records of that category's items, and requests each
 * character icon as it goes. Open fills the scroll list for one type and restores that type's last
 * scroll position. _objectIndex maps row indices to their RewardObject, so ObjectSpriteCallback
 * can refresh the rows whose icons have finished loading.
 */
using System.Collections.Generic;
using System.Linq;
using Amazing;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Book
{
    public class BookCharaFilterListView : ViewMonoBehaviour
    {
        [SerializeField]
        private Domain.Gadget.ScrollManager _scrollManager;
        [SerializeField]
        private Sprite _allSprite;

        private BookListView _parent;
        private ObjectSprite _objectSprite;
        private int _type = -1;

        /// <summary>
        /// Per category type, the character ids in display order, with -1 first for the "all"
        /// entry.
        /// </summary>
        private Dictionary<int, List<int>> _charaList = new Dictionary<int, List<int>>();
        /// <summary>
        /// Last scroll rate per type, saved in Open when switching types.
        /// </summary>
        private Dictionary<int, float> _scrollPosition = new Dictionary<int, float>();
        private Dictionary<int, RewardObject> _objectIndex = new Dictionary<int, RewardObject>();

        public void Initialize(BookListView parent)
        {
            _parent = parent;
            _objectSprite = Singleton<ObjectSprite>.CreateInstance();
            _objectSprite.Initialize(parent);

            // Only these three type keys exist, and Open and AddCharaId need one of them.
            _charaList.Add(3, new List<int>());
            _charaList.Add(7, new List<int>());
            _charaList.Add(8, new List<int>());

            _charaList[3].Add(-1);
            _charaList[7].Add(-1);
            _charaList[8].Add(-1);

            // Only type 8 has a 0 entry, which the row view labels as a generic entry. Room items
            // with CharaId 0 are skipped below because that entry already exists.
            _charaList[8].Add(0);

            //衣装
            List<int> costumeIdList = _parent.GetCategoryList(3);
            foreach (int costumeId in costumeIdList)
            {
                MasterCostumeRecord master = Singleton<MasterDataManager>.Instance.MasterCostume.Find(costumeId);
                AddCharaId(3, master.charaId);
            }

            //アビリティ
            List<int> skillIdList = _parent.GetCategoryList(7);
            foreach (int skillId in skillIdList)
            {
                MasterSkillRecord master = Singleton<MasterDataManager>.Instance.MasterSkill.Find(skillId);
                AddCharaId(7, master.CharaId);
            }

            //インテリア
            List<int> roomItemIdList = _parent.GetCategoryList(8);
            foreach (int roomItemId in roomItemIdList)
            {
                MasterRoomItemRecord master = Singleton<MasterDataManager>.Instance.MasterRoomItem.Find(roomItemId);
                if (master.CharaId != 0)
                {
                    AddCharaId(8, master.CharaId);
                }
            }

            // Each row's tap calls the parent's SetFilter with the row's type and character id,
            // and rows are rebound through UpdateCharaFilter. The panel starts hidden until Open.
            _scrollManager.Initialize(18, 2,
                (GameObject obj) =>
                {
                    BookCharaFilterView script = obj.GetComponent<BookCharaFilterView>();
                    script.Initialize((int objectType, int objectId) =>
                        {
                            _parent.SetFilter(objectType, objectId);
                        });
                });
            _scrollManager.SetUpdateCallback(
                (GameObject obj, object objParam) =>
                {
                    RewardObject reward = (RewardObject)objParam;
                    BookCharaFilterView script = obj.GetComponent<BookCharaFilterView>();
                    UpdateCharaFilter(reward.objectType, reward.objectId, script);
                });
            _scrollManager.StartScroll();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// A -1 row shows _allSprite. Other ids fill the icon only if the view has an icon image.
        /// With loadStart the load is requested with ObjectSpriteCallback; otherwise the cached
        /// sprite is read, and UpdateImage clears the icon when that sprite is still null.
        /// </summary>
        public void UpdateCharaFilter(int objectType, int charaId, BookCharaFilterView view, bool loadStart = false)
        {
            view.SetChara(objectType, charaId);
            if (charaId == -1)
            {
                view.UpdateImage(_allSprite);
            }
            else if (view.IsIconImage)
            {
                if (loadStart)
                {
                    view.UpdateImage(_objectSprite.LoadAsset(2, charaId, ObjectSpriteCallback, ImageSize.Format.Default));   
                }
                else
                {
                    view.UpdateImage(_objectSprite.GetSprite(2, charaId, ImageSize.Format.Default));
                }
            }
        }

        public void Open(int type)
        {
            Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE((int)SEType.TapOpen);

            _objectIndex.Clear();
            _scrollManager.ClearObject ();
            // The outgoing type's scroll rate is saved under _type before _type changes; on the
            // first call that key is -1. The incoming type's saved rate is restored, or 0 if it
            // was never shown.
            _scrollPosition[_type] = _scrollManager.GetScrollRate();
            if (_scrollPosition.ContainsKey(type))
            {
                _scrollManager.SetScrollPos(_scrollPosition[type]);
            }
            else
            {
                _scrollManager.SetScrollPos(0.0f);
            }


            _type = type;
            // type must be one of the keys set in Initialize, or the dictionary lookup throws.
            int charaNum = _charaList[_type].Count;
            for (int i = 0; i < charaNum; i++)
            {
                RewardObject reward = new RewardObject(type, _charaList[_type][i], 0);
                // ObjectNum is read before AddObject, so the key is the index the new row gets: 0,
                // 1, 2 and so on.
                _objectIndex[_scrollManager.ObjectNum] = reward;
                _scrollManager.AddObject(reward, false);
            }
            _scrollManager.CallUpdateCallbackAllReverse();
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        public void OnClickButtonClose()
        {
            Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE((int)SEType.TapCancel);
            Close();
        }

        /// <summary>
        /// The count includes the "all" entry, and for type 8 also the 0 entry. An unknown type
        /// gives 0.
        /// </summary>
        public int GetFilterNum(int objectType)
        {
            int num = 0;
            if(_charaList.ContainsKey(objectType))
            {
                num = _charaList[objectType].Count;
            }
            return num;
        }

        /// <summary>
        /// Runs when a sprite finishes loading. For character sprites, every listed row with that
        /// id whose view exists gets the new sprite.
        /// </summary>
        private void ObjectSpriteCallback(int objectType, int objectId, ImageSize.Format format)
        {
            foreach (int index in _objectIndex.Keys)
            {
                RewardObject reward = _objectIndex[index];
                if(objectType == RewardObjectResponse.OBJECT_TYPE_CHARA && reward.objectId == objectId)
                {
                    BookCharaFilterView script = _scrollManager.GetObjectFromObjectIndex<BookCharaFilterView>(index, null);
                    if(script != null)
                    {
                        script.UpdateImage(_objectSprite.GetSprite(objectType, objectId, format));
                    }
                }
            }
        }

        /// <summary>
        /// Duplicate ids are ignored, so each character is listed and its icon load requested once
        /// per type.
        /// </summary>
        private void AddCharaId(int objectType, int charaId)
        {
            if (!_charaList[objectType].Contains(charaId))
            {
                _charaList[objectType].Add(charaId);
                _objectSprite.LoadAssetChara(charaId, ObjectSpriteCallback, ImageSize.Format.Default);
            }
        }
    }
}
