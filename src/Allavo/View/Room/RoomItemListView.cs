/*
 * Fills and filters the room item list. SetItemList binds each floor or wall object in the room's
 * item data to a layout slot, cloning slots as needed, and loads the images one by one.
 * UpdateDisplay then shows only the slots of one install type. UpdateItemList and _activeViewNum
 * track how many slots still hold stock, which drives IsCanShowItemList.
 */
namespace Allavo.View.Room
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    using Data.Master;
    using Domain.Core;
    using Domain.Room;

    public class RoomItemListView : MonoBehaviour
    {
        #region for inspector
        [SerializeField]
        private List<RoomItemListLayoutView> _layoutViewList = null;
        #endregion for inspector

        /// <summary>
        /// SetItemList sets this to the number of filled slots. UpdateItemList then moves it up or
        /// down as slots run out of stock or regain it.
        /// </summary>
        private int _activeViewNum = 0;

        private bool isCanShowItemList = false;
        public bool IsCanShowItemList
        {
            get { return isCanShowItemList; }
        }

        /// <summary>
        /// Skips items whose master install type is neither floor object nor wall object. The
        /// inspector list must hold at least one slot, because when slots run out the previous slot
        /// is cloned under the same parent. With 3 slots, the fourth shown item clones slot index
        /// 2.
        /// </summary>
        public IEnumerator SetItemList(RoomLoad roomLoad)
        {
            RoomLoadItemDataList roomItemDataList = roomLoad.RoomLoadItemDataList;
            MasterRoomItem masterCollectionItem = MasterDataManager.Instance.MasterRoomItem;
            Dictionary<string, MasterRoomItemRecord> records = masterCollectionItem.GetRecords();

            int itemNum = roomItemDataList.DataArray.Length;
            int layoutViewNum = _layoutViewList.Count;

            int index = 0;

            int listNum = records.Count;

            for (int i = 0; i < itemNum; ++i)
            {
                RoomLoadItemData roomItemData = roomItemDataList.DataArray[i];

                // 表示しない
                int haveNum = roomItemData.RoomItemHaveNum;
                MasterRoomItemRecord masterRoomItem = masterCollectionItem.Find(roomItemData.RoomItemId);
                if (masterRoomItem.InstallType != (int)MasterRoomItem.INSTALL_TYPE.FLOOR_OBJECT && masterRoomItem.InstallType != (int)MasterRoomItem.INSTALL_TYPE.WALL_OBJECT)
                {
                    continue;
                }

                RoomItemListLayoutView layoutView = null;

                if (index >= layoutViewNum)
                {
                    GameObject obj = Instantiate(_layoutViewList[index - 1].gameObject,
                        _layoutViewList[index - 1].transform.parent);
                    layoutView = obj.GetComponent<RoomItemListLayoutView>();
                    layoutView.SetItemData(roomItemData);

                    _layoutViewList.Add(layoutView);
                }
                else
                {
                    layoutView = _layoutViewList[index];
                    layoutView.SetItemData(roomItemData);
                }

                ++index;

                // Becomes true as soon as one item is bound, before its image has loaded.
                if (!isCanShowItemList)
                {
                    isCanShowItemList = true;
                }

                // Images load one after another: the next item is not bound until this slot's
                // sprites are in.
                yield return layoutView.LoadItemImage();
            }

            _activeViewNum = index;
        }

        private int _displayInstallType = -1;

        /// <summary>
        /// INSTALL_NONE is ignored, and repeating the type already shown does nothing. Slots toggle
        /// only when the type actually changes.
        /// </summary>
        public void UpdateDisplay(MasterRoomItem.INSTALL_TYPE installType)
        {
            // 対象からはずれる
            if (installType == MasterRoomItem.INSTALL_TYPE.INSTALL_NONE)
            {
                return;
            }

            // 既に表示しているので処理を飛ばす
            if (_displayInstallType == (int)installType)
            {
                return;
            }

            int num = _layoutViewList.Count;
            for (int i = 0; i < num; ++i)
            {
                if (_layoutViewList[i].InstallType == (int)installType)
                {
                    _layoutViewList[i].gameObject.SetActive(true);
                }
                else
                {
                    _layoutViewList[i].gameObject.SetActive(false);
                }
            }

            _displayInstallType = (int)installType;
        }

        /// <summary>
        /// Only the first slot with this id is updated. The active count drops when a removal
        /// brings stock to 0, and rises when an addition lifts it from 0. Have 0 with +1 gives 1,
        /// which equals addItemNum, so the count grows; have 1 with -1 gives 0, so it shrinks.
        /// </summary>
        public void UpdateItemList(int itemId, int addItemNum)
        {
            int num = _layoutViewList.Count;
            for (int i = 0; i < num; ++i)
            {
                if (_layoutViewList[i].IsContainsData(itemId))
                {
                    int haveNum = _layoutViewList[i].UpdateItemData(addItemNum);

                    if (haveNum == 0 && addItemNum < 0)
                    {
                        --_activeViewNum;
                    }
                    else if (haveNum > 0 && haveNum == addItemNum)
                    {
                        ++_activeViewNum;
                    }
                    break;
                }
            }

            isCanShowItemList = _activeViewNum > 0;
        }

        /// <summary>
        /// Returns the first matching slot's record, or null when no slot holds this id.
        /// </summary>
        public RoomItemListLayoutView.ItemData GetItemData(int itemId)
        {
            int num = _layoutViewList.Count;
            for (int i = 0; i < num; ++i)
            {
                if (_layoutViewList[i].IsContainsData(itemId))
                {
                    RoomItemListLayoutView.ItemData value = _layoutViewList[i].GetItemData();

                    return value;
                }
            }

            return null;
        }
    }
}
