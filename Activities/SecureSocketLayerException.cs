/*
 * Exception type whose only constructor takes the error message text.
 */
using System;

namespace Imagine.Activities
{
	public class SecureSocketLayerException : Exception
    {
        public SecureSocketLayerException(string error)
            : base(error)
        {

        }
    }
}
