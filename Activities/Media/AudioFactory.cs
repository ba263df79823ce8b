/*
 * Builds Audio objects and registers each one with the shared PauseManager, so it pauses and
 * resumes along with everything else. A Disposed handler takes the object out of the manager
 * again, so it stays registered only while it is alive.
 */
using System;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Media
{
    public class AudioFactory : IAudioFactory
    {
        private readonly PauseManager _pauseManager;
        private readonly MediaElementLoaderFactory _mediaElementLoaderFactory;

        public AudioFactory(PauseManager pauseManager, MediaElementLoaderFactory mediaElementLoaderFactory)
        {
            _pauseManager = pauseManager;
            _mediaElementLoaderFactory = mediaElementLoaderFactory;
        }

        /// <summary>
        /// Both Create overloads follow the same steps. They construct the audio, hook Disposed,
        /// then add it to the pause manager.
        /// </summary>
        public IAudio Create(IMediaSet mediaSet, string mediaName, AudioType audioType = AudioType.Unknown, AudioRequirement requirement = AudioRequirement.Required)
        {
            var audio = new Audio(_mediaElementLoaderFactory, mediaSet, mediaName, audioType, requirement);
            audio.Disposed += OnAudioDisposed;
            _pauseManager.Add(audio);
            return audio;
        }

        private void OnAudioDisposed(object sender, EventArgs eventArgs)
        {
            // Only senders that implement IPausable are removed. The handler then unsubscribes
            // itself, so the factory keeps no link to the disposed audio.
            var pausable = sender as IPausable;
            if (pausable != null)
            {
                _pauseManager.Remove(pausable);
                ((Audio)sender).Disposed -= OnAudioDisposed;
            }
        }

        public IAudio Create(ISoundChannel soundChannel, string mediaName = null)
        {
            var audio = new Audio(soundChannel, mediaName);
            audio.Disposed += OnAudioDisposed;
            _pauseManager.Add(audio);
            return audio;
        }
    }
}
