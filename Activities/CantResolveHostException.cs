using System;
namespace Imagine.Activities
{
	/// <summary>
	/// If we can not resolve the host from the DNS, this exception will be thrown.
	/// </summary>
	public class CantResolveHostException : Exception
	{
		/// <summary>
		/// Signals a host name that DNS could not resolve, as opposed to a host that refused the
		/// connection.
		/// </summary>
		public CantResolveHostException(string message) : base(message)
		{
			
		}
		
		public CantResolveHostException(string message, Exception inner) : base(message, inner)
		{
			
		}
	}
}
