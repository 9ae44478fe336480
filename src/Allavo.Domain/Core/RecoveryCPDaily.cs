/*
 * Holds a daily string value, set once through the constructor.
 */
namespace Allavo.Domain.Core
{
	public class RecoveryCPDaily
	{
		public string daily
		{
			get;
			private set;
		}

		public RecoveryCPDaily(string daily)
		{
			this.daily = daily;
		}
	}
}
