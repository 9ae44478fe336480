/*
 * Shows an item image and a count label for a reward object. UpdateView takes the count either
 * from the caller or from the user's holdings in GlobalData, and formats it through
 * RewardObject.getObjectNum.
 */
using Amazing;
using Allavo.Domain.Core;
using Allavo.Domain.Item;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Common
{
    public class ItemDetailImage : ViewMonoBehaviour
    {
        [SerializeField]
        private Image _itemImage;

        [SerializeField]
        private GameObject _itemStateObject;

        [SerializeField]
        private Text _itemStateText;

        /// <summary>
        /// With isUserHold true, objectNum is ignored and the held amount is looked up instead; the
        /// state label is always made visible.
        /// </summary>
        public void UpdateView(int objectType, int objectId, int objectNum, bool isUserHold)
        {
            int currentHaveNum = 0;
            if (isUserHold)
            {
                currentHaveNum = this.GetUserHoldNum(objectType,objectId);
            }
            else
            {
                currentHaveNum = objectNum;
            }

            _itemStateObject.SetActive(true);
            _itemStateText.text = RewardObject.getObjectNum(objectType, objectId, currentHaveNum);
        }

        /// <summary>
        /// Only the Item, RecoveryItem and KeyItem types are looked up; any other type returns 0.
        /// </summary>
        private int GetUserHoldNum(int objectType, int objectId)
        {
            int holdNum = 0;

            ObjectType type = (ObjectType)objectType;
            switch (type)
            {
                case ObjectType.Item:
                    Domain.Item.Item item= GlobalData.Instance.ItemList.GetItem(objectId);
                    holdNum = item.ItemNum;
                    break;
                case ObjectType.RecoveryItem:
                    RecoveryItem recoveryItem = GlobalData.Instance.RecoveryItemList.GetItem(objectId);
                    holdNum = recoveryItem.ItemNum;
                    break;
                case ObjectType.KeyItem:
                    KeyItem keyItem = GlobalData.Instance.KeyItemList.GetItem(objectId);
                    holdNum = keyItem.ItemNum;
                    break;
            }

            return holdNum;
        }

        public void UpdateImage(Sprite sprite)
        {
            // A null sprite makes the Image fully transparent, so an empty Image is not drawn as a
            // plain white rectangle.
            if (sprite == null)
            {
                _itemImage.color = Color.clear;
            }
            else
            {
                _itemImage.color = Color.white;
            }
            _itemImage.sprite = sprite;
        }

        public void SetStateActive(bool active)
        {
            _itemStateObject.SetActive(active);
        }
    }
}
