/*
 * Exception type signalling an out-of-date client, with an optional message.
 */
using System;

namespace Imagine.Activities
{
    public class ClientOutOfDate : Exception
    {
        public ClientOutOfDate() { }
        public ClientOutOfDate(string message)
            : base(message) { }
    }
}
