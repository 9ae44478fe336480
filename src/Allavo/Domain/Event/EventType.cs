namespace Allavo.Domain.Event
{
	// イベントの種類（レスポンスの eventType）
	public enum EventType
	{
		EventMap = 1,
	}
}
