/*
 * Caching modes; Full is the default value, not Unknown, because it comes first.
 */
using System;

namespace Imagine.Interface.Enum
{
    public enum CachingMode
    {
        Full,
        CacheAsYouGo,
        Unknown,
        NoCaching,
        OnlyCacheAndDelete,
        Stream,
        PreCacheAll,
        LimitedCaching,
    }
}
