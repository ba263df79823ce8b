/*
 * Exception type with an empty and a message-taking constructor.
 */
using System;

namespace Imagine.Activities
{
	public class NetworkTimeout : Exception
	{
		public NetworkTimeout()
		{
		}

		public NetworkTimeout(string message)
			: base(message)
		{
		}
	}
}
