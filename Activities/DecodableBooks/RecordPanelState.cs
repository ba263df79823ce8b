/*
 * Record panel states: default, recording, recording finished, or busy.
 */
namespace Imagine.Activities.DecodableBooks {
    public enum RecordPanelState {
        Default,
        Recording,
        RecordingFinished,
        Busy,
    }
}
