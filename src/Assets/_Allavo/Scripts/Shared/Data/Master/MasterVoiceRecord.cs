/*
 * Holds one voice row of eight tab-separated columns; column 6, the description, is the only one
 * kept as text, and every other column is run through Int32.Parse, which throws on non-numeric
 * input.
 */
using System;

namespace Allavo.Data.Master
{
	// 声のレコード
	public class MasterVoiceRecord
	{
		public MasterVoiceRecord( String[] data )
		{
			voice_id = Int32.Parse( data[0] );
			category = Int32.Parse( data[1] );
			chara_id = Int32.Parse( data[2] );
			target_chara_id = Int32.Parse( data[3] );
			unlock_condition = Int32.Parse( data[4] );
			unlock_condition_param = Int32.Parse( data[5] );
			description = data[6];
			// Read from the last column, index 7, so a row with fewer than eight columns throws
			// IndexOutOfRangeException here.
			next_voice_id = Int32.Parse( data[7] );
		}
		
		// 声のID
		public Int32 voice_id { get; private set; }
		// カテゴリ
		public Int32 category { get; private set; }
		// 声のキャラID
		public Int32 chara_id { get; private set; }
		// 発言対象のキャラID
		public Int32 target_chara_id { get; private set; }
		// 解放条件
		public Int32 unlock_condition { get; private set; }
		// 解放条件の値
		public Int32 unlock_condition_param { get; private set; }
		// 説明文
		public String description { get; private set; }
		// 次ページに行くボイスのId( 全てを聞いて貰う為 ).
		public Int32 next_voice_id { get; private set; }
	}
}
