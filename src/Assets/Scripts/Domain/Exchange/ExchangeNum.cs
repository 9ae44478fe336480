/*
 * Wraps one exchange count response, exposing its exchange id and count; UpdateResponse replaces
 * the whole response.
 */
using Allavo.Infrastructure.WebAPI.Exchange;

namespace Allavo.Domain.Exchange
{
	public class ExchangeNum
	{
		private ExchangeNumResponse _response;

		public ExchangeNum(ExchangeNumResponse response)
		{
			_response = response;
		}
		
		/// <summary>
		/// 感知交換ID
		/// </summary>
		public int ExchangeId { get { return _response.exchangeId; } }
		
		/// <summary>
		/// 交換済み数
		/// </summary>
		public int Num { get { return _response.num; } }
		
		/// <summary>
		/// 更新
		/// </summary>
		public void UpdateResponse(ExchangeNumResponse response)
		{
			_response = response;
		}
	}
}
