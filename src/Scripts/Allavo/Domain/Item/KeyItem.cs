/*
 * Wraps a key item response and exposes its id and count. UpdateResponse replaces the response,
 * and the copy constructor builds a new response holding the source's id and count.
 */
using Allavo.Infrastructure.WebAPI.Item;

namespace Allavo.Domain.Item
{
	public class KeyItem
	{
		public static int MAX_NUM = 999;
		public static int MIN_NUM;

		KeyItemResponse _response;

		public KeyItem(KeyItemResponse response)
		{
			Constracter(response);
		}

		public KeyItem(KeyItem item)
		{
			var response = new KeyItemResponse();
			response.itemId = item._response.itemId;
			response.itemNum = item._response.itemNum;
			Constracter(response);
		}

		public int ItemId { get { return _response.itemId; } }
		public int ItemNum { get { return _response.itemNum; } }
		public void UpdateResponse(KeyItemResponse response) { _response = response; }

		public void Constracter(KeyItemResponse response)
		{
			_response = response;
		}
	}
}
