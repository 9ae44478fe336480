using System;

namespace Allavo.Domain.Soccer
{
	/// <summary>
	/// Master Soccer Program Data Records End.
	/// </summary>
	public class MasterSoccerLoadTextEndRecord : MasterSoccerLoadTextRecord
	{
		/// <summary>
		/// Master Soccer Progress Data Record End Create.
		/// </summary>
		/// <param name="data">Data.</param>
		public MasterSoccerLoadTextEndRecord( string[] data ) : base(data)
		{
		}
	}
}
