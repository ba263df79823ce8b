using Agatha.Common;

namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Base of every engine response. A failed request comes back with the base Exception and
	/// ExceptionType set.
	/// </summary>
	public class ImagineResponse : Response
	{
	}
}
