using System;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Options for a web call; they combine as bit flags. None is a plain call.
    /// </summary>
    [Flags]
    public enum CallFlags
    {
        None = 0,
        Cached = 1 << 0,
        DefaultCloudSettings = 1 << 1,
        DisableCache = 1 << 2,
        IgnoreAndCacheInvalidCertificate = 1 << 3,
        Interstitial = 1 << 4,
        LongTimeout = 1 << 5,
        ReadFallback = 1 << 6,
        RetryOnCloudNoConnection = 1 << 7,
        RetryOnError = 1 << 8,
        SelfCleanup = 1 << 9,
        ShortTimeout = 1 << 10,
        UnloadOnTimeout = 1 << 11,
        UsePrimary = 1 << 12,
        WatchProgress = 1 << 13,
        WriteFallback = 1 << 14,
        Retry = 1 << 15
    }
}
