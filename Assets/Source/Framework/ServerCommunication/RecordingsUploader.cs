/*
 * Uploads audio recordings one at a time through an IServerCommunication. The queue, the
 * current-upload slot and the list of live uploaders are all static, so every instance shares them
 * under one lock. Constructing an instance or queuing recordings tries to start the next upload.
 * When an upload completes, the slot is cleared and the next upload starts, handed to the newest
 * live instance if this one has been disposed. Disposing stops an instance from starting uploads
 * but doesn't cancel one in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix.Tasks;
using Imagine.Framework.ServerCommunication;
using Imagine.Interface.Framework;
using Debug = UnityEngine.Debug;

namespace Assets.Source.Framework.ServerCommunication
{
    public class RecordingsUploader : IDisposable, IRecordingsUploader
    {
        private IServerCommunication _serverCommunication;
        /// <summary>
        /// Non-null while an upload is in flight; this single gate keeps uploads strictly
        /// sequential across all instances.
        /// </summary>
        protected static RecordingInfo CurrentlyBeingUploaded;
        protected static readonly object LockObject = new object();
        protected static readonly Queue<RecordingInfo> Recordings = new Queue<RecordingInfo>();
        private static readonly List<RecordingsUploader> LiveInstances = new List<RecordingsUploader>();

        public RecordingsUploader(IServerCommunication serverCommunication)
        {
            lock (LockObject)
            {
                _serverCommunication = serverCommunication;
                LiveInstances.Add(this);
            }
            
            // Starts any recordings queued before this instance existed, such as ones left after
            // every earlier instance was disposed.
            CheckIfWeShouldStartAnUpload();
        }

        public void QueueRecording(params RecordingInfo[] recordingInfos)
        {
            lock (LockObject)
            {
                foreach (var recordingInfo in recordingInfos)
                {
                    // The queue holds new RecordingInfo objects built from the caller's field
                    // values, not the caller's own objects.
                    Recordings.Enqueue(new RecordingInfo(recordingInfo.RawAudioData, recordingInfo.RecordingName, recordingInfo.Url));
                }
            }

            CheckIfWeShouldStartAnUpload();
        }

        private void CheckIfWeShouldStartAnUpload()
        {
            lock (LockObject)
            {
                // Disposed instances have a null server communication and never start an upload.
                if (CurrentlyBeingUploaded == null && _serverCommunication != null && Recordings.Any())
                {
                    CurrentlyBeingUploaded = Recordings.Dequeue();
                    SendRecording(CurrentlyBeingUploaded);
                }
            }
        }

        protected virtual void SendRecording(RecordingInfo recordingInfo)
        {
            // The continuation runs whether the upload succeeded or failed; the task's outcome
            // isn't inspected and the recording isn't requeued.
            _serverCommunication
                .StoreRecordingsAsync(new[] {recordingInfo})
                .ContinueWith(OnRecordingUploadComplete, TaskContinuationOptions.ExecuteSynchronously);
        }

        private void OnRecordingUploadComplete(Task task)
        {
            RecordingsUploader next;
            lock (LockObject)
            {
                CurrentlyBeingUploaded = null;
                // If this instance was disposed in the meantime, the most recently constructed
                // live instance keeps draining the queue. With none left, the queue waits for the
                // next constructor or QueueRecording call.
                next = _serverCommunication != null ? this : LiveInstances.LastOrDefault();
            }
            if (next != null)
                next.CheckIfWeShouldStartAnUpload();
        }

        public void Dispose()
        {
            lock (LockObject)
            {
                _serverCommunication = null;
                LiveInstances.Remove(this);
            }
        }
    }
}
