/*
 * Holds one waza row of seven tab-separated columns, plus a shared placeholder built with the
 * parameterless constructor.
 */
using System;

namespace Allavo.Data.Master
{
	public class MasterWazaRecord
	{
		/// <summary>
		/// One static instance shared by every caller that receives it, with numeric fields at zero
		/// and Name left null.
		/// </summary>
		public static MasterWazaRecord NullMasterWazaRecord = new MasterWazaRecord(); // 存在しないワザの場合を想定する.

		public MasterWazaRecord()
		{
		}

		public MasterWazaRecord( String[] data )
		{
			WazaId = Int32.Parse( data[0] );
			Name = data[1];
			Description = data[2];
			TargetStatus = Int32.Parse( data[3] );
			Value = Int32.Parse( data[4] );
			Rate = Int32.Parse( data[5] );
			Position = Int32.Parse( data[6] );
		}
		
		// ワザID
		public Int32 WazaId { get; private set; }
		// ワザ名
		public String Name { get; private set; }
		// ワザ説明
		public String Description
		{ 
			get
			{
				return _description.Replace("\\n", "\n");
			}
			private set
			{
				_description = value;
			}
		}
		// 対象
		public Int32 TargetStatus { get; private set; }
		// 値
		public Int32 Value { get; private set; }
		// 確率
		public Int32 Rate { get; private set; }
		// 位置
		public Int32 Position { get; private set; }

		/// <summary>
		/// Starting as an empty string lets the placeholder's Description getter return empty
		/// instead of throwing on Replace.
		/// </summary>
		private String _description = String.Empty;
	}
}
