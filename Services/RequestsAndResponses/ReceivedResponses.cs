using System.Collections.Generic;
using System.Linq;
using Agatha.Common;

namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// The responses of one engine call, in the order the engine sent them. EngineProxy hands this
	/// to the response action only when no response carries an exception.
	/// </summary>
	public class ReceivedResponses
	{
		private readonly Response[] _responses;

		public ReceivedResponses(Response[] responses)
		{
			_responses = responses ?? new Response[0];
		}

		/// <summary>
		/// The first response of type T, or null when the engine sent none of that type.
		/// </summary>
		public T Get<T>() where T : Response
		{
			return _responses.OfType<T>().FirstOrDefault();
		}
	}
}
