/*
 * Converts each recording's audio with the wave converter before handing the batch to the wrapped
 * server communication; every other call passes straight through. The converter's completion event
 * drives the work: StoreRecordingsAsync starts the first item, each completion stores the
 * converted bytes and starts the next, and the last completion forwards the whole array. The
 * batch, index and pending task are instance fields, so only one batch may be in progress per
 * instance.
 */
using System;
using QuaviTix.Tasks;
using Imagine.Interface;
using Imagine.Interface.Framework;
using Uniject;

namespace Imagine.Framework.ServerCommunication
{
    public class RecordingConversionDecorator : IServerCommunication
    {
        private readonly IServerCommunication _serverCommunication;
        private readonly IWaveConverter _waveConverter;
        private TaskCompletionSource<object> _tcs;
        private int _currentIndex;
        private RecordingInfo[] _recordingData;

        public RecordingConversionDecorator(IServerCommunication serverCommunication, IWaveConverter waveConverter)
        {
            if (serverCommunication == null)
                throw new ArgumentNullException("serverCommunication");
            if (waveConverter == null)
                throw new ArgumentNullException("waveConverter");

            _serverCommunication = serverCommunication;
            _waveConverter = waveConverter;
            // Subscribed once for the decorator's lifetime, so every conversion this converter
            // completes lands here, including ones started elsewhere.
            _waveConverter.ConversionComplete += OnConversionComplete;
        }

        public IServerCommunication DecoratedServerCommunication
        {
            get { return _serverCommunication; }
        }

        public Task StoreRecordingsAsync(RecordingInfo[] recordingData)
        {
            // An empty array throws IndexOutOfRangeException here before any task exists. A call
            // made while a batch is converting replaces that batch and leaves its task never
            // completed.
            _recordingData = recordingData;
            _tcs = new TaskCompletionSource<object>();
            _currentIndex = 0;
            _waveConverter.ConvertFromBytesAsync(_recordingData[_currentIndex].RawAudioData);
            return _tcs.Task;
        }

        private void OnConversionComplete(object sender, WaveConvertCompletedArgs args)
        {
            // Entries are updated in place, so the caller's array ends up holding the converted
            // audio, and Url is overwritten with the converter's Format value.
            _recordingData[_currentIndex].RawAudioData = args.Bytes;
            _recordingData[_currentIndex].Url = args.Format;
            if (_currentIndex == _recordingData.Length - 1)
            {
                _waveConverter.Reset();
                // The inner upload's task is not awaited, so the returned task completes as soon
                // as the last conversion finishes, and inner failures don't reach callers waiting
                // on it.
                _serverCommunication.StoreRecordingsAsync(_recordingData);
                _recordingData = null;
                // The result value is unused; the task only signals completion.
                _tcs.SetResult(false);
            }
            else
            {
                ++_currentIndex;
                _waveConverter.ConvertFromBytesAsync(_recordingData[_currentIndex].RawAudioData);
            }
        }

        #region Unmonitored Functions
        public void SaveActivityProgress(System.Collections.Generic.Dictionary<string, string> activitySavedData)
        {
            _serverCommunication.SaveActivityProgress(activitySavedData);
        }

        public Task<RequestResult> RequestActivityFromEngine()
        {
            return _serverCommunication.RequestActivityFromEngine();
        }

        public Task<RequestResult> SendActivityCompleted(ActivityEndedEventArgs activityEndedEventArgs)
        {
            return _serverCommunication.SendActivityCompleted(activityEndedEventArgs);
        }

        public Task TerminateSession(SessionEndingStatus sessionEndingStatus)
        {
            return _serverCommunication.TerminateSession(sessionEndingStatus);
        }

        public Task<SettingsRequestResult> GetSettingsBundle()
        {
            return _serverCommunication.GetSettingsBundle();
        }
        #endregion
    }
}
