using System;

namespace Imagine.Activities
{
	/// <summary>
	/// This exception discriminates from ConnectToHostException.
	/// It can be thrown when the connection does not exist.
	/// </summary>
	public class NoNetworkConnection : Exception 
	{
		/// <summary>
		/// Default text used by the parameterless constructor.
		/// </summary>
		public const string ErrorMessage = "Network unavailable. Please connect to Wi-Fi or cellular network.";

		/// <summary>
		/// Signals that no connection exists at all, before any host is tried.
		/// </summary>
		public NoNetworkConnection() : base(ErrorMessage)
		{

		}

		public NoNetworkConnection(string message) : base(message)
		{
			
		}
	}
}
