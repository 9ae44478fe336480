using Amazing.Unity;
using Allavo.Domain.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Exchange
{
	/// <summary>
	/// KZクレポイントヴューです。
	/// </summary>
	internal class ExchangePointView : ViewMonoBehaviour
	{
		/// <summary>
		/// クレポイント表示テキスト
		/// </summary>
		[SerializeField]
		private Text _exchangePointText;

		/// <summary>
		/// 交換ポイント表示を更新
		/// </summary>
		/// <param name="point">KZクレポイント</param>
		public void UpdateExchangePoint(int point)
		{
			// Uses thousands separators, e.g. 12345 shows as "12,345".
			_exchangePointText.SetText("{0:#,0}", point);
		}
	}
}
