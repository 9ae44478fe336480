/*
 * Keeps CG entries in a list seeded from an ID array. UpdateCGId adds an ID only when no entry
 * holds it yet, so repeated updates create no duplicates, and DeleteCG removes the first matching
 * entry.
 */
using Allavo.Infrastructure.WebAPI.Scenario;
using System.Collections.Generic;

namespace Allavo.Domain.CG
{
	public class CGList
	{
		private List<CG> _cgs;
		
		public CGList( int[] cgIds )
		{
			_cgs = new List<CG>();
			for( int i = 0; i < cgIds.Length; i++ )
			{
				CG cg = new CG( cgIds[i] );
				_cgs.Add( cg );
			}
		}
		
		public void UpdateCGId( int cgId )
		{
			for( int i = 0; i < _cgs.Count; i++ )
			{
				// A matching entry only has its ID rewritten with the same value, and the early
				// return skips adding a second copy.
				if( _cgs[i].CGId == cgId )
				{ 
					_cgs[i].UpdateResponse( cgId );
					return;
				}
			}
			
			CG cg = new CG( cgId );
			_cgs.Add( cg );
		}

		// CG Idを複数更新するとき
		public void UpdateCGs( int[] cgIds )
		{
			for( int i = 0, max = cgIds.Length; i < max; i++ )
			{
				UpdateCGId( cgIds[i] );
			}
		}
		
		public void DeleteCG( int cgId )
		{
			for( int i = 0; i < _cgs.Count; i++ )
			{
				if( _cgs[i].CGId == cgId )
				{
					_cgs.Remove( _cgs[i] );
					return;
				}
			}
		}
		
		public CG GetCG( int cgId )
		{
			for( int i = 0; i < _cgs.Count; i++ )
			{
				if( _cgs[i].CGId == cgId )
				{
					return _cgs[i];
				}
			}
			
			return null;
		}
		
		public List<CG> GetCGs()
		{
			return _cgs;
		}
		
	}
}
