/*
 * Declares a disposable movie player with initialized, play-requested and finished events, play,
 * pause, resume and rewind, size and duration, and texture resizing with a force flag.
 */
using System;
using Uniject.Impl;
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IMoviePlugin : IDisposable
    {
        event EventHandler<MovieInitializedEventArgs> MovieInitialized;
        event EventHandler MoviePlayRequested;
        event EventHandler MovieFinished;
        bool IsPlaying { get; }
        bool IsReadyToPlay { get; }
        float Duration { get; }
        int Height { get; }
        int Width { get; }
        void Rewind();
        void Pause();
        void Resume();
        void Play();
        void ResizeTexture(int width, int height, bool force);
    }
}
