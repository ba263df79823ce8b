/*
 * Declares a microphone that is initialized and authorized, records under a name, exposes the
 * recording as a clip, and raises ready-to-play and volume events.
 */
using System;
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IMicrophone
    {
        void Initialize();
        event EventHandler RecordingReadyToPlay;
        event EventHandler<AudioSampledEventArgs> VolumeLevelUpdated;
        void Start(string recordingName);
        void Stop();
        IAudioClip Recording { get; }
        bool IsAuthorized { get; }
        void AuthorizeMicrophone();
        void Dispose();
    }
}
