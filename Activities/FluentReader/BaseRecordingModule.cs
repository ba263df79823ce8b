/*
 * Adds recording support to the module base. Subclasses name a recording, and StoreAudioRecording
 * reads that recording's raw audio from the recording manager and queues it on the uploader.
 */
using System.Linq;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.UI;
using IRecordingInfo = Imagine.Interface.Framework.RecordingInfo;

namespace Imagine.Activities.FluentReader
{
    abstract class BaseRecordingModule : BaseMultiStateActivityModule
    {
        protected IRecordingManager _recordingManager;
        protected IRecordingsUploader _recordingUploader;
        public string RecordingName { get; set; }
        public bool SaveRecording { get; set; }

        protected BaseRecordingModule(IStateManager stateManager, IAudioManager audioManager, ITimeOutManager timeoutManager, INavBar navbar, IRecordingManager recordingManager, IRecordingsUploader recordingsUploader)
            : base(stateManager, audioManager, timeoutManager, navbar)
        {
            _recordingManager = recordingManager;
            _recordingUploader = recordingsUploader;
            RecordingName = "";
            SaveRecording = false;
        }

        protected void StoreAudioRecording()
        {
            StoreRecordings(new IRecordingInfo
            {
                RawAudioData = _recordingManager.GetRawAudioData(RecordingName),
                RecordingName = RecordingName
            });
        }

        /// <summary>
        /// Entries whose RawAudioData has length zero are dropped, and the uploader is called only
        /// if at least one entry remains; a zero-length recording therefore queues nothing.
        /// </summary>
        private void StoreRecordings(params IRecordingInfo[] recordingData)
        {
            if (recordingData.Length <= 0)
                return;
            var recordings = recordingData.Where(data => data.RawAudioData.Length > 0).ToList();
            if (recordings.Count > 0)
                _recordingUploader.QueueRecording(recordings.ToArray());
        }
    }
}
