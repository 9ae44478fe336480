/*
 * Keeps key items sorted by ascending ItemId and answers lookups and totals. The constructor sorts
 * once, and after that UpdateItem keeps the order by inserting new ids in place instead of
 * re-sorting.
 */
using System.Collections.Generic;
using Allavo.Infrastructure.WebAPI.Item;
namespace Allavo.Domain.Item
{
	public class KeyItemList
	{
		List<KeyItem> _items;

		static System.Comparison<KeyItem> comparison = (a,b) =>
		{
		    return a.ItemId - b.ItemId;
		};

		public KeyItemList(KeyItemResponse[] responses)
		{
			_items = new List<KeyItem>();
			if(responses != null)
			{
				for(int ii=0;ii < responses.Length;ii++)
				{
					var item = new KeyItem(responses[ii]);
					_items.Add(item);
				}
				_items.Sort(comparison);
			}
		}

		public void UpdateItem(KeyItemResponse response)
		{
			if (response == null) return;
			// Responses that are null or carry item id 0 are ignored and never enter the list.
			if (response.itemId == 0) return;

			for (int i = 0; i < _items.Count; i++)
			{
				if (_items[i].ItemId == response.itemId)
				{
					_items[i].UpdateResponse(response);
					return;
				}
				// The first larger id marks the slot: with ids 2, 5, 9 and a new 6, the loop stops
				// at 9 and inserts at index 2, giving 2, 5, 6, 9.
				if (_items[i].ItemId > response.itemId)
				{
					_items.Insert(i, new KeyItem(response));
					return;
				}
			}
			// Reached when every id is smaller or the list is empty, so appending keeps the order.
			_items.Add(new KeyItem(response));
		}

		public void UpdateItems(KeyItemResponse[] responses)
		{
			int length = responses.Length;
			for (int i = 0; i < length; i++)
			{
				UpdateItem(responses[i]);
			}
		}

		public KeyItem GetItem(int itemId)
		{
			for(int i=0; i<_items.Count; ++i)
			{
				if(_items[i].ItemId == itemId) return _items[i];
			}
			return null;
		}

		public int GetNum(int itemId)
		{
			for (int i = 0; i < _items.Count; ++i)
			{
				if (_items[i].ItemId == itemId) return _items[i].ItemNum;
			}
			return 0;
		}

		public int GetNumTotal()
		{
			int Sum = 0;
			for (int i = 0; i < _items.Count; i++)
			{
				Sum+= _items[i].ItemNum;
			}
			return Sum;
		}

		public List<KeyItem> GetItems() { return _items; }

		public bool IsItem(int itemId)
		{
			for (int i = 0; i < _items.Count; ++i)
			{
				if (_items[i].ItemId == itemId) return true;
			}
			return false;
		}
	}
}
