using System.Collections.Generic;
using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// Makes the scene's audio sources and registers each with the audio source manager, so they
    /// pause and duck with the rest. A 2D source is made once per type and then handed out again;
    /// music and ambient start their looping clips from the asset loader when first made.
    /// </summary>
    public class AudioSourceFactory : IAudioSourceFactory
    {
        private readonly IAudioSourceManager _audioSourceManager;
        private readonly IAssetLoader _assetLoader;
        private readonly Dictionary<AudioSourceType, AudioSource> _sources2D = new Dictionary<AudioSourceType, AudioSource>();

        public AudioSourceFactory(IAudioSourceManager audioSourceManager, IAssetLoader assetLoader)
        {
            _audioSourceManager = audioSourceManager;
            _assetLoader = assetLoader;
        }

        /// <summary>
        /// Adds a fully 3D source to gameObject, so the sound comes from where the object is.
        /// </summary>
        public AudioSource Create3DAudioSource(GameObject gameObject)
        {
            AudioSource audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.spatialBlend = 1.0f;
            _audioSourceManager.RegisterAudioSource(audioSource, AudioSourceType.ThreeD);
            return audioSource;
        }

        public AudioSource Get2DAudioSource(AudioSourceType type)
        {
            AudioSource audioSource;
            if (_sources2D.TryGetValue(type, out audioSource))
            {
                return audioSource;
            }

            GameObject sourceObject = new GameObject(type + "AudioSource");
            audioSource = sourceObject.AddComponent<AudioSource>();
            audioSource.spatialBlend = 0.0f;
            _sources2D[type] = audioSource;
            _audioSourceManager.RegisterAudioSource(audioSource, type);

            // The scene asks for music and ambient only to have them playing.
            if (type == AudioSourceType.Music)
            {
                _audioSourceManager.MusicStart(_assetLoader.MusicAudioClip);
            }
            else if (type == AudioSourceType.Ambient)
            {
                _audioSourceManager.AmbientStart(_assetLoader.AmbientAudioClip);
            }

            return audioSource;
        }
    }
}
