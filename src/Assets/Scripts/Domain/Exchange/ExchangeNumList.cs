/*
 * Keeps exchange counts by exchange id, built and updated from server responses; a null array is
 * ignored.
 */
using System.Collections.Generic;
using Allavo.Infrastructure.WebAPI.Exchange;

namespace Allavo.Domain.Exchange
{
	public class ExchangeNumList
	{
		// リスト
		private List<ExchangeNum> _exchangeNums = new List<ExchangeNum>();
		public ExchangeNumList(ExchangeNumResponse[] responses)
		{
			if(responses == null) { return; }

			for(int i = 0; i < responses.Length; ++i)
			{
				ExchangeNum exchangeNum = new ExchangeNum(responses[i]);
				_exchangeNums.Add(exchangeNum);
			}
		}

		public void UpdateExchangeNums(ExchangeNumResponse[] responses)
		{
			if(responses == null) { return; }

			for(int i = 0; i < responses.Length; ++i)
			{
				ExchangeNumResponse response = responses[i];
				bool found = false;
				// No break: every stored entry with the id is updated, and a new entry is added
				// only when none matched.
				for(int j = 0; j < _exchangeNums.Count; ++j)
				{
					if (_exchangeNums[j].ExchangeId == response.exchangeId)
					{
						_exchangeNums[j].UpdateResponse(response);
						found = true;
					}
				}
				if (!found)
				{
					_exchangeNums.Add(new ExchangeNum(response));
				}
			}
		}

		public ExchangeNum GetExchangeNum(int exchangeId)
		{
			for(int i = 0; i < _exchangeNums.Count; ++i)
			{
				ExchangeNum num = _exchangeNums[i];
				if(num.ExchangeId == exchangeId)
				{
					return num;
				}
			}
			// null when no entry has the id.
			return null;
		}
	}
}
