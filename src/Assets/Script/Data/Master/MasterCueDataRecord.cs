/*
 * Base type for BGM, SE and voice cue rows. The setters are protected, so only the derived
 * constructors fill these three fields.
 */
namespace Allavo.Data.Master
{
	/** キューデータレコード情報 */
	public class MasterCueDataRecord
	{
		/// コンストラクタ
		public MasterCueDataRecord()
		{
			return;
		}

		/// 番号
		public int Number { get; protected set; }
		/// キューシート名
		public string CueSheetName { get; protected set; }
		/// 更新日
		public string UpdateDate { get; protected set; }
	}
}
