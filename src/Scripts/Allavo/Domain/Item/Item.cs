/*
 * Wraps an item response and exposes its id and count through read-only properties. UpdateResponse
 * replaces the whole response, and the copy constructor builds a new response from the source's
 * user id, type, id and count.
 */
using Allavo.Infrastructure.WebAPI.Item;

namespace Allavo.Domain.Item
{
	public class Item
	{
		public static int MAX_NUM = 999;
		public static int MIN_NUM;

		ItemResponse _response;

		public Item(ItemResponse response)
		{
			Constracter(response);
		}

		public Item(Item item)
		{
			var response = new ItemResponse();
			response.userId = item._response.userId;
			response.itemType = item._response.itemType;
			response.itemId = item._response.itemId;
			response.itemNum = item._response.itemNum;
			Constracter(response);
		}

		public int ItemId { get { return _response.itemId; } }
		public int ItemNum { get { return _response.itemNum; } }

		public void UpdateResponse(ItemResponse response) { _response = response; }

		public void Constracter(ItemResponse response)
		{
			_response = response;
		}
	}
}
