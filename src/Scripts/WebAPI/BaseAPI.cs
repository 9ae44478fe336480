/*
 * Abstract base for the request parameter classes; its protected constructor allows only
 * subclasses to create instances.
 */
namespace Allavo.Infrastructure.WebAPI
{
	public abstract class RequestParameter
	{
		protected RequestParameter()
		{
		}
	}
}
