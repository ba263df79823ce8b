/*
 * Declares a string-keyed dictionary of audio with adders taking a media name, an optional key, an
 * AudioType (Unknown by default), a media set and a waitForDownload flag (true by default). The
 * TryAdd forms report success as a bool, and the target media set can be swapped.
 */
using Imagine.Interface.Enum;
using Imagine.Interface.Sprites;
using System.Collections.Generic;

namespace Imagine.Interface.Media
{
    public interface IAudioAssetManager : IDictionary<string, IAudio>
    {
        void Add(string key, string mediaName, AudioType type = AudioType.Unknown, IMediaSet mediaSet = null, bool waitForDownload=true);
        void Add(string mediaName, bool waitForDownload=true);
        void Add(string mediaName, AudioType type, bool waitForDownload=true);
        bool TryAdd(string mediaName, AudioType type = AudioType.Unknown, bool waitForDownload=true);
        bool TryAdd(string key, string mediaName, AudioType type = AudioType.Unknown, bool waitForDownload=true);
        void ChangeTargetMediaSet(IMediaSet newMediaSet);
    }
}
