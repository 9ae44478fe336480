/*
 * Numbers the kinds of event story from 1 upward.
 */
namespace Allavo.Domain.Event
{
	// イベントストーリーのタイプ
	public enum EventStoryType
	{
		EventMap = 1,
		Birthday,
	}
}
