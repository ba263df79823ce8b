using System;

namespace Imagine.Activities
{
    /// <summary>
    /// This service indicates that the data server is occationally unreachable although the internet connecitn is fine. 
    /// In such a case we should encourage that user click "retry".
    /// </summary>
    public class ServiceNotListeningException : Exception
	{
		/// <summary>
		/// Signals a reachable network but an unreachable data server; callers can treat it as
		/// retryable.
		/// </summary>
		public ServiceNotListeningException(string message) : base(message)
		{

		}

		public ServiceNotListeningException(string message, Exception inner) : base(message, inner)
		{

		}
	}
}
