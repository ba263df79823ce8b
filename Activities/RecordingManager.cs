/*
 * Records microphone audio under names prefixed with "Recording_", registers each finished
 * recording in the media set, and plays, lists, removes or exports it. It takes part in pausing
 * through the pause manager: Start sets the name and starts the microphone through the IPausable
 * hooks, a pause stops it at once, and a stop is delayed unless StopDelay has already passed since
 * Start. When the microphone has its own file access, raw bytes come from it; otherwise the
 * manager keeps each clip in a dictionary. RecordingReadyForPlaybackWaitEvent lets callers wait
 * until a recording appears in the media set.
 */
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using System;
using System.Collections.Generic;
using System.Linq;
using Uniject;
using Uniject.Impl;

namespace Imagine.Activities
{
    public class RecordingManager : IDisposable, IPausable, IRecordingManager
    {
        public const string RecordingPrefix = "Recording_";
        /// <summary>
        /// Used both as the minimum time after Start before a stop takes effect and as the delay
        /// for a stop that finds no pending timer.
        /// </summary>
        public const int StopDelay = 1000; // Time in milliseconds

        private readonly IAudioManager _audioManager;
        private readonly IPauseManager _pauseManager;
        private readonly IMediaSet _mediaSet;
        private readonly IMediaElementLoaderFactory _mediaElementLoaderFactory;
        private readonly IActivityTimerFactory _activityTimerFactory;
        private readonly ILogger _logger;
        private readonly IDateTime _dateTime;
        private readonly IMicrophone _microphone;

        /// <summary>
        /// Set by InitializeMic and read by OnStart and the ready handler, so it names whichever
        /// recording was started last.
        /// </summary>
        private string _currentRecordingName;
        /// <summary>
        /// Holds whether the recording can be finished (run <see cref="RecordingStop"/>).
        /// Acts as a flag because <see cref="RecordingStop"/> may be called directly.
        /// </summary>
        private bool _canStop;
        /// <summary>
        /// When recording, to stop abruptly is to stop short circuit the last sound. A delayed stop
        /// prevents this and also allows the audio enough time to "warm-up".
        /// </summary>
        private IActivityTimer _stopTimer;

        /// <summary>
        /// Created only when the microphone lacks file-system access; in that case its clips are
        /// the source of raw bytes.
        /// </summary>
        private readonly Dictionary<string, IAudioClip> _recordingAudioClips;
        private bool _disposed;

        public RecordingManager(IAudioManager audioManager, IPauseManager pauseManager, IMediaSet mediaSet, IMicrophone microphone,
            IMediaElementLoaderFactory mediaElementLoaderFactory, IActivityTimerFactory activityTimerFactory, ILogger logger, IDateTime dateTime)
        {
            _audioManager = audioManager;
            _pauseManager = pauseManager;
            // Registers with the pause manager so the IPausable members below take part in
            // pausing; Dispose unregisters it.
            _pauseManager.Add(this);
            _mediaSet = mediaSet;
            _mediaElementLoaderFactory = mediaElementLoaderFactory;
            _activityTimerFactory = activityTimerFactory;
            _logger = logger;
            _dateTime = dateTime;
            _microphone = microphone;
            if (!(_microphone is IMicWithFileSystemAccess))
            {
                _recordingAudioClips = new Dictionary<string, IAudioClip>();
            }
        }

        #region IPausable implementation
        bool IPausable.HasStartBeenCalled { get; set; }

        bool IPausable.HasOnStartedBeenCalled { get; set; }

        int IPausable.PauseCount { get; set; }

        bool IPausable.IsPaused
        {
            get { return ((IPausable)this).PauseCount > 0; }
        }

        bool IPausable.IsPlaying
        {
            get { return ((IPausable)this).HasStartBeenCalled && !((IPausable)this).IsPaused; }
        }

        void IPausable.OnStart()
        {
            _microphone.Start(_currentRecordingName);
        }

        void IPausable.OnStop()
        {
            // Three cases: if StopDelay has already passed since Start, stop at once; if the delay
            // timer is still running, add a stop to it so the microphone stops when it fires; if
            // there is no timer, start a new StopDelay timer that stops it.
            if (_canStop)
            {
                RecordingStop();
            }
            else if (_stopTimer != null)
            {
                _stopTimer.ActivityTimerEventHandler += (s, e) => RecordingStop();
            }
            else
            {
                _stopTimer = _activityTimerFactory.Create(StopDelay, (s, e) => RecordingStop(), false);
                _stopTimer.Start();
            }
        }

        void IPausable.OnPause()
        {
            // When paused destroy the recording
            RecordingStop();
        }

        void IPausable.OnResume()
        {
            return;
        }
        #endregion

        /// <summary>
        /// Start to record with the name being *Recording_recordingName*.
        /// </summary>
        /// <param name="recordingName">The name of the recording</param>
        public void Start(string recordingName)
        {
            // A second Start while recording is logged and ignored, leaving the current recording
            // untouched.
            if (((IPausable)this).IsPlaying)
            {
                _logger.Error("Trying to start a recording while already recording.");
                return;
            }

            // Without permission the microphone is never initialised or started, yet the timer
            // below still runs and later sets _canStop.
            if (_microphone.IsAuthorized)
            {
                InitializeMic(recordingName);
            }

            // This timer only marks that StopDelay has passed; OnStop may attach the actual stop
            // to it.
            _stopTimer = _activityTimerFactory.Create(StopDelay, (s, e) => _canStop = true, false);
            _stopTimer.Start();
        }

        private void InitializeMic(string recordingName)
        {
            _microphone.Initialize();
            // The ready handler unsubscribes itself after one recording, so each initialisation
            // handles at most one ready event.
            _microphone.RecordingReadyToPlay += MicrophoneOnRecordingReadyToPlay;

            _currentRecordingName = RecordingPrefix + recordingName;
            // The name is set before this call because OnStart reads it.
            PausableExtensions._internal_Start(this);
        }

        /// <summary>
        /// Returns whether there is a recording associated with the *Recording_recordingName*.
        /// </summary>
        /// <param name="recordingName">Recording name without the "Recording_" prefix</param>
        /// <returns>Whether there is a recording associated with the *Recording_recordingName*</returns>
        public bool Contains(string recordingName)
        {
            return _mediaSet.Audios.Any(k => k.Key.Name == RecordingPrefix + recordingName);
        }

        /// <summary>
        /// Remove the recording associated with the *Recording_recordingName* if it exists
        /// </summary>
        /// <param name="recordingName">Recording name without the "Recording_" prefix</param>
        public void Remove(string recordingName)
        {
            var recording = _mediaSet.Audios.FirstOrDefault(a => a.Key.Name == (RecordingPrefix + recordingName));
            // FirstOrDefault yields a default pair when nothing matches, so comparing with the
            // default detects a missing recording; removing a name that does not exist does
            // nothing.
            if (!recording.Equals(default(KeyValuePair<AudioLookup, AudioRecord>)))
            {
                _mediaElementLoaderFactory.Remove(recording.Value);
                _mediaSet.Audios.Remove(recording.Key);
                if (_recordingAudioClips != null)
                {
                    _recordingAudioClips.Remove(recording.Key.Name);
                }
            }
        }

        /// <summary>
        /// Play the *Recording_recordingName*. The recording needs to exist.
        /// </summary>
        /// <param name="recordingName">The name of the recording file</param>
        /// <returns><see cref="AudioWaitEvent"/> returned by the <see cref="IAudioManager"/></returns>
        public AudioWaitEvent PlayRecording(string recordingName)
        {
            return _audioManager.Play(RecordingPrefix + recordingName, AudioType.VoiceRecord, false);
        }

        public byte[] GetRawAudioData(string recordingName)
        {
            string fixedRecordingName = RecordingPrefix + recordingName;
            byte[] rawAudio;
            // Only recordings registered in the media set are read; any other name yields an empty
            // array and a warning.
            if (_mediaSet.Audios.Any(k => k.Key.Name == fixedRecordingName))
            {
                try
                {
                    var fsMic = _microphone as IMicWithFileSystemAccess;
                    if (fsMic != null)
                    {
                        rawAudio = fsMic.GetRawBytes(fixedRecordingName);
                    }
                    else
                    {
                        // Without file-system access the bytes come from the clip kept by the
                        // ready handler; a name that is in the media set but not in the dictionary
                        // throws KeyNotFoundException, which is caught below.
                        rawAudio = _recordingAudioClips[fixedRecordingName].GetWavBytes();
                    }
                }
                catch (KeyNotFoundException)
                {
                    _logger.Error("Can't find audio clip for recording: " + fixedRecordingName);
                    rawAudio = new byte[0];
                }
            }
            else
            {
                rawAudio = new byte[0];
                _logger.Warning("Requested raw data for a non-existent recording \"" + recordingName + "\"");
            }
            return rawAudio;
        }

        public MicrophoneAuthorizationWaitEvent RequestPermission()
        {
            // Authorisation is requested only when it is missing, but the wait event is returned
            // either way, so callers can always wait on it.
            if (!_microphone.IsAuthorized)
            {
                _microphone.AuthorizeMicrophone();
            }
            return new MicrophoneAuthorizationWaitEvent(_microphone, _dateTime);
        }

        /// <summary>
        /// Check if the user has given the permission to record
        /// </summary>
        /// <returns>true if the application can record</returns>
        public bool HasPermission()
        {
            return _microphone.IsAuthorized;
        }

        private void MicrophoneOnRecordingReadyToPlay(object sender, EventArgs eventArgs)
        {
            int length = 0;
            if (_microphone != null && _microphone.Recording != null)
            {
                // Length counts samples across all channels, e.g. 2 channels of 44100 samples give
                // 88200.
                length = _microphone.Recording.Channels * _microphone.Recording.Samples;
            }
           
            var record = new AudioRecord(0, _currentRecordingName, _currentRecordingName, length, null);

            if (_recordingAudioClips != null)
            {
                // just to be safe - dispose the old audio clip first
                if (_recordingAudioClips.ContainsKey(_currentRecordingName))
                {
                    _recordingAudioClips[_currentRecordingName].Dispose();
                    _recordingAudioClips[_currentRecordingName] = null;
                }
                // Replacing the stored clip means that re-recording a name keeps only the newest
                // clip.
                _recordingAudioClips[_currentRecordingName] = _microphone.Recording;
            }
            _mediaElementLoaderFactory.CreateRecording(record, _microphone.Recording);

            // A name already in the media set keeps its existing entry; only the new clip goes to
            // the loader factory.
            if (_mediaSet.Audios.All(k => k.Key.Name != _currentRecordingName))
            {
                var lookup = new AudioLookup(_currentRecordingName, null);
                _mediaSet.Audios.Add(lookup, record);
            }
            _microphone.RecordingReadyToPlay -= MicrophoneOnRecordingReadyToPlay;
        }

        public WaitEvent GetRecordingPlaybackWaitEvent(string recordingName)
        {
            // The wait finishes once the prefixed name appears in the media set, which the ready
            // handler brings about.
            return new RecordingReadyForPlaybackWaitEvent(_mediaSet, RecordingPrefix + recordingName);
        }

        private void RecordingStop()
        {
            // Clearing both fields means that a later OnStop without a new Start takes the branch
            // that creates a fresh delay timer.
            _microphone.Stop();
            _canStop = false;
            _stopTimer = null;
        }

        protected virtual void Dispose(bool disposing)
        {
            if(!_disposed)
            {
                // Unregistering from the pause manager runs on both paths, including the
                // finaliser; the timer, microphone and clips are disposed only through Dispose().
                _pauseManager.Remove(this);
                if (disposing)
                {
                    if (_stopTimer != null)
                    {
                        _stopTimer.Dispose();
                        _stopTimer = null;
                    }
                    _microphone.Dispose();
                    if (_recordingAudioClips != null)
                    {
                        foreach (var kvp in _recordingAudioClips)
                        {
                            kvp.Value.Dispose();
                        }
                        _recordingAudioClips.Clear();
                    }
                }
                _disposed = true;
            }
            
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~RecordingManager()
        {
            Dispose(false);
        }
    }


    /// <summary>
    /// Return a WaitEvent that will wait until the recording is available
    /// </summary>
    public class RecordingReadyForPlaybackWaitEvent : WaitEvent
    {
        IMediaSet _mediaSet;
        string _recordingName;

        public RecordingReadyForPlaybackWaitEvent(IMediaSet mediaSet, string recordingName)
        {
            _mediaSet = mediaSet;
            _recordingName = recordingName;
        }

        #region implemented abstract members of WaitEvent

        public override bool IsFinished
        {
            // The lookup is built with the same name and a null second argument, as the ready
            // handler does when it adds the entry.
            get { return _mediaSet.Audios.ContainsKey(new AudioLookup(_recordingName, null)); }
        }

        /// <summary>
        /// There is nothing to cancel, since this event only polls the media set.
        /// </summary>
        public override void Interrupt() { }
        #endregion
    } 
}
