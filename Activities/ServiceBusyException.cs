using System;

namespace Imagine.Activities
{
	/// <summary>
	/// Indicates a service returned DataServiceException.SERVICE_BUSY.
	/// </summary>
	public class ServiceBusyException : Exception
	{
		/// <summary>
		/// Raised when a service reports itself busy, so callers can offer a retry.
		/// </summary>
		public ServiceBusyException(string message) : base(message)
		{

		}

		public ServiceBusyException(string message, Exception inner) : base(message, inner)
		{

		}
	}
}
