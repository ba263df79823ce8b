/*
 * Disposes an object only when the reference is not null, so callers can skip their own null
 * check.
 */
using System;

namespace QuaviTix.Extensions
{
    public static class IDisposableExtensions
    {
        public static void SafeDispose(this IDisposable o)
        {
            if (o != null)
            {
                o.Dispose();
            }
        }
    }
}
