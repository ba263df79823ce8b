/*
 * Manages audio recordings by name and can be paused: start one, check it exists, play it, remove
 * it, read its raw data or get a playback wait event. It also checks microphone permission or
 * requests it through a wait event.
 */
using Imagine.Interface.Event;
using Imagine.Interface.Framework;

namespace Imagine.Interface.Manager
{
    public interface IRecordingManager : IPausable
    {
        bool Contains(string recordingName);
        byte[] GetRawAudioData(string recordingName);
        WaitEvent GetRecordingPlaybackWaitEvent(string recordingName);
        bool HasPermission();
        AudioWaitEvent PlayRecording(string recordingName);
        void Remove(string recordingName);
        MicrophoneAuthorizationWaitEvent RequestPermission();
        void Start(string recordingName);
    }
}
