/*
 * Fills the shared cue fields from a split voice row: integer number, sheet name and update date.
 */
namespace Allavo.Data.Master
{
	/** VOICEキュー情報 */
	public class MasterCueDataVOICERecord : MasterCueDataRecord
    {
		/// コンストラクタ
		public MasterCueDataVOICERecord(string[] data)
		{
			this.Number = int.Parse(data[0]);
			this.CueSheetName = data[1];
			this.UpdateDate = data[2];
	
			return;
		}
	}
}
