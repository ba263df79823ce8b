/*
 * Shows a movie on a sprite-backed game object through a movie plugin. InitializePlugin must run
 * first. It creates the plugin from the factory and builds a textured plane sized to the movie
 * when the plugin reports initialization. It also re-raises the plugin's play-requested and
 * finished events with this controller as sender. Playback, duration and size members forward to
 * the plugin and need it to exist; only IsReadyToPlay and Resize check for null. Dispose releases
 * the plane and then the plugin, once.
 */
using System;
using Imagine.Interface.Primitives;
using UnityEngine;
using Imagine.Interface.Framework;
using QuaviTix.Extensions;
using Uniject.ActivityFramework;

namespace Uniject.Impl
{
    public class UnityMovieController : UnitySpriteController, IMovieController
    {
        /// <summary>
        /// Null until the plugin raises MovieInitialized.
        /// </summary>
        protected UnityMoviePlane _moviePlane;
        protected IMoviePlugin _moviePlugin;
        private readonly IMoviePluginFactory _moviePluginFactory;
        private bool _disposed;

        public UnityMovieController(GameObjectBase gameObject, IMoviePluginFactory moviePluginFactory, ITweener tweener, ILogger logger)
            : base(gameObject, tweener, logger)
        {
            _moviePluginFactory = moviePluginFactory;
        }

        public event EventHandler MoviePlayRequested;
        public event EventHandler MovieFinished;

        public virtual void InitializePlugin(IMovieTexture movieTexture, string url, byte[] data)
        {
            // The plugin and the plane both work on this controller's own game object.
            _moviePlugin = _moviePluginFactory.Create(GameObject, movieTexture, url, data);
            _moviePlugin.MovieInitialized += (sender, args) => {
                 // The plane is created only when the plugin reports the movie's width, height and
                 // texture, and is shown at once, since its constructor leaves it hidden.
                 _moviePlane = new UnityMoviePlane(GameObject, args.Width, args.Height, args.Texture);
                _moviePlane.Visible = true;
            };
            _moviePlugin.MoviePlayRequested += (sender, args) => MoviePlayRequested.RaiseEvent(this, args);

            _moviePlugin.MovieFinished += (sender, args) => MovieFinished.RaiseEvent(this, args);
        }

        /// <summary>
        /// Builds the mesh and renderer that display the movie texture on a game object, and
        /// releases that texture and game object in Dispose.
        /// </summary>
        public class UnityMoviePlane : IDisposable
        {
            private readonly GameObjectBase _gameObject;
            private readonly ITexture _texture;
            private IMeshRenderer _renderer;
            private bool _disposed;

            public UnityMoviePlane(GameObjectBase gameObject, int movieWidth, int movieHeight, ITexture texture)
            {
                _gameObject = gameObject;
                _texture = texture;

                CreateUnityComponentsToSupportATexture(movieWidth, movieHeight);
            }

            public bool Visible
            {
                get { return _renderer.Enabled; }
                set { _renderer.Enabled = value; }
            }

            private void CreateUnityComponentsToSupportATexture(int movieWidth, int movieHeight)
            {
                var meshFilter = _gameObject.Component<IMeshFilter>();
                meshFilter.GetUtilities().CreateMesh(movieWidth, movieHeight);

                _renderer = _gameObject.Component<IMeshRenderer>();
                _renderer.CastShadows = false;
                _renderer.ReceiveShadows = false;              

                // The alpha-blended particle shader draws the movie texture with its alpha.
                _renderer.Material.SetShader("Particles/Alpha Blended");
                _renderer.Material.MainTexture = _texture;

                // Kept hidden until the MovieInitialized handler sets it visible.
                Visible = false;
            }

            public void Resize(int width, int height)
            {
                // Resizes only the plane geometry; the controller's Resize also asks the plugin to
                // resize the texture.
                _gameObject.GetUtilities().ResizePlane(width, height);
            }

            public void Dispose()
            {
                // Guarded so the texture is disposed and the game object destroyed only once.
                if (!_disposed)
                {
                    _renderer.Enabled = false;
                    _texture.Dispose();
                    // Destroys the game object passed in, which InitializePlugin supplies as the
                    // controller's own, with no delay.
                    _gameObject.Destroy(0.0f);
                    _disposed = true;
                }
            }
        }

        public void Play()
        {
            // Rewinding the movie is required because it may already have been started by UnityMoviePlugin when detecting its youTube or ogg format. This rewind allows for support
            // of all formats. 
            _moviePlugin.Rewind();

            _moviePlugin.Play();
        }

        public void Resume()
        {
            _moviePlugin.Resume();
        }

        public void Stop()
        {
            _moviePlugin.Pause();
        }

        public void Pause()
        {
            _moviePlugin.Pause();
        }

        public bool IsPlaying
        {
            get { return _moviePlugin.IsPlaying; }
        }

        public bool IsReadyToPlay
        {
            // The only playback check that tolerates a missing plugin, so callers can poll it
            // before InitializePlugin.
            get { return _moviePlugin != null && _moviePlugin.IsReadyToPlay; }
        }

        public TimeSpan Duration
        {
            get
            {
                // Splits fractional seconds: 12.5 gives 12 seconds and (12.5 − 12) × 1000 = 500
                // milliseconds.
                var seconds = (int)_moviePlugin.Duration;
                var millis = (_moviePlugin.Duration - seconds) * 1000;
                return new TimeSpan(0, 0, 0, seconds, (int)millis);
            }
        }

        public int Width
        {
            get { return _moviePlugin.Width; }
            set {}
        }

        public int Height
        {
            get { return _moviePlugin.Height; }
            set {}
        }

        public void Resize(int width, int height)
        {
            // Each half is skipped while its object does not exist, so this may be called before
            // the plugin or plane is created.
            if (_moviePlane != null)
            {
                _moviePlane.Resize(width, height);
            }
            if (_moviePlugin != null)
            {
                _moviePlugin.ResizeTexture(width, height, true);
            }
        }

        public override void Dispose()
        {
            // Plane first, then plugin; base.Dispose runs on every call, while the flag keeps the
            // plane and plugin from being released twice.
            if (!_disposed)
            {
                if (_moviePlane != null)
                {
                    _moviePlane.Dispose();
                }
                if (_moviePlugin != null)
                {
                    _moviePlugin.Dispose();
                }
                _disposed = true;
            }

            base.Dispose();
        }

        /// <summary>
        /// Actual size comes from the plugin's movie dimensions rather than the sprite.
        /// </summary>
        public override float ActualWidth { get { return _moviePlugin.Width; } }
        public override float ActualHeight { get { return _moviePlugin.Height; } }
    }

    /// <summary>
    /// Carries the texture and pixel size the plugin reports once the movie can be displayed; the
    /// values are fixed at construction.
    /// </summary>
    public class MovieInitializedEventArgs : EventArgs
    {
        public MovieInitializedEventArgs(ITexture texture, int width, int height)
        {
            Texture = texture;
            Width = width;
            Height = height;
        }

        public ITexture Texture { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
    }
}
