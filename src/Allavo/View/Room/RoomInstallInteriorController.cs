/*
 * Drives the interior panel for choosing floor, wall and window items. Each OnSelect method sets
 * the list title, category and slot, highlights the matching interior image, and opens the item
 * list on that slot's current item. Picking an item goes through SetTexture, which records the id
 * and loads the sprite into the interior controller. Setup must run before any OnSelect or Open
 * call, because Open reads the id manager that Setup creates. Confirm, cancel and base updates are
 * passed to both the id manager and the item list, so the chosen ids and the have-counts stay in
 * step.
 */
namespace Allavo.View.Room
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    using Data.Define;
    using Data.Master;
    using Domain.Core;
    using Domain.Room;
    using Domain.Gadget;
    using View.Room.Object;

    using Define = Data.Define.Define;

    public class RoomInstallInteriorController : MonoBehaviour
    {
        [SerializeField]
        private RoomInteriorItemListView _itemListView = null;
        [SerializeField]
        private RoomInteriorController _interiorController = null;

        [SerializeField]
        private Text _listTitleText = null;

        /// <summary>
        /// Starts as Floor, value 0. Its int value is also the SelectIdManager key, so Floor, Wall
        /// and Window map to 0, 1 and 2.
        /// </summary>
        private PlaceType _selectPlaceType = 0;

        private SelectIdManager _selectIdManager = null;
        /// <summary>
        /// Stays -1 until SetCategory runs. It then holds an OBJECT_TYPE value that picks which
        /// item list and which highlight are used.
        /// </summary>
        private int   _selectCategory = -1;

        private Color _selectInteriorColor = new Color(1f, 1f, 1f, 1f);
        private Color _defaultInteriorColor = new Color(1f, 1f, 1f, 1f);

        /// <summary>
        /// Sets the category and highlights by the current slot, which is Floor on first use. It
        /// then fills the item list and tells the interior controller which slot is active. It does
        /// not open the panel and does not need Setup.
        /// </summary>
        public void Initialize(int category, RoomLoadItemDataList itemDataList)
        {
            SetCategory(category);
            SetSelecCategoryColor();

            _itemListView.Initialize(this, itemDataList);
            switch (_selectPlaceType)
            {
            case PlaceType.Floor:
                _interiorController.OnSelectFloor();
                break;
            case PlaceType.Wall:
                _interiorController.OnSelectWall();
                break;
            case PlaceType.Window:
                _interiorController.OnSelectWindow();
                break;
            }
        }

        /// <summary>
        /// Uses the room's saved floor, wall and window item ids as the current, backup and base
        /// values alike. Must run before Open.
        /// </summary>
        public void Setup(RoomLoadData roomLoadData)
        {
            _selectIdManager = new SelectIdManager(
                roomLoadData.FloorRoomItemId,
                roomLoadData.WallRoomItemId,
                roomLoadData.WindowRoomItemId);
        }

        public void OnSelectFloor()
        {
            _listTitleText.text = MasterRoomItem.INSTALL_TYPE.FLOOR.DisplayName();
            SetCategory((int)Define.OBJECT_TYPE.ROOM_FLOOR);
            _selectPlaceType = PlaceType.Floor;
            SetSelecCategoryColor();
            Open();
            _interiorController.OnSelectFloor();
        }

        public void OnSelectWall()
        {
            _listTitleText.text = MasterRoomItem.INSTALL_TYPE.WALL.DisplayName();
            SetCategory((int)Define.OBJECT_TYPE.ROOM_WALL);
            _selectPlaceType = PlaceType.Wall;
            SetSelecCategoryColor();
            Open();
            _interiorController.OnSelectWall();
        }

        public void OnSelectWindow()
        {
            // Window reuses the wall title and the ROOM_WALL category, so it shows the same list
            // as walls. Only _selectPlaceType tells the two apart.
            _listTitleText.text = MasterRoomItem.INSTALL_TYPE.WALL.DisplayName();
            SetCategory((int)Define.OBJECT_TYPE.ROOM_WALL);
            _selectPlaceType = PlaceType.Window;
            SetSelecCategoryColor();
            Open();
            _interiorController.OnSelectWindow();
        }

        /// <summary>
        /// Categories other than floor and wall change no colours. Within the wall category, the
        /// slot decides whether the wall or the window image is highlighted.
        /// </summary>
        public void SetSelecCategoryColor()
        {
            switch (_selectCategory)
            {
            case (int)Define.OBJECT_TYPE.ROOM_FLOOR:
                SetSelectFloorColor();
                break;
            case (int)Define.OBJECT_TYPE.ROOM_WALL:
                if (_selectPlaceType == PlaceType.Wall)
                {
                    SetSelectWallColor();
                }
                else if (_selectPlaceType == PlaceType.Window)
                {
                    SetSelecWindowColor();
                }
                break;
            }
        }

        public void SetSelectFloorColor()
        {
            _interiorController.SetFloorImageColor(_selectInteriorColor);
            _interiorController.SetWallImageColor(_defaultInteriorColor);
            _interiorController.SetWindowImageColor(_defaultInteriorColor);
        }

        public void SetSelectWallColor()
        {
            _interiorController.SetFloorImageColor(_defaultInteriorColor);
            _interiorController.SetWallImageColor(_selectInteriorColor);
            _interiorController.SetWindowImageColor(_defaultInteriorColor);
        }

        public void SetSelecWindowColor()
        {
            _interiorController.SetFloorImageColor(_defaultInteriorColor);
            _interiorController.SetWallImageColor(_defaultInteriorColor);
            _interiorController.SetWindowImageColor(_selectInteriorColor);
        }

        #region
        public void SetCategory(int category)
        {
            _selectCategory = category;
        }

        /// <summary>
        /// Looks up the item already chosen for the current slot so the list can draw it as
        /// selected. Throws if Setup has not created the id manager.
        /// </summary>
        public void Open()
        {
            gameObject.SetActive(true);

            int itemId = _selectIdManager.GetSelectId((int)_selectPlaceType);
            _itemListView.Open(_selectCategory, itemId);
        }

        public void Close()
        {
            _itemListView.Close();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Snapshots the chosen ids and every item's have-count, so a later cancel returns here.
        /// Then closes the list with the confirm sound.
        /// </summary>
        public void CloseDecision()
        {
            _selectIdManager.Buckup();
            _itemListView.BackupAll();
            _itemListView.OnClickButtonConfirm();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Restores ids and have-counts to the last confirmed snapshot. If the backup has been
        /// cleared, it restores the base values instead.
        /// </summary>
        public void CloseCancel()
        {
            _selectIdManager.Revert();
            _itemListView.RevertAll();
            _itemListView.OnClickButtonClose();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Clearing the backup first makes both Revert calls fall back to the base values, which
        /// drops any confirmed choices not yet made base.
        /// </summary>
        public void ClearBackupRevert()
        {
            _selectIdManager.ClearBackup();
            _selectIdManager.Revert();
            _itemListView.ClearBackupAll();
            _itemListView.RevertAll();
        }

        /// <summary>
        /// Promotes the last confirmed snapshot to the base, so a later ClearBackupRevert returns
        /// to it rather than to the values loaded at Setup.
        /// </summary>
        public void UpdateBase()
        {
            _selectIdManager.UpdateBase();
            _itemListView.UpdateBaseAll();
        }

        /// <summary>
        /// The id is stored for the current slot before the load starts, so Open shows it as
        /// selected even while the sprite is still loading. Object types other than floor and wall
        /// store the id but load nothing.
        /// </summary>
        public void SetTexture(int objectType, int objectId)
        {
            _selectIdManager.SetSelectId((int)_selectPlaceType, objectId);
            switch (objectType)
            {
            case (int)Define.OBJECT_TYPE.ROOM_FLOOR:
                StartCoroutine(LoadTexture(objectId, _interiorController.SetFloorImage));
                break;
            case (int)Define.OBJECT_TYPE.ROOM_WALL:
                if (_selectPlaceType == PlaceType.Wall)
                {
                    StartCoroutine(LoadTexture(objectId, _interiorController.SetWallImage));
                }
                else if (_selectPlaceType == PlaceType.Window)
                {
                    StartCoroutine(LoadTexture(objectId, _interiorController.SetWindowImage));
                }
                break;
            }
        }

        /// <summary>
        /// Waits on the asset manager's load, then passes the sprite back together with objectId so
        /// the receiver knows which item it belongs to.
        /// </summary>
        public IEnumerator LoadTexture(int objectId, System.Action<int, Sprite> callback)
        {
            yield return Core.RoomAssetManager.Instance.LoadAsset<Sprite>(objectId, (sprite) =>
            {
                callback(objectId, sprite);
            });
        }

        private enum PlaceType
        {
            Floor,
            Wall,
            Window
        }

        /// <summary>
        /// Keeps three slot-to-id maps, keyed 0 floor, 1 wall, 2 window: current, confirmed backup
        /// and base. Example: built with floor 10, SetSelectId(0, 11) then Buckup makes the backup
        /// 11. SetSelectId(0, 12) then Revert gives 11. After ClearBackup, Revert gives 10, unless
        /// UpdateBase has first copied 11 into the base.
        /// </summary>
        private class SelectIdManager
        {
            private Dictionary<int, int> _selectItemId = new Dictionary<int, int>();
            private Dictionary<int, int> _selectItemIdBase = new Dictionary<int, int>();
            private Dictionary<int, int> _selectItemIdBackup = new Dictionary<int, int>();

            /// <summary>
            /// Set by Buckup and cleared by ClearBackup. Decides whether Revert reads the backup
            /// map or the base map.
            /// </summary>
            private bool isBackup = false;

            public SelectIdManager(int floorRoomItemId, int wallRoomItemId, int windowRoomItemId)
            {
                _selectItemId[0] = floorRoomItemId;
                _selectItemId[1] = wallRoomItemId;
                _selectItemId[2] = windowRoomItemId;

                _selectItemIdBackup[0] = floorRoomItemId;
                _selectItemIdBackup[1] = wallRoomItemId;
                _selectItemIdBackup[2] = windowRoomItemId;

                _selectItemIdBase[0] = floorRoomItemId;
                _selectItemIdBase[1] = wallRoomItemId;
                _selectItemIdBase[2] = windowRoomItemId;
            }

            /// <summary>
            /// Only keys 0 to 2 are stored, so any other type makes the dictionary indexer throw.
            /// </summary>
            public int GetSelectId(int type)
            {
                return _selectItemId[type];
            }

            public void SetSelectId(int type, int id)
            {
                _selectItemId[type] = id;
            }

            public void Buckup()
            {
                isBackup = true;

                _selectItemIdBackup[0] = _selectItemId[0];
                _selectItemIdBackup[1] = _selectItemId[1];
                _selectItemIdBackup[2] = _selectItemId[2];
            }

            public void ClearBackup()
            {
                isBackup = false;
            }

            public void Revert()
            {
                if (isBackup)
                {
                    _selectItemId[0] = _selectItemIdBackup[0];
                    _selectItemId[1] = _selectItemIdBackup[1];
                    _selectItemId[2] = _selectItemIdBackup[2];
                }
                else {
                    _selectItemId[0] = _selectItemIdBase[0];
                    _selectItemId[1] = _selectItemIdBase[1];
                    _selectItemId[2] = _selectItemIdBase[2];
                }
            }

            /// <summary>
            /// Copies from the backup map, not the current one. Right after construction the backup
            /// equals the loaded ids, so calling this before any Buckup leaves the base unchanged.
            /// </summary>
            public void UpdateBase()
            {
                _selectItemIdBase[0] = _selectItemIdBackup[0];
                _selectItemIdBase[1] = _selectItemIdBackup[1];
                _selectItemIdBase[2] = _selectItemIdBackup[2];
            }
        }
        #endregion
    }
}
