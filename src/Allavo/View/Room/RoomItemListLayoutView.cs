/*
 * Each instance is one reusable slot in the room item list. SetItemData fills an ItemData record
 * from the room counts and the room item master and shows the name and have-count. LoadItemImage
 * then fetches the sprites and reveals the image, and OnSelectItem hands the textures and the
 * record to the shared select view. The have-count drives an overlay and the collider, and
 * UpdateItemData moves counts between have and use as items are placed or returned. Init resets a
 * slot to hidden so it can be filled again.
 */
namespace Allavo.View.Room
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    using Core;
    using Data.Master;
    using Domain.Core;
    using Domain.Room;

    public class RoomItemListLayoutView : MonoBehaviour
    {
        /// <summary>
        /// A per-slot copy of room counts and master fields. GetItemData returns this same
        /// instance, so callers also see later count changes.
        /// </summary>
        public class ItemData
        {
            /// <summary>
            /// アイテムのマスタ用ID、又はオブジェクトの何やかんやに使用するためのID
            /// </summary>
            public int itemId = 0;
            /// <summary>
            /// マスターのアイテム所持数 (所持数ではない)
            /// </summary>
            public int itemNum = 0;
            /// <summary>
            /// 所持数
            /// </summary>
            public int itemHaveNum = 0;
            /// <summary>
            /// 使用数
            /// </summary>
            public int itemUseNum = 0;
            /// <summary>
            /// 稀少性
            /// </summary>
            public int rarity = 0;
            /// <summary>
            /// アイテムの名前
            /// </summary>
            public string itemName = null;
            /// <summary>
            /// アイテムの説明
            /// </summary>
            public string description = null;
            /// <summary>
            /// アイテムのコレクションタイプ
            /// </summary>
            public int collectionItemTypeId = 0;
            /// <summary>
            /// アニメーションの番号
            /// </summary>
            public int itemAnimationNo = 0;
            public int sdAnimationNo = 0;
            /// <summary>
            /// アイテムアニメーションの回転の仕方の種類
            /// </summary>
            public int reverseType = 0;
            /// <summary>
            /// (未使用)
            /// </summary>
            public int surfaceType = 0;
            /// <summary>
            /// オブジェクトを設置する要素
            /// </summary>
            public int installBaseType = 0;
            /// <summary>
            /// オブジェクトの設置場所
            /// </summary>
            public int installType = 0;
            /// <summary>
            /// オブジェクトの色の種類
            /// </summary>
            public int colorType = 0;
        }
        // ==============================
        // Inspector
        // ==============================
        [SerializeField]
        private Image _itemImage = null;
        [SerializeField]
        private Text _nameText = null;
        [SerializeField]
        private Text _valueText = null;
        [SerializeField]
        private RoomSelectItemView _selectItemView = null;
        [SerializeField]
        private BoxCollider2D _collider = null;

        [SerializeField]
        private GameObject _overlay = null;

        /// <summary>
        /// アイテム系のデータ
        /// </summary>
        private ItemData _itemData = new ItemData();
        /// <summary>
        /// 配置箇所の指定
        /// </summary>
        public int InstallType
        {
            get { return _itemData.installType; }
        }

        private Sprite _itemSprite = null;
        private Sprite _itemSpriteReverse = null;

        /// <summary>
        /// Drops the sprite and data references on destroy. _itemData becomes null, so no other
        /// member may be called after this.
        /// </summary>
        void OnDestroy()
        {
            _itemImage.sprite = null;
            _itemData = null;
            _itemSprite = null;
            _itemSpriteReverse = null;
        }

        /// <summary>
        /// Clears sprites and texts and hides the slot. SetItemData makes it visible again.
        /// </summary>
        public void Init()
        {
            _itemSprite = null;
            _itemSpriteReverse = null;

            _nameText.color = Color.white;
            _nameText.text = string.Empty;
            _valueText.color = Color.white;
            _valueText.text = string.Empty;

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Reads counts from the room load data and the descriptive fields from the master record
        /// for RoomItemId. The image stays transparent until LoadItemImage finishes, so the
        /// previous sprite is not seen.
        /// </summary>
        public void SetItemData(RoomLoadItemData itemData)
        {
            int itemId = itemData.RoomItemId;
            MasterRoomItemRecord masterRoomItem = MasterDataManager.Instance.MasterRoomItem.Find(itemId);

            /// アイテム系データ
            {
                _itemData.itemId = itemId;
                _itemData.itemNum = itemData.RoomItemNum;
                _itemData.itemHaveNum = itemData.RoomItemHaveNum;
                _itemData.itemUseNum = itemData.RoomItemUseNum;

                _itemData.rarity = masterRoomItem.Rarity;
                _itemData.itemName = masterRoomItem.Name;
                _itemData.description = masterRoomItem.Description;
                _itemData.collectionItemTypeId = masterRoomItem.RoomItemTypeId;
                _itemData.itemAnimationNo = masterRoomItem.ItemAnimationNo;
                _itemData.sdAnimationNo = masterRoomItem.SdAnimationNo;
                _itemData.reverseType = masterRoomItem.ReverseType;
                _itemData.surfaceType = masterRoomItem.SurfaceType;
                
                // colorType comes from the id written as nine zero-padded digits, taking the two
                // digits at index 5 and 6. Id 4203 gives "000004203" and colorType 42; id
                // 123456789 gives 67.
                string objectId = string.Format("{0:D9}", _itemData.itemId);
                _itemData.installBaseType = masterRoomItem.InstallBaseType;
                _itemData.installType = masterRoomItem.InstallType;
                _itemData.colorType = int.Parse(objectId.Substring(5, 2));
            }

            _nameText.text = _itemData.itemName;
            _valueText.text = _itemData.itemHaveNum + "個";

            _itemImage.color = Color.clear;
            gameObject.SetActive(true);

            SetOverlay();
        }

        /// <summary>
        /// Ids of zero or below load nothing and leave the image transparent. When reverseType is
        /// non-zero, the reverse sprite loads first and then the normal one. SetItemImage shows the
        /// result only after both have loaded.
        /// </summary>
        public IEnumerator LoadItemImage()
        {
            if (_itemData.itemId > 0)
            {
                if (_itemData.reverseType != 0)
                {
                    yield return RoomAssetManager.Instance.LoadAsset<Sprite>(_itemData.itemId, SetSpriteReverse, true);
                }

                yield return RoomAssetManager.Instance.LoadAsset<Sprite>(_itemData.itemId, SetSprite);

                SetItemImage();
            }
        }

        private void SetSprite(Sprite sprite)
        {
            _itemSprite = sprite;
        }

        private void SetSpriteReverse(Sprite sprite)
        {
            _itemSpriteReverse = sprite;
        }

        public void SetItemImage()
        {
            _itemImage.color = Color.white;
            _itemImage.sprite = _itemSprite;

            // Sprites wider or taller than 124 pixels are fitted into a 124 by 124 box, so 200 by
            // 80 becomes 124 by 124. Smaller sprites keep their native size.
            if (_itemSprite.texture.width > 124 || _itemSprite.texture.height > 124)
            {
                _itemImage.rectTransform.sizeDelta = new Vector2(124, 124);
            }
            else
            {
                _itemImage.SetNativeSize();
            }

            _collider.enabled = true;
        }

        public bool IsContainsData(int itemId)
        {
            return itemId == _itemData.itemId;
        }

        /// <summary>
        /// A positive addItemNum returns items to stock and a negative one takes them out, moving
        /// have and use in opposite directions. Example: have 2 and use 1 with -1 give have 1 and
        /// use 2. Returns the new have-count, which the list uses for its active count.
        /// </summary>
        public int UpdateItemData(int addItemNum)
        {
            _itemData.itemHaveNum += addItemNum;
            _itemData.itemUseNum -= addItemNum;

            _valueText.text = _itemData.itemHaveNum + "個";

            SetOverlay();

            return _itemData.itemHaveNum;
        }

        public ItemData GetItemData()
        {
            return _itemData;
        }

        /// <summary>
        /// At zero or less in stock the slot is covered and its collider is off, so it can no
        /// longer be picked.
        /// </summary>
        private void SetOverlay()
        {
            bool isOverlay = _itemData.itemHaveNum <= 0;
            _overlay.SetActive(isOverlay);
            _collider.enabled = !isOverlay;
        }

        /// <summary>
        /// _itemSprite must already be loaded, since its texture is read here. The reverse texture
        /// is passed as null when no reverse sprite was loaded.
        /// </summary>
        public void OnSelectItem()
        {
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE(61);

            Vector3 itemPos = _itemImage.transform.position;
            Texture2D spriteTex = _itemSprite.texture;
            Texture2D spriteReverseTex = _itemSpriteReverse == null ? null : _itemSpriteReverse.texture;
            _selectItemView.SelectItem(itemPos, spriteTex, spriteReverseTex, _itemData);
        }

        /// <summary>
        /// Returns whatever the shared select view reports for the hand-over.
        /// </summary>
        public bool HandOverItem()
        {
            // コルーチンにしえていないのであまり大きなアイテムを作ると処理落ちするので注意すること
            bool isHandOver = _selectItemView.HandOverItem();
            return isHandOver;
        }
    }
}
