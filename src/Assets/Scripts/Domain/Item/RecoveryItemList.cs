/*
 * Holds the player's recovery items as RecoveryItem objects sorted by ascending item id, built
 * from server responses and updated per item. Lookups scan the list linearly. A missing id gives
 * null from GetItem, 0 from GetNum and false from IsItem.
 */
using System;
using System.Collections.Generic;
using Allavo.Infrastructure.WebAPI.Item;

namespace Allavo.Domain.Item
{
    public class RecoveryItemList
    {
        /// <summary>
        /// Ordered by item id; GetItems hands out this same list, so callers share it.
        /// </summary>
        private List<RecoveryItem> _items;

        public RecoveryItemList(RecoveryItemResponse[] responses)
        {
            _items = new List<RecoveryItem>();

            // A null array yields an empty list rather than an exception.
            if(responses != null)
            {
                for (int i = 0; i < responses.Length; i++)
                {
                    RecoveryItem _item = new RecoveryItem(responses[i]);
                    _items.Add(_item);
                }
                
                // The comparison a.ItemId - b.ItemId sorts ascending: ids 7 and 3 give 4, so 3
                // comes first.
                _items.Sort(delegate(RecoveryItem a, RecoveryItem b) 
                {
			        return a.ItemId - b.ItemId;
                });
            }
        }

        public void UpdateItem(RecoveryItemResponse response)
        {
            for(int i = 0; i < _items.Count; i++)
            {
                // A matching item is updated in place and the list is not re-sorted.
                if(_items[i].ItemId == response.itemId)
                {
                    _items[i].UpdateResponse(response);
                    return;
                }
            }
            
            // A new id is appended and the whole list is re-sorted to restore ascending order.
            _items.Add(new RecoveryItem(response));
            
            _items.Sort(delegate(RecoveryItem a, RecoveryItem b) 
            {
		        return a.ItemId - b.ItemId;
            });
        }
        
        public void UpdateItems(RecoveryItemResponse[] responses)
        {
            // Expects a non-null array, unlike the constructor, which accepts null.
            int c = responses.Length;
            for(int i = 0; i < c; i++)
            {
                UpdateItem(responses[i]);
            }   
        }
        
        /// <summary>
        /// intのitemIdからそのitemを返す
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns> 
        public RecoveryItem GetItem(int itemId)
        {
            for(int i = 0; i < _items.Count; i++)
            {
                if(_items[i].ItemId == itemId)
                {
                    return _items[i];
                }
            }
            return null;
        }

        /// <summary>
        /// intのitemIdから、そのitemの所持数を返す
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns> 
        public int GetNum(int itemId)
        {
            // Returns the count of the first matching item, or 0 when the player has no such item.
            for(int i = 0; i < _items.Count; i++)
            {
                if(_items[i].ItemId == itemId)
                {
                    return _items[i].ItemNum;
                }
            }
            return 0;
        }
        
        /// <summary>
        /// 持っているアイテムの合計を返す
        /// </summary>
        /// <returns></returns> 
        public int GetNumTotal()
        {
            // Sums the counts across all item ids, giving 0 for an empty list.
            int num = 0;
            for(int i = 0; i < _items.Count; i++)
            {
                num += _items[i].ItemNum;
            }
            return num;
        }
        
        /// <summary>
        /// アイテムリストを返す
        /// </summary>
        /// <returns></returns> 
        public List<RecoveryItem> GetItems()
        {
            // Returns the internal list itself, so adding or removing through it changes this
            // object.
            return _items;
        }
        
        public bool IsItem(int itemId)
        {
            for(int i = 0; i < _items.Count; i++)
            {
                if(_items[i].ItemId == itemId)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
