/*
 * Exception whose parameterless form uses a default message; the other two pass the message, and
 * optionally an inner exception, through.
 */
using System;

namespace Imagine.Activities
{
	public class UnsupportedFeatureException : Exception
	{
		public UnsupportedFeatureException() : base("This feature is not supported.")
		{
		}
		
		public UnsupportedFeatureException(string message) : base(message)
		{
		}
		
		public UnsupportedFeatureException(string message, Exception inner) : base(message, inner)
		{
		}
	}	
}
