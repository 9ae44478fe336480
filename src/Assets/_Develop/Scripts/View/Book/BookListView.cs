/*
 * Builds a scrolling grid of collection entries, one category at a time. Initialize gathers
 * book-listed ids from master data into a list per category, sizes the grid from the view height,
 * registers a cell update callback and then selects the starting category. SetCategory rebuilds
 * the grid: it saves and restores the scroll position per category, decides whether the character
 * filter applies, turns the id list into display records, with character headings as negative ids
 * and blank padding as zero, and writes the owned and listed counts. BookView cells read those
 * record ids, and ObjectSpriteCallback pushes sprites that load late into matching cells.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Gadget;
using Allavo.Domain.Master;

namespace Allavo.View.Book
{
    public class BookListView : ViewMonoBehaviour
    {
        [SerializeField]
        private ScrollManager _scrollManager = null;

        [SerializeField]
        private GameObject _noneObject = null;
        [SerializeField]
        private Text _noneObjectText = null;

        [SerializeField]
        private Text _nowNumText = null;
        [SerializeField]
        private Text _maxNumText = null;

        [SerializeField]
        private BookCharaFilterView _itemCharaFilter = null;
        [SerializeField]
        private BookCharaFilterListView _itemCharaFilterListView = null;

        // オブジェクトマネージャー
        private ObjectSprite _objectSprite = null;

        /// <summary>
        /// Starts as OBJECT_TYPE_INVALID, so the first SetCategory stores the initial scroll rate
        /// under that key.
        /// </summary>
        private int _selectCategory = RewardObject.OBJECT_TYPE_INVALID;

        /// <summary>
        /// Each category starts at -1 and changes only through SetFilter.
        /// </summary>
        private Dictionary<int, int> _selectFilter = new Dictionary<int, int>(); // カテゴリごとにキャラクターフィルタの位置を記憶する
        private Dictionary<int, List<int>> _categoryList = new Dictionary<int, List<int>>(); // カテゴリに入っているオブジェクト

        private Dictionary<int, float> _scrollPosition = new Dictionary<int, float>(); // カテゴリごとにスクロール位置を記憶する
        /// <summary>
        /// Keys are the scroll manager's ObjectNum at the moment of insertion, so each key is the
        /// object's position in the scroll list; SetCategory clears it on every rebuild.
        /// </summary>
        private Dictionary<int, RewardObject> _objectIndex = new Dictionary<int, RewardObject>(); // スクロールに登録されているオブジェクトの情報

        // 初期化
        public void Initialize(int category)
        {
            // オブジェクト管理クラスの初期化
            _objectSprite = ObjectSprite.CreateInstance();
            _objectSprite.Initialize(this);

            // カテゴリリストの初期化
            _categoryList.Add(RewardObject.OBJECT_TYPE_ITEM, new List<int>());
            _categoryList.Add(RewardObject.OBJECT_TYPE_COSTUME, new List<int>());
            _categoryList.Add(RewardObject.OBJECT_TYPE_SKILL, new List<int>());
            _categoryList.Add(RewardObject.OBJECT_TYPE_ROOMITEM, new List<int>());
            _categoryList.Add(RewardObject.OBJECT_TYPE_RENSAI_LETTER, new List<int>());

            // カテゴリフィルタを記憶する
            _selectFilter.Add(RewardObject.OBJECT_TYPE_ITEM, -1);
            _selectFilter.Add(RewardObject.OBJECT_TYPE_COSTUME, -1);
            _selectFilter.Add(RewardObject.OBJECT_TYPE_SKILL, -1);
            _selectFilter.Add(RewardObject.OBJECT_TYPE_ROOMITEM, -1);
            _selectFilter.Add(RewardObject.OBJECT_TYPE_RENSAI_LETTER, -1);

            // アイテム
            List<MasterItemRecord> item_list = MasterDataManager.Instance.MasterItem.FindBook(true);
            // Ids are appended in the order FindBook returns them and SetCategory keeps that
            // order, so where the character headings fall depends on it.
            foreach (MasterItemRecord record in item_list)
            {
                _categoryList[RewardObject.OBJECT_TYPE_ITEM].Add(record.item_id);
            }

            // コスチューム
            List<MasterCostumeRecord> costume_list = MasterDataManager.Instance.MasterCostume.FindBook(true);
            foreach (MasterCostumeRecord record in costume_list)
            {
                _categoryList[RewardObject.OBJECT_TYPE_COSTUME].Add(record.costumeId);
            }

            // スキル
            List<MasterSkillRecord> skill_list = MasterDataManager.Instance.MasterSkill.FindBook(true);
            foreach (MasterSkillRecord record in skill_list)
            {
                _categoryList[RewardObject.OBJECT_TYPE_SKILL].Add(record.SkillId);
            }

            // ルームアイテム
            List<MasterRoomItemRecord> roomitem_list = MasterDataManager.Instance.MasterRoomItem.FindBook(true);
            foreach (MasterRoomItemRecord record in roomitem_list)
            {
                _categoryList[RewardObject.OBJECT_TYPE_ROOMITEM].Add(record.RoomItemId);
            }

            // スクロール設定
            float maskHeight = rectTransform.rect.height - (_scrollManager.SpacingLeftTop + _scrollManager.SpacingRightBottom);
            // Rows that fit: the usable height after spacing divided by one cell's height plus its
            // top and bottom margins, rounded down. For example, a height of 600 with spacings of
            // 20 and 20 leaves 560; a cell of 100 with 20 top and 20 bottom takes 140, which gives
            // 4 rows.
            int col = Mathf.FloorToInt(maskHeight / (_scrollManager.BaseSizeVector.y + _scrollManager.Top + _scrollManager.Bottom));
            _scrollManager.SetMaxRows(col);

            // The BookView of each cell created here is initialized once, which attaches its click
            // handler.
            _scrollManager.Initialize(col * 11, 2, obj =>
            {
                var iconView = obj.GetComponent<BookView>();
                iconView.Initialize();
            }, null);

            // The update callback receives a cell and its RewardObject. Ids of zero or below are
            // headings or blanks and get no sprite. Positive ids load a small sprite only when
            // isBookOn reports the entry as owned, so unowned cells get no image from here.
            _scrollManager.SetUpdateCallback((obj, objParam) =>
            {
                var itemObject = (RewardObject)objParam;
                var iconView = obj.GetComponent<BookView>();
                iconView.SetObject(itemObject.objectType, itemObject.objectId);
                if (itemObject.objectId <= 0)
                {
                    iconView.UpdateImage(null);
                }
                else
                if(RewardObject.isBookOn(itemObject.objectType, itemObject.objectId))
                {
                    // The value LoadAsset returns is applied at once; ObjectSpriteCallback applies
                    // the sprite again when it is reported loaded.
                    iconView.UpdateImage(_objectSprite.LoadAsset(itemObject.objectType, itemObject.objectId, ObjectSpriteCallback, ImageSize.Format.S));
                }
            });

            _scrollManager.StartScroll();
            
            // カテゴリ設定
            SetCategory(category);

            // アイテムフィルタリストの初期化
            _itemCharaFilterListView.Initialize(this);
        }

        /// <summary>
        /// Rebuilds the grid for a category, and the order matters. The old objects and index are
        /// cleared, the current scroll rate is saved under the category being left, and then the
        /// new category's saved rate is restored, or 0 is used on a first visit.
        /// </summary>
        public void SetCategory(int category)
        {
            bool use_filter = false;

            _scrollManager.ClearObject();
            _objectIndex.Clear();

            // On the very first call the key is OBJECT_TYPE_INVALID, so no real category's
            // position is overwritten.
            _scrollPosition[_selectCategory] = _scrollManager.GetScrollRate();
            if (_scrollPosition.ContainsKey(category))
            {
                _scrollManager.SetScrollPos(_scrollPosition[category]);
            }
            else
            {
                _scrollManager.SetScrollPos(0);
            }

            _selectCategory = category;

            // フィルターを使用するか
            if (_selectCategory == RewardObject.OBJECT_TYPE_COSTUME 
                || _selectCategory == RewardObject.OBJECT_TYPE_SKILL 
                || (_selectCategory == RewardObject.OBJECT_TYPE_ROOMITEM 
                && _itemCharaFilterListView.GetFilterNum(RewardObject.OBJECT_TYPE_ROOMITEM) > 2))
            {
                // Costumes and skills always use the character filter; room items use it only when
                // GetFilterNum reports more than 2. When the filter is used, the filter list view
                // is refreshed with this category's remembered choice before the filter control is
                // shown.
                use_filter = true;
                _itemCharaFilterListView.UpdateCharaFilter(_selectCategory, _selectFilter[_selectCategory], _itemCharaFilter, true);
            }
            // The filter control is hidden for every other category, and then use_filter stays
            // false, so the branches below always group by character.
            _itemCharaFilter.gameObject.SetActive(use_filter);

            // カテゴリ分け
            List<int> records = new List<int>();
            // total is the unfiltered size of the category, num counts owned entries among those
            // listed, and total_num counts the entries listed after filtering; headings count in
            // neither.
            int total = _categoryList[_selectCategory].Count;
            int num = 0;
            int total_num = 0;
            // With a specific character selected, costumes of other characters are skipped and no
            // headings are added. Otherwise a heading record, the negated chara id, is added
            // whenever the chara id differs from the previous costume's, so costumes a, b, c with
            // chara ids 3, 3, 5 produce -3, a, b, -5, c.
            if (_selectCategory == RewardObject.OBJECT_TYPE_COSTUME)
            {
                // Starts at -1, so the first costume opens a heading unless its chara id is -1.
                int chara_id = -1;

                for (int i = 0; i < total; i++)
                {
                    int objectId = _categoryList[_selectCategory][i];

                    MasterCostumeRecord masterCostumeRecord = MasterDataManager.Instance.MasterCostume.Find(objectId);

                    // フィルターがあれば適用する
                    if (use_filter && _selectFilter[_selectCategory] != CharaFilter.FILTER_ALL)
                    {
                        if (masterCostumeRecord.charaId != _selectFilter[_selectCategory])
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // キャラクターごとに分けれる用に表示する
                        if (chara_id != masterCostumeRecord.charaId)
                        {
                            chara_id = masterCostumeRecord.charaId;
                            records.Add(-chara_id);
                        }
                    }

                    records.Add(objectId);

                    // Ownership here comes from the player's costume list, not from isBookOn.
                    if (GlobalData.Instance.CostumeList.IsCostume(objectId))
                    {
                        num++;
                    }
                    total_num++;
                }
            }
            else
            if (_selectCategory == RewardObject.OBJECT_TYPE_SKILL)
            {
                // Same filtering and grouping as for costumes, using the skill's CharaId, with
                // ownership taken from the player's skill list.
                int chara_id = -1;

                for (int i = 0; i < total; i++)
                {
                    int objectId = _categoryList[_selectCategory][i];

                    MasterSkillRecord record = MasterDataManager.Instance.MasterSkill.Find(objectId);

                    // フィルターがあれば適用する
                    if (use_filter && _selectFilter[_selectCategory] != CharaFilter.FILTER_ALL)
                    {
                        if (record.CharaId != _selectFilter[_selectCategory])
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // キャラクターごとに分けれる用に表示する
                        if (chara_id != record.CharaId)
                        {
                            chara_id = record.CharaId;
                            records.Add(-chara_id);
                        }
                    }

                    records.Add(objectId);

                    if (GlobalData.Instance.SkillList.IsSkill(objectId))
                    {
                        num++;
                    }
                    total_num++;
                }
            }
            else
            if (_selectCategory == RewardObject.OBJECT_TYPE_ROOMITEM)
            {
                // Same as for costumes, except that a room item with CharaId 0 never starts a
                // heading and does not change chara_id, so it stays under the preceding heading
                // or, at the start, comes before any heading.
                int chara_id = -1;

                for (int i = 0; i < total; i++)
                {
                    int objectId = _categoryList[_selectCategory][i];

                    MasterRoomItemRecord record = MasterDataManager.Instance.MasterRoomItem.Find(objectId);

                    // フィルターがあれば適用する
                    if (use_filter && _selectFilter[_selectCategory] != CharaFilter.FILTER_ALL)
                    {
                        if (record.CharaId != _selectFilter[_selectCategory])
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // キャラクターごとに分けれる用に表示する
                        if (chara_id != record.CharaId)
                        {
                            if (record.CharaId != 0)
                            {
                                chara_id = record.CharaId;
                                records.Add(-chara_id);
                            }
                        }
                    }

                    records.Add(objectId);

                    if (GlobalData.Instance.RoomItemList.IsRoomItem(objectId))
                    {
                        num++;
                    }
                    total_num++;
                }
            }
            else
            {
                // Other categories are listed flat, with no headings or filter, and ownership
                // comes from isBookOn.
                for (int i = 0; i < total; i++)
                {
                    int objectId = _categoryList[_selectCategory][i];
                    records.Add(objectId);
                    if (RewardObject.isBookOn(_selectCategory, objectId))
                    {
                        num++;
                    }
                    total_num++;
                }
            }

            // Records go to the scroll manager in order through AddObject, which also registers
            // each one in _objectIndex.
            for (int i = 0; i < records.Count; i++)
            {
                this.AddObject(i, _selectCategory, records[i]);
            }
            // After a non-empty list, blanks with id 0 are added until the object count reaches
            // MaxRows times 7; for 3 rows and 15 records that adds 6 blanks. An empty list, or one
            // already at or past that count, gets none.
            int before_num = _scrollManager.ObjectNum;
            if (before_num > 0)
            {
                int loop_num = _scrollManager.MaxRows * 7;
                for (int i = before_num; i < loop_num; i++)
                {
                    this.AddObject(i, _selectCategory, 0);
                }
            }

            _scrollManager.CallUpdateCallbackAllReverse();

            // The empty notice depends on total, the unfiltered count, so a filter that matches
            // nothing does not show it.
            _noneObject.SetActive(total <= 0);
            _noneObjectText.text = string.Format("{0}を持っていません", RewardObject.getObjectTypeName(_selectCategory));

            // Shown as owned over listed, for example 12 and /30.
            _nowNumText.text = string.Format("{0}", num);
            _maxNumText.text = string.Format("/{0}", total_num);
        }

        /// <summary>
        /// Opens the filter list for the category currently shown.
        /// </summary>
        public void OnClickCharaFilter()
        {
            _itemCharaFilterListView.Open(_selectCategory);
        }

        /// <summary>
        /// Stores the filter for that category and rebuilds through SetCategory, which also
        /// switches to that category, and only then closes the filter list.
        /// </summary>
        public void SetFilter(int objectType, int filter)
        {
            _selectFilter[objectType] = filter;
            this.SetCategory(objectType);

            _itemCharaFilterListView.Close();
        }

        /// <summary>
        /// Returns the stored list itself, so a caller's changes affect later SetCategory calls; an
        /// unknown category gives null.
        /// </summary>
        public List<int> GetCategoryList(int category)
        {
            if (_categoryList.ContainsKey(category))
            {
                return _categoryList[category];
            }

            return null;
        }

        // オブジェクトを追加する
        private void AddObject(int index, int objectType, int objectId)
        {
            // The key is ObjectNum read before the add, which is the index the new object will
            // take; the third RewardObject argument is 0.
            var param = new RewardObject(objectType, objectId, 0);
            _objectIndex[_scrollManager.ObjectNum] = param;
            _scrollManager.AddObject(param, false);
        }

        /// <summary>
        /// Updates every registered record that matches the type and id. For each match the scroll
        /// manager is asked for the BookView at that index, and a null result is skipped.
        /// </summary>
        private void ObjectSpriteCallback(int objectType, int objectId, ImageSize.Format format)
        {
            foreach (int index in _objectIndex.Keys)
            {
                if (_objectIndex[index].objectType == objectType && _objectIndex[index].objectId == objectId)
                {
                    var iconView = _scrollManager.GetObjectFromObjectIndex(index, (BookView)null);
                    if (iconView != null)
                    {
                        iconView.UpdateImage(_objectSprite.GetSprite(objectType, objectId, format));
                    }
                }
            }
        }
    }
}
