namespace Allavo.View.EventMap
{
	// イベントサッカー開始の呼び出し元ごとの値
	public static class EventStartHelper
	{
		// EventSoccerStart.RequestSoccerStartAPI の is_create（1: イベントマップからの開始でプレイ中のデータを作る）
		public static class EventRequestType
		{
			public const int EVENTMAP = 1;
		}
	}
}
