/*
 * Parses tab-separated status comment rows after a header line into records keyed by status type,
 * win flag and index packed into one integer, and looks them up by the same three values.
 */
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterSoccerResultCommentStatus
	{
		private Dictionary<int, MasterSoccerResultCommentStatusRecord> _records = new Dictionary<int, MasterSoccerResultCommentStatusRecord>();

        #region CONSTRUCTOR
		public MasterSoccerResultCommentStatus( string text )
		{
			Parse( text );
		}

        #endregion

		private void Parse( string text )
		{
            text = text.TrimEnd(new char[] { '\n' });
			System.String[] split = text.Split( new string[]{ "\n" }, System.StringSplitOptions.None );
			for( int i = 1; i < split.Length; i++ ) 
			{
				System.String[] line = split[i].Split( new char[]{'\t'} );
				MasterSoccerResultCommentStatusRecord rec = new MasterSoccerResultCommentStatusRecord(line);
				// Add
                int key = GenerateKey(rec.StatusType,rec.IsWin,rec.Index);
				// A repeated status type, win flag and index makes Add throw.
				_records.Add( key, rec );
			}
		}

        public int GenerateKey( int statusType , int isWin , int index )
        {
            // Status 1, win 1, index 2 gives 10102; isWin and index must stay below 100 for keys
            // to stay distinct.
            int key = ( statusType * 10000 ) + ( isWin * 100 ) + index;
            return key;
        }

        public MasterSoccerResultCommentStatusRecord Find( int statusType , int isWin , int index )
		{
            int key = GenerateKey(statusType,isWin,index);
			// Throws KeyNotFoundException for an unknown combination.
			return _records [key] ;
		}

	}
}
