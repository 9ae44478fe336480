/*
 * Shows one interior item row: its master name, the remaining count, a check mark when selected
 * and a blocking overlay when none are left. A click reaches the callback given in Initialize only
 * when the item has stock and is not already checked. Initialize must therefore run before the
 * first click.
 */
namespace Allavo.View.Room
{
    using UnityEngine;
    using UnityEngine.UI;
    using Amazing.Audio;
    using Data.Define;
    using Data.Master;
    using Domain.Core;

    public class RoomInteriorItemView : MonoBehaviour
    {
        [SerializeField]
        private Text _nameText = null;
        [SerializeField]
        private Text _haveNumText = null;
        [SerializeField]
        private GameObject _selectCheckImageObj = null;
        [SerializeField]
        private GameObject _canNotSelectObject = null;

        private System.Action<int, int> _callback = null;

        private int _objectType = -1;
        private int _itemId = -1;
        private int _itemHaveNum = -1;

        public void Initialize(System.Action<int, int> callback)
        {
            _callback = callback;
        }

        /// <summary>
        /// A count of zero or less shows the blocking overlay. The name comes from the room item
        /// master record for the id.
        /// </summary>
        public void SetData(int objectType, int itemId, int itemHaveNum, bool isSelect)
        {
            _objectType = objectType;

            _itemId = itemId;
            _itemHaveNum = itemHaveNum;

            if (_itemHaveNum <= 0)
            {
                _canNotSelectObject.SetActive(true);
            }
            else
            {
                _canNotSelectObject.SetActive(false);
            }

            // _itemIdとMasterのIDを照らし合わせてアイテム名を決める
            MasterRoomItemRecord value = MasterDataManager.Instance.MasterRoomItem.Find(_itemId);

            string itemName = value.Name;

            _nameText.text = itemName;
            _haveNumText.text = "残り " + _itemHaveNum + " 個";

            SetSelect(isSelect);
        }
            
        public void SetSelect(bool isSelect)
        {
            // SetActive is called only when the check mark's state actually changes.
            if ((isSelect && !_selectCheckImageObj.activeSelf) || (!isSelect && _selectCheckImageObj.activeSelf))
            {
                _selectCheckImageObj.SetActive(isSelect);
            }
        }

        /// <summary>
        /// Clicks on an empty or already selected item do nothing, so picking the current item
        /// again plays no sound and fires no callback.
        /// </summary>
        public void OnClickButton()
        {
            if (_itemHaveNum <= 0)
            {
                return;
            }

            if (_selectCheckImageObj.activeSelf)
            {
                return;
            }

            AudioManager.Instance.PlaySE((int)Define.SE.COMMON_OK);

            _callback(_objectType, _itemId);
        }
    }
}
