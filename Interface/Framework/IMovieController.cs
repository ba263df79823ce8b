/*
 * Engine-side movie control: set up a plugin with a texture and a URL or data, then play, pause,
 * resume or stop, with size and playback state.
 */
using System;
using Imagine.Interface.Primitives;

namespace Imagine.Interface.Framework
{
    public interface IMovieController : ISpriteController
    {
        /// <summary>
        /// Raised when playback is requested and when the movie finishes.
        /// </summary>
        event EventHandler MoviePlayRequested;
        event EventHandler MovieFinished;
        void InitializePlugin(IMovieTexture movieTexture, string url, byte[] data);
        void Play();
        void Resume();
        void Stop();
        void Pause();
        bool IsPlaying { get; }
        bool IsReadyToPlay { get; }
        TimeSpan Duration { get; }
        int Width { get; set; }
        int Height { get; set; }
        void Resize(int width, int height);
    }
}
