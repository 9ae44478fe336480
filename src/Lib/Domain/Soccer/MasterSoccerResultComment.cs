/*
 * Parses tab-separated result comment rows into records keyed by one integer packed from status
 * type, kind and index, and counts rows per status type and kind. Find and GetRecordCounter
 * rebuild the same packed keys from their arguments.
 */
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterSoccerResultComment
	{
		private Dictionary<int,MasterSoccerResultCommentRecord> _records = new Dictionary<int, MasterSoccerResultCommentRecord>();
        private Dictionary<int, int> _recordCounter = new Dictionary<int, int>();	

		public MasterSoccerResultComment( string text )
		{
			Parse( text );
		}

		private void Parse( string text )
		{
            text = text.TrimEnd(new char[] { '\n' });
			System.String[] split = text.Split( new string[]{ "\n" }, System.StringSplitOptions.None );
			for( int i = 1; i < split.Length; i++ ) 
			{
				System.String[] line = split[i].Split( new char[]{'\t'} );
				MasterSoccerResultCommentRecord rec = new MasterSoccerResultCommentRecord(line);
				// Add
                int key = GenerateKey(rec.StatusType,rec.Kind,rec.Index);
				// A repeated status type, kind and index throws here.
				_records.Add( key, rec );
                int counterKey = GenerateRecordCounterKey(rec.StatusType,rec.Kind);
                if( !_recordCounter.ContainsKey(counterKey) )
                {
                    _recordCounter.Add(counterKey,1);                    
                }
                else
                {
                    _recordCounter[counterKey]++;
                }
			}
		}

        public int GenerateKey( int statusType , int kind , int index )
        {
            // Keys stay distinct only while kind and index stay below 100; for example, status 2,
            // kind 3, index 4 gives 20304.
            int key = ( statusType * 10000 ) + ( kind * 100 ) + index;
            return key;
        }

        public int GenerateRecordCounterKey( int statusType , int kind )
        {
            // Status 2, kind 3 gives 203.
            int key = ( statusType * 100 ) + ( kind );
            return key;
        }

        public MasterSoccerResultCommentRecord Find( int statusType , int kind , int index )
		{
            int key = GenerateKey(statusType,kind,index);
			return _records [key] ;
		}

        public int GetRecordCounter( int statusType , int kind )
        {
             int key = GenerateRecordCounterKey(statusType,kind);
             // Throws KeyNotFoundException when no row has this status type and kind.
             return _recordCounter[key];
        }


	}
}
