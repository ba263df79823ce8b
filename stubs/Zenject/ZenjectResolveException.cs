// Stand-in for the Zenject dependency-injection library: the error raised when a resolve fails.
using System;

namespace Zenject
{
    public class ZenjectResolveException : Exception
    {
        public ZenjectResolveException(string message)
            : base(message)
        {
        }

        public ZenjectResolveException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
