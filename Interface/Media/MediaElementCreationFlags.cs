using System;

namespace Imagine.Interface.Media
{
    /// <summary>
    /// What a media element loader creates once its data is loaded; they combine as bit flags.
    /// </summary>
    [Flags]
    public enum MediaElementCreationFlags
    {
        None = 0,
        LoadTexture = 1 << 0,
        LoadGameObject = 1 << 1,
        Audio = 1 << 2,
        LoadImmediately = 1 << 3
    }
}
