/*
 * Holds one clubroom line parsed from a ten-column row. Every column except 5 and 9 is parsed with
 * int.Parse and must hold an integer.
 */
using System;

namespace Allavo.Data.Master
{
	/** 部室キャラのセリフ情報 */
	public class MasterClubroomCharaSerifRecord
	{
		public MasterClubroomCharaSerifRecord(string[] data)
		{
			this.SerifId = int.Parse(data[0]);
			this.CharaId = int.Parse(data[1]);
			this.Face = int.Parse(data[2]);
			this.Time = int.Parse(data[3]);
			this.Month = int.Parse(data[4]);
			// Birthday is kept as the raw column string and is not parsed.
			this.Birthday = data[5];
			this.Rate = int.Parse(data[6]);
			this.CostumeId = int.Parse(data[7]);
			this.IsVoiceOpen = int.Parse(data[8]);
			this.Serif = data[9];
		}
		
		public int SerifId
        {
			get; private set;
		}
		
		public int CharaId
        {
			get; private set;
		}

		public int Face
        {
			get; private set;
		}

		public int Time
        {
			get; private set;
		}

		public int Month
        {
			get; private set;
		}

		public string Birthday
        {
			get; private set;
		}

		public int Rate
        {
			get; private set;
		}

		public int CostumeId
        {
			get; private set;
		}

		public int IsVoiceOpen
        {
			get; private set;
		}

		private string _serif;
		public string Serif
        {
			// Literal backslash-n pairs become real newlines each time Serif is read.
			get{ return this._serif.Replace("\\n", "\n"); }
			private set{ this._serif = value; }
		}
	}
}
