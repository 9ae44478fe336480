/*
 * Fills a pool of item rows from the player's held items, sorted by id and skipping zero counts.
 * Extra rows are cloned when the pool runs short. One row is filled per frame, and each row's
 * image load runs in its own coroutine. The number of filled rows is kept so that UpdateItemList
 * can clear IsCanShowItemList once the last row runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Amazing;
using Allavo.View;
using Allavo.Domain;
using Allavo.Domain.Core;
using Allavo.Domain.Item;
using Allavo.Scene;
using Allavo.Data.Master;

namespace Allavo.View.Practice.LittlePresent
{
    public class PracticeItemListView : MonoBehaviour
    {
        [SerializeField] private List<PracticeItemListLayoutView> _layoutViewList;

        private int _activeViewNum;
        private bool isCanShowItemList;
        public bool IsCanShowItemList { get { return isCanShowItemList; } }

        public IEnumerator SetItemList()
        {
            MasterDataManager.Instance.LoadMasterItem();
            var listNum = _layoutViewList.Count;
            var index = 0;

			var itemList = GlobalData.Instance.ItemList.GetItems();
			// Sorts ascending by ItemId, compared by subtraction.
			itemList.Sort((Domain.Item.Item a, Domain.Item.Item b) => a.ItemId - b.ItemId);

			for (int i = 0, count = itemList.Count; i < count; ++i)
			{
				var item = itemList[i];

				if (item.ItemNum <= 0) continue;

				PracticeItemListLayoutView layoutView;
				// More items than rows: the last pooled row is cloned under the same parent. For
				// example, with 3 rows the fourth item clones row 2. This needs at least one row
				// in the list.
				if (index >= listNum)
				{
					var prefab = _layoutViewList[index-1].gameObject;
					var go = UnityEngine.Object.Instantiate(prefab, _layoutViewList[index-1].transform.parent);
					layoutView = go.GetComponent<PracticeItemListLayoutView>();
					layoutView.SetItemData(item.ItemId, item.ItemNum);
					_layoutViewList.Add(layoutView);
				}
				else
				{
					layoutView = _layoutViewList[index];
					layoutView.SetItemData(item.ItemId, item.ItemNum);
				}
				++index;

				if(!isCanShowItemList)isCanShowItemList = true;

				StartCoroutine(layoutView.LoadItemImage());

				// Spreads the filling over frames, one item per frame.
				yield return null;
			}
			_activeViewNum = index;
        }

		/// <summary>
		/// Only the first row that holds itemId is updated. The active count drops only when the
		/// new count is exactly 0.
		/// </summary>
		public void UpdateItemList(int itemId, int itemNum)
		{
			var listNum = _layoutViewList.Count;
			for (int i = 0; i < listNum; ++i)
			{
				var layoutView = _layoutViewList[i];
				bool result = layoutView.UpdateItemData(itemId, itemNum);
				if (result)
				{
					if (itemNum == 0)
					{
						_activeViewNum -= 1;
					}
					break;
				}
			}

            if (_activeViewNum <= 0)
                isCanShowItemList = false;
		}
    }
}
