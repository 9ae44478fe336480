/*
 * Wraps a recovery item response and exposes its id and count. UpdateResponse swaps in a whole new
 * response, and the copy constructor builds a new response holding only the source's id and count.
 */
using Allavo.Infrastructure.WebAPI.Item;

namespace Allavo.Domain.Item
{
	public class RecoveryItem
	{
		public static int MAX_NUM = 999;
		/// <summary>
		/// Has no initializer, so it stays 0.
		/// </summary>
		public static int MIN_NUM;

		RecoveryItemResponse _response;

		public RecoveryItem(RecoveryItemResponse response)
		{
			Constracter(response);
		}

		public RecoveryItem(RecoveryItem item)
		{
			var response = new RecoveryItemResponse();
			response.itemId = item._response.itemId;
			response.itemNum = item._response.itemNum;
			Constracter(response);
		}

		public int ItemId { get { return _response.itemId; } }
		public int ItemNum { get { return _response.itemNum; } }
		public void UpdateResponse(RecoveryItemResponse response) { _response = response; }

		public void Constracter(RecoveryItemResponse response)
		{
			_response = response;
		}
	}
}
