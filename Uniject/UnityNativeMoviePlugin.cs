using System;
using Imagine.Interface.Primitives;
using UnityEngine;
using Uniject.Impl;
using QuaviTix.Extensions;

namespace Uniject
{
    /// <summary>
    /// Plays a MovieTexture with its audio through an audio source and raises MovieInitialized once
    /// the first frame is shown and dimensions are known.
    /// </summary>
    public class UnityNativeMoviePlugin : ComponentBase, IMoviePlugin
    {
        private readonly IMovieTexture _movieTexture;
        private bool _playInitiated;
        private bool _isPaused;
        private readonly IAudioSource _audioSource;
        private int _count;
        private bool _initializeHasFired;
        private bool _fakePlayCalled;
        private bool _atFirstFrame;

        public event EventHandler<MovieInitializedEventArgs> MovieInitialized;
        public event EventHandler MoviePlayRequested;
        public event EventHandler MovieFinished;

        public UnityNativeMoviePlugin(GameObjectBase gameObject, IMovieTexture movieTexture) : base(gameObject)
        {
            _movieTexture = movieTexture;
            _audioSource = gameObject.Component<IAudioSource>();
            // The clip's ownership follows whether the movie is asset based.
            _audioSource.Clip = new UnityAudioClip(movieTexture.AudioClip, movieTexture.IsAssetBased);
        }

        public bool IsPlaying
        {
            get { return _movieTexture.IsPlaying && _initializeHasFired; }
        }

        public bool IsReadyToPlay
        {
            get { return _initializeHasFired; }
        }

        public IAudioClip AudioClip
        {
            get { return new UnityAudioClip(_movieTexture.AudioClip, false); }
        }

        public float Duration
        {
            get { return _movieTexture.Duration; }
        }

        public int Height
        {
            get { return _movieTexture.Height; }
        }

        public int Width
        {
            get { return _movieTexture.Width; }
        }

        protected override void Update()
        {

            // When this plugin receives an OGG or MP4 file, an inital call to Play() occurs automatically. Once MovieTexture's "isReady" method indicates it is ready,
            // we can call stop() and Play() to circumvent this. After we do that, we need to peform and inital Play() which sends the texture to the GPU (which is necessary
            // to get access to playble dimentions)             
            if (!_atFirstFrame && !_fakePlayCalled && _movieTexture.IsReadyToPlay)
            {
                _movieTexture.Stop();
                _movieTexture.Play();
                _fakePlayCalled = true;
            } if (!_atFirstFrame && _fakePlayCalled && _movieTexture.IsPlaying)
            {
                // After ten more frames of playing, the movie is paused on its first frame and
                // initialization fires exactly once.
                if (_count < 11)
                {
                    _count++;
                    if (_count > 10) // Play was called noteably 10 frames ago and we are still playing -- MUST be codec issue
                    {
                        _movieTexture.Pause();
                        _atFirstFrame = true;
                        _count = 0;
                        MovieInitialized.RaiseEvent(this, new MovieInitializedEventArgs(_movieTexture, Width, Height));
                        _initializeHasFired = true;
                    }
                }
            }

            // A pause also stops the texture, so _isPaused keeps a pause or rewind from being
            // reported as the movie finishing.
            if (_playInitiated && !_movieTexture.IsPlaying && !_isPaused) // this will always fire on mac when Rewind is called. Thus, "isPaused" check
            {
                _playInitiated = false;
                MovieFinished.RaiseEvent(this, EventArgs.Empty);
            }
        }

        public void Rewind()
        {
            _isPaused = true;
            _movieTexture.Stop();
            _audioSource.Stop();
        }

        public void SetVolume(float volume)
        {
            // Audio source volume must stay within 0 to 1.
            _audioSource.Volume = volume.Clamp(0, 1);
        }

        public void Pause()
        {
            _isPaused = true;
            _movieTexture.Pause();
            _audioSource.Pause();
        }

        public void Resume()
        {
            _isPaused = false;
            _movieTexture.Play();
            _audioSource.Play();
        }

        public void Play()
        {
            _playInitiated = true;
            _isPaused = false;
            MoviePlayRequested.RaiseEvent(this, EventArgs.Empty);
            _movieTexture.Play();
            _audioSource.Play();
        }

        public void ResizeTexture(int width, int height, bool force)
        {

        }

        public override void Dispose()
        {
            if (_movieTexture != null)
            {
                _movieTexture.Dispose();
            }
            if (_audioSource.Clip != null)
            {
                _audioSource.Clip.Dispose();
            }
            base.Dispose();
        }
    }
}
