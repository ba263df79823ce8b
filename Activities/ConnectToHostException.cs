using System;

namespace Imagine.Activities
{
	/// <summary>
	/// This exception can be thrown when NetApp tries to connect on the first time.
	/// Usually, it means either the internet connection is broken or after getting the selected site's URL, NetApp still can't connect to it.
	/// </summary>
	public class ConnectToHostException : Exception
	{
		/// <summary>
		/// Raised when the first connection attempt fails; kept apart from NoNetworkConnection so
		/// callers can tell the two cases apart.
		/// </summary>
		public ConnectToHostException(string message) : base(message)
		{

		}

		public ConnectToHostException(string message, Exception inner) : base(message, inner)
		{

		}
	}
}
