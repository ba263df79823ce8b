/*
 * An IMicrophone that records nothing. It always reports itself authorized and at full volume,
 * leaves Recording unset, and its Stop only raises RecordingReadyToPlay.
 */
using System;
using Imagine.Interface.Primitives;
using QuaviTix.Extensions;


namespace Uniject.Impl
{
    public class NoopMicrophone : IMicrophone
    {
        public NoopMicrophone()
        {
        }

        public void Dispose ()
        {
        }

        public void Initialize()
        {
        }

        public void Start(string recordingName)
        {
        }

        public void Stop()
        {
            // Raised synchronously with empty arguments, even if Start was never called.
            if (RecordingReadyToPlay != null)
            {
                RecordingReadyToPlay(this, new EventArgs());
            }
        }


        public event EventHandler RecordingReadyToPlay;

        public event EventHandler<AudioSampledEventArgs> VolumeLevelUpdated;

        public IAudioClip Recording {get; private set;}

        public void FireVolumeLevelUpdated()
        {
            // Passes null event arguments, so handlers must not read them.
            VolumeLevelUpdated.RaiseEvent(this, null);
        }

        public bool IsAuthorized { get { return true; } }

        public void AuthorizeMicrophone()
        {
        }

        public float GetVolume()
        {
            return 1;
        }

    }
}
