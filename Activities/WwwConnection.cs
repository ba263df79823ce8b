/*
 * Exception type with an empty and a message-taking constructor.
 */
using System;

namespace Imagine.Activities
{
	public class WwwConnection : Exception
    {
        public WwwConnection()
        {
        }

        public WwwConnection(string message)
            : base(message)
        {
        }
    }
}
