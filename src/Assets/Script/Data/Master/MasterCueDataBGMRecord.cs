/*
 * Fills the shared cue fields from a three-column row: number, cue sheet name and update date.
 * Only the number is parsed as an integer.
 */
namespace Allavo.Data.Master
{
	/** BGMキュー情報 */
	public class MasterCueDataBGMRecord : MasterCueDataRecord
    {
		/// コンストラクタ
		public MasterCueDataBGMRecord(string[] data)
		{
			this.Number = int.Parse(data[0]);
			this.CueSheetName = data[1];
			this.UpdateDate = data[2];

			return;
		}
	}
}
