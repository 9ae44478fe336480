/*
 * Holds one event part row: EventId parsed from column 0 and Title kept as text from column 1.
 */
namespace Allavo.Data.Master
{
    public class MasterEventStoryPartRecord
    {
        public MasterEventStoryPartRecord(string[] data)
        {
			EventId = int.Parse(data[0]);
			Title = data[1];
        }

		public int EventId { get; private set; }		// イベントID
		public string Title { get; private set; }		// タイトル
    }
}
