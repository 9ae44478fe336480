/*
 * Maps one split row of the manga performance table by position. The four integer columns are the
 * parts MasterMangaPerformance packs into its key, and the fifth is kept as raw text in CharaData.
 */
namespace Allavo.Data.Master
{
    public class MasterMangaPerformanceRecord
    {
        public int MangaType { get; private set; }
        public int IsFailed { get; private set; }
        public int Kind { get; private set; }
        public int Variation { get; private set; }
        public string CharaData { get; private set; }

        public MasterMangaPerformanceRecord(string[] data)
        {
            this.MangaType = int.Parse(data[0]);
            this.IsFailed = int.Parse(data[1]);
            this.Kind = int.Parse(data[2]);
            this.Variation = int.Parse(data[3]);
            this.CharaData = data[4];
        }
    }
}
