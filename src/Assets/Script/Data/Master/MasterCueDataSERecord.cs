/*
 * Reads number, cue sheet name and update date from a split SE row. Column 0 must parse as an
 * integer.
 */
namespace Allavo.Data.Master
{
	/** SEキュー情報 */
	public class MasterCueDataSERecord : MasterCueDataRecord
    {
		/// コンストラクタ
		public MasterCueDataSERecord(string[] data)
		{
			this.Number = int.Parse(data[0]);
			this.CueSheetName = data[1];
			this.UpdateDate = data[2];
	
			return;
		}
	}
}
