using System;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.SoccerGame
{
	/// <summary>サッカーゲームセーブAPIのリクエストパラメータ</summary>
	[Serializable]
	public class SoccerGameSaveAPIRequest : RequestParameter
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
