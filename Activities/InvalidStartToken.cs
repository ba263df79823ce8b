/*
 * Exception type for an invalid start token, with an optional message.
 */
using System;

namespace Imagine.Activities
{
    public class InvalidStartToken : Exception
    {
        public InvalidStartToken() { }
        public InvalidStartToken(string message)
            : base(message) { }
    }
}
