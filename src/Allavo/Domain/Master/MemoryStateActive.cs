/*
 * Gives the zero event challenge id, which marks an entry as tied to no event challenge.
 */
namespace Allavo.Domain.Master
{
	// 図鑑などで、イベントチャレンジに紐づかない表示
	public static class MemoryStateActive
	{
		public const int EVENT_CHALLENGE_ID_NONE = 0;
	}
}
