/*
 * Holds one rate row with three integer columns: range start, range end and rate.
 */
namespace Allavo.Data.Master
{
	/** 心データ */
	public class MasterCostumeAllavoRateRecord
	{
		public MasterCostumeAllavoRateRecord(string[] data)
		{
			this.start_allavo = int.Parse(data[0]);
			this.end_allavo = int.Parse(data[1]);
			this.rate = int.Parse(data[2]);
		}

		public int start_allavo
        {
			get; private set;
		}

		public int end_allavo
        {
			get; private set;
		}

		public int rate
        {
			get; private set;
		}
	}
}
