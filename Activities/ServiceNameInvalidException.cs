/*
 * Exception whose message is ErrorMessage with the server name appended directly, so "abc" gives
 * "The server name is incorrect.abc".
 */
using System;
namespace Imagine.Activities
{
	public class ServiceNameInvalidException : Exception
	{
		public const string ErrorMessage = "The server name is incorrect.";

		public ServiceNameInvalidException(string serverName) : base(ErrorMessage + serverName)
		{

		}

		public ServiceNameInvalidException(string serverName, Exception inner) : base (ErrorMessage + serverName, inner)
		{

		}
	}
}
