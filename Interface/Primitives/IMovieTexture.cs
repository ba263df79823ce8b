/*
 * A texture that plays a movie, with an audio clip, duration, playback state, and play, pause and
 * stop.
 */
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IMovieTexture : ITexture
    {
        bool IsAssetBased { get; }
        AudioClip AudioClip { get; }
        float Duration { get; }
        bool IsPlaying { get; }
        bool IsReadyToPlay { get; }
        void Pause();
        void Play();
        void Stop();
    }
}
