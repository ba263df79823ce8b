/*
 * Declares a playable sequence of PathInfo paths with start, pause, resume and stop, started and
 * ended events, a reset-after-each-path flag, and the distance from a point to the path.
 */
using QuaviTix;
using System;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace Imagine.Interface.Primitives
{
    public interface IPath
    {
        event EventHandler PathStarted;
        event EventHandler PathEnded;
        bool IsPlaying { get; }
        bool IsPaused { get; }
        bool ResetAfterEachPath { get; set; }
        void SetPathInfoSequence(PathInfo[] pathsInfo);
        void Start();
        void Pause();
        void Resume();
        void Stop();
        float GetDistanceToClosestPoint(Vector3 currentPosition);
    }
}
