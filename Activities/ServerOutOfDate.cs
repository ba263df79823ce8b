/*
 * Exception type signalling an out-of-date server, with an optional message.
 */
using System;

namespace Imagine.Activities
{
    public class ServerOutOfDate : Exception
    {
        public ServerOutOfDate() { }
        public ServerOutOfDate(string message)
            : base(message) { }
    }
}
