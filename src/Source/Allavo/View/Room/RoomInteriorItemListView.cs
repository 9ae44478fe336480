/*
 * Keeps the interior item data for the floor, wall and wallpaper types and shows one type at a
 * time through a scroll manager. Initialize builds the per-type lists once and wires each row's
 * click. Choosing a new item returns one unit to the previous item, takes one from the new item
 * and asks the parent controller to load its texture. Open switches the type and restores that
 * type's scroll position. The parent calls the All methods on confirm and cancel, so the
 * have-counts follow the same backup, revert and base rules as the chosen ids.
 */
namespace Allavo.View.Room
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    using Amazing.Audio;
    using Data.Define;
    using Data.Master;
    using Domain.Core;
    using Domain.Room;
    using Domain.Gadget;

    public class RoomInteriorItemListView : ViewMonoBehaviour
    {
        [SerializeField]
        private ScrollManager _scrollManager = null;

        private RoomInstallInteriorController _parent = null;

        /// <summary>
        /// Type now shown. It is -1 until the first Open, which also stores a scroll position under
        /// -1.
        /// </summary>
        private int _type = -1;
        /// <summary>
        /// Item rows per OBJECT_TYPE key. Only the three keys added in Initialize exist.
        /// </summary>
        private Dictionary<int, List<InteriorItemData>> _itemDataList = new Dictionary<int, List<InteriorItemData>>();

        /// <summary>
        /// Last scroll rate per type, saved when Open switches away from that type.
        /// </summary>
        private Dictionary<int, float> _scrollPosition = new Dictionary<int, float>();

        /// <summary>
        /// Id drawn as selected for the type on screen. Set by Open and by row clicks, and compared
        /// with each row's id to place the check mark.
        /// </summary>
        private int _selectItemId = -1;

        /// <summary>
        /// Must run only once, because Dictionary.Add throws on a second call when the three keys
        /// already exist.
        /// </summary>
        public void Initialize(RoomInstallInteriorController parent, RoomLoadItemDataList itemDataList)
        {
            _parent = parent;

            // ファイルデータを持っておかないといけない
            _itemDataList.Add((int)Define.OBJECT_TYPE.ROOM_FLOOR, new List<InteriorItemData>());
            _itemDataList.Add((int)Define.OBJECT_TYPE.ROOM_WALL, new List<InteriorItemData>());
            _itemDataList.Add((int)Define.OBJECT_TYPE.ROOM_WALL_PAPAER, new List<InteriorItemData>());

            int num = itemDataList.DataArray.Length;
            for (int i = 0; i < num; ++i)
            {
                // 持っている数が0以下のアイテムは表示しない
                if (itemDataList.DataArray[i].RoomItemNum <= 0)
                {
                    continue;
                }

                // Items of any other install type are dropped. A repeated id within one type keeps
                // only its first entry and have-count.
                int itemId = itemDataList.DataArray[i].RoomItemId;
                int installType = MasterDataManager.Instance.MasterRoomItem.GetInstallType(itemId);

                if (installType == (int)Define.OBJECT_TYPE.ROOM_FLOOR || installType == (int)Define.OBJECT_TYPE.ROOM_WALL || installType == (int)Define.OBJECT_TYPE.ROOM_WALL_PAPAER)
                {
                    if (GetItemData(installType, itemId) == null)
                    {
                        int haveNum = itemDataList.DataArray[i].RoomItemHaveNum;
                        InteriorItemData data = new InteriorItemData(installType, itemId, haveNum);
                        _itemDataList[installType].Add(data);
                    }
                }
            }

            

            // The third argument receives a row object and hooks its click handler. Clicks on the
            // item already selected are ignored.
            _scrollManager.Initialize(
                14,
                2,
                (obj) =>
                {
                    RoomInteriorItemView view = obj.GetComponent<RoomInteriorItemView>();
                    view.Initialize((objectType, objectId) =>
                    {
                        if (objectId != _selectItemId)
                        {
                            // Swapping moves one unit back to the previous item and takes one from
                            // the new item: previous id 5 at 0 and new id 7 at 3 become 1 and 2.
                            // beforeData is null when nothing in this type was selected, as while
                            // _selectItemId is -1.
                            InteriorItemData beforeData = GetItemData(objectType, _selectItemId);
                            InteriorItemData afterData = GetItemData(objectType, objectId);

                            _selectItemId = objectId;
                            _parent.SetTexture(objectType, objectId);

                            if (beforeData != null)
                            {
                                beforeData.SelectCancel();
                            }
                            afterData.Select();

                            // Both rows are redrawn so their counts and check marks match the new
                            // selection.
                            if (beforeData != null)
                            {
                                _scrollManager.CallUpdateCallback(beforeData);
                            }
                            _scrollManager.CallUpdateCallback(afterData);
                        }
                    });
                },
                null);

            // Redraws a row from its data, checking it when its id equals _selectItemId.
            _scrollManager.SetUpdateCallback((obj, objParam) =>
            {
                InteriorItemData param = (InteriorItemData)objParam;

                RoomInteriorItemView view = obj.GetComponent<RoomInteriorItemView>();
                bool isSelect = _selectItemId == param.Id;

                UpdateItemData(param.Type, param.Id, param.HaveNum, view, isSelect);
            });

            _scrollManager.StartScroll();

            // The list starts hidden, and Open shows it.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Linear search within one type's list. Returns null when the id is absent, and throws
        /// when installType is not one of the three keys.
        /// </summary>
        private InteriorItemData GetItemData(int installType, int itemId)
        {
            int num = _itemDataList[installType].Count;
            for (int i = 0; i < num; ++i)
            {
                if (_itemDataList[installType][i].Id == itemId)
                {
                    return _itemDataList[installType][i];
                }
            }

            return null;
        }

        /// <summary>
        /// Per-item have-count with a base and an optional backup, where -1 marks no backup.
        /// Example: base 3; Select gives 2, Backup stores 2, Select gives 1, and Revert gives 2.
        /// After ClearBackup, Revert gives 3, unless UpdateBase ran first and made the base 2.
        /// </summary>
        private class InteriorItemData
        {
            public int Type
            {
                get;
                private set;
            }

            public int Id
            {
                get;
                private set;
            }

            public int HaveNum
            {
                get;
                private set;
            }

            public InteriorItemData(int t, int i, int hn)
            {
                Type = t;
                Id = i;
                HaveNum = hn;
                _baseHaveNum = HaveNum;
            }

            public void SelectCancel()
            {
                HaveNum++;
            }

            public void Select()
            {
                HaveNum--;
            }

            private int _baseHaveNum = 0;
            private int _backupHaveNum = -1;

            public void Backup()
            {
                _backupHaveNum = HaveNum;
            }

            public void Revert()
            {
                HaveNum = _backupHaveNum == -1 ? _baseHaveNum : _backupHaveNum;
            }

            public void ClearBackup()
            {
                _backupHaveNum = -1;
            }

            public void UpdateBase()
            {
                if (_backupHaveNum != -1)
                {
                    _baseHaveNum = _backupHaveNum;
                }
            }
        }

        public void UpdateItemData(int objectType, int itemId, int itemHaveNum, RoomInteriorItemView view, bool isSelect = false)
        {
            view.SetData(objectType, itemId, itemHaveNum, isSelect);
        }

        public void UpdateItemSelect(RoomInteriorItemView view, bool isSelect = false)
        {
            view.SetSelect(isSelect);
        }

        /// <summary>
        /// The scroll rate is saved under the old _type before _type changes. Then the new type's
        /// saved position, or the top, is restored before its rows are added again and redrawn.
        /// </summary>
        public void Open(int type, int selectItemId)
        {
            _selectItemId = selectItemId;

            AudioManager.Instance.PlaySE((int)Define.SE.COMMON_OK);

            _scrollManager.ClearObject();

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
            int num = _itemDataList[_type].Count;
            for (int i = 0; i < num; ++i)
            {
                _scrollManager.AddObject(_itemDataList[_type][i], false);
            }

            _scrollManager.CallUpdateCallbackAllReverse();

            gameObject.SetActive(true);

        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Confirm and close differ only in the sound they play.
        /// </summary>
        public void OnClickButtonConfirm()
        {
            AudioManager.Instance.PlaySE((int)Define.SE.COMMON_OK);
            Close();
        }

        public void OnClickButtonClose()
        {
            AudioManager.Instance.PlaySE((int)Define.SE.COMMON_GAMEN_MOVE_BACK);
            Close();
        }

        private void Revert(int type)
        {
            int num = _itemDataList[type].Count;
            for (int i = 0; i < num; ++i)
            {
                _itemDataList[type][i].Revert();
            }
        }

        private void Backup(int type)
        {
            int num = _itemDataList[type].Count;
            for (int i = 0; i < num; ++i)
            {
                _itemDataList[type][i].Backup();
            }
        }

        private void ClearBackup(int type)
        {
            int num = _itemDataList[type].Count;
            for (int i = 0; i < num; ++i)
            {
                _itemDataList[type][i].ClearBackup();
            }
        }

        private void UpdateBase(int type)
        {
            int num = _itemDataList[type].Count;
            for (int i = 0; i < num; ++i)
            {
                _itemDataList[type][i].UpdateBase();
            }
        }

        /// <summary>
        /// Applies Revert to every type, not just the one on screen. The All methods below do the
        /// same for their own step.
        /// </summary>
        public void RevertAll()
        {
            foreach (KeyValuePair<int, List<InteriorItemData>> pair in _itemDataList)
            {
                int type = pair.Key;

                Revert(type);
            }
        }

        public void BackupAll()
        {
            foreach (KeyValuePair<int, List<InteriorItemData>> pair in _itemDataList)
            {
                int type = pair.Key;

                Backup(type);
            }
        }

        public void ClearBackupAll()
        {
            foreach (KeyValuePair<int, List<InteriorItemData>> pair in _itemDataList)
            {
                int type = pair.Key;

                ClearBackup(type);
            }
        }

        public void UpdateBaseAll()
        {
            foreach (KeyValuePair<int, List<InteriorItemData>> pair in _itemDataList)
            {
                int type = pair.Key;

                UpdateBase(type);
            }
        }

        /// <summary>
        /// Debug helpers that return one unit to the first floor item or the second wall item and
        /// redraw it. They throw when those lists are too short.
        /// </summary>
        public void OnDebugAddFloorItem()
        {
            _itemDataList[(int)Define.OBJECT_TYPE.ROOM_FLOOR][0].SelectCancel();

            _scrollManager.CallUpdateCallback(_itemDataList[(int)Define.OBJECT_TYPE.ROOM_FLOOR][0]);
        }

        public void OnDebugAddWallItem()
        {
            _itemDataList[(int)Define.OBJECT_TYPE.ROOM_WALL][1].SelectCancel();

            _scrollManager.CallUpdateCallback(_itemDataList[(int)Define.OBJECT_TYPE.ROOM_WALL][1]);
        }
    }
}
