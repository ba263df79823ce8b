/*
 * Keeps audio objects under string keys, creating each through the audio factory from a default
 * media set or from one given per call. By default it registers each new audio's download with the
 * state manager so the state waits for it. ChangeTargetMediaSet affects only audio added
 * afterwards.
 */
using System.Collections.Generic;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Media
{
    public class AudioAssetManager : Dictionary<string, IAudio>, IAudioAssetManager
    {
        private readonly IAudioFactory _audioFactory;
        private readonly IStateManager _stateManager;
        private IMediaSet _mediaSet;

        public AudioAssetManager(IAudioFactory audioFactory, IStateManager stateManager, IMediaSet mediaSet)
        {
            _audioFactory = audioFactory;
            _stateManager = stateManager;
            _mediaSet = mediaSet;
        }

        public void Add(string key, string mediaName, AudioType type = AudioType.Unknown, IMediaSet mediaSet = null, bool waitForDownload=true)
        {
            //if media class is not the same - build from different media
            if (mediaSet != null)
                this[key] = _audioFactory.Create(mediaSet, mediaName, type);
            else
                this[key] = _audioFactory.Create(_mediaSet, mediaName, type);
            if (waitForDownload)
                _stateManager.WaitFor(this[key].Download());
        }

        public void Add(string mediaName, bool waitForDownload=true)
        {
            // The media name doubles as the key.
            Add(mediaName, mediaName, AudioType.Unknown, null, waitForDownload);
        }

        public void Add(string mediaName, AudioType type, bool waitForDownload=true)
        {
            Add(mediaName, mediaName, type, null, waitForDownload);
        }

        public bool TryAdd(string mediaName, AudioType type = AudioType.Unknown, bool waitForDownload=true)
        {
            return TryAdd(mediaName, mediaName, type, waitForDownload);
        }

        public bool TryAdd(string key, string mediaName, AudioType type = AudioType.Unknown, bool waitForDownload=true)
        {
            // An existing key is left untouched, and nothing is created or downloaded.
            if (ContainsKey(key)) return false;
            Add(key, mediaName, type, null, waitForDownload);
            return true;
        }
        public void ChangeTargetMediaSet(IMediaSet newMediaSet)
        {
            _mediaSet = newMediaSet;
        }
    }
}
