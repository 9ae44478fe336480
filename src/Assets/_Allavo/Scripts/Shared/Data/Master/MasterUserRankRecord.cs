using System;

namespace Allavo.Data.Master
{
	public class MasterUserRankRecord
	{
		/// <summary>
		/// Columns: rank, EXP, CP cap, friend cap. All four must be integers, or Int32.Parse throws
		/// FormatException.
		/// </summary>
		public MasterUserRankRecord(String[] data)
		{
			user_rank = Int32.Parse(data[0]);
			exp = Int32.Parse(data[1]);
			max_cp = Int32.Parse(data[2]);
			max_friend = Int32.Parse(data[3]);
		}

		/// <summary>
		/// ユーザーランク
		/// </summary>
		public Int32 user_rank { get; private set; }
		
		/// <summary>
		/// EXP
		/// </summary>
		public Int32 exp { get; private set; }
		
		/// <summary>
		/// CP上限
		/// </summary>
		public Int32 max_cp { get; private set; }
		
		/// <summary>
		/// 友達数上限
		/// </summary>
		public Int32 max_friend { get; private set; }
	}
}
