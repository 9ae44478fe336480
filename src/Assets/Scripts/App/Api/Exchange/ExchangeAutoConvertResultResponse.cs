using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Exchange
{
	/// <summary>
	/// ORANGE lv1.9.0 自動変換レスポンス
	/// </summary>
	[Serializable]
	public class ExchangeAutoConvertResultResponse : JsonModel
	{
		public int isConvert; // 変換処理が行われたかのフラグ（0:変換していない、1：変換した）
		/// <summary>
		/// Each before/after pair gives the change; for example, beforeEMP 50 and afterEMP 20 mean
		/// 30 was converted.
		/// </summary>
		public int beforeEMP; // 変換前のプレイヤー所持の三日月
		public int afterEMP; // 変換後のプレイヤー所持の三日月
		public int beforeExchangePoint; // 変換前のプレイヤー所持の交換ポイント
		public int afterExchangePoint; // 変換後のプレイヤー所持の交換ポイント
	}
}
