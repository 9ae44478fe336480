/*
 * Keeps the owned items in a list sorted by ascending ItemId and answers lookups by id. The
 * constructor and UpdateItem re-sort whenever an item is appended, while a known id is updated in
 * place by swapping its response.
 */
using System.Collections.Generic;
using Allavo.Infrastructure.WebAPI.Item;
namespace Allavo.Domain.Item
{
	public class ItemList
	{
		List<Item> _items;

		static System.Comparison<Item> comparison = (a,b) =>
		{
		    // Negative when a's id is smaller, so Sort orders ascending: ids 7 and 3 give 4, which
		    // puts 3 first.
		    return a.ItemId - b.ItemId;
		};

		public ItemList(ItemResponse[] responses)
		{
			_items = new List<Item>();
			if(responses != null)
			{
				for(int ii=0;ii < responses.Length;ii++)
				{
					var item = new Item(responses[ii]);
					_items.Add(item);
				}
				_items.Sort(comparison);
			}
		}

		public void UpdateItem(ItemResponse response)
		{
			for (int i = 0; i < _items.Count; i++)
			{
				if (_items[i].ItemId == response.itemId)
				{
					_items[i].UpdateResponse(response);
					return;
				}
			}
			_items.Add(new Item(response));
			_items.Sort(comparison);
		}

		public void UpdateItems(ItemResponse[] responses)
		{
			int length = responses.Length;
			for (int i = 0; i < length; i++)
			{
				UpdateItem(responses[i]);
			}
		}

		public Item GetItem(int itemId)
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
			// An absent item reads as a count of 0, the same as an item held zero times.
			return 0;
		}

		public List<Item> GetItems() { return _items; }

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
