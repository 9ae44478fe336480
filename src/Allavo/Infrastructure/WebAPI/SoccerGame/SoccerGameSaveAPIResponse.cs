using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.SoccerGame
{
	/// <summary>サッカーゲームセーブAPIのレスポンス</summary>
	[Serializable]
	public class SoccerGameSaveAPIResponse : JsonModel
	{
		/// <summary>ドリブル場位置</summary>
		public int dribbleResult;

		/// <summary>パス場位置</summary>
		public int passResult;

		/// <summary>シュート場位置</summary>
		public int shootResult;

		/// <summary>防御場位置</summary>
		public int defenceResult;

	}
}
