/*
 * Captures microphone audio into a clip and reports its loudness each frame. Start records up to
 * 120 seconds into a clip and also sets that clip on a muted audio source. Update plays that
 * source once the device position shows captured samples, then takes an RMS level from its output
 * and raises VolumeLevelUpdated every frame. Stop ends capture, replaces Recording with a copy
 * whose trailing zero samples are cut, and raises RecordingReadyToPlay. Initialize, when called
 * first, sets the sample rate from the default device's reported maximum.
 */
using System;
using UnityEngine;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using QuaviTix.Extensions;
using QuaviTix;

namespace Uniject.Impl
{
    public class UnityMicrophone : ComponentBase, IMicrophone
    {
        /// <summary>
        /// Window length for level analysis: each frame the RMS is taken over this many output
        /// samples.
        /// </summary>
        private const int SAMPLECOUNT = 1024;
        private readonly ILogger _logger;

        private string _microphoneName;
        private int _sampleRate = 44100;
        /// <summary>
        /// Last computed RMS level; it stays 0 until the audio source plays and AnalyzeSound runs,
        /// and it is sent again unchanged on frames where it is not recomputed.
        /// </summary>
        private float _rmsValue;

        private readonly float[] _samples;
        private readonly IAudioSource _audioSource;

        public event EventHandler RecordingReadyToPlay;
        public event EventHandler<AudioSampledEventArgs> VolumeLevelUpdated;

        public UnityMicrophone(GameObjectBase gameObject, ILogger logger)
            : base(gameObject)
        {
            _logger = logger;
            gameObject.Name = "MicrophoneController";
            _audioSource = gameObject.Component<IAudioSource>();
            // Muted so that playing the captured clip, which feeds the level analysis, makes no
            // sound.
            _audioSource.Mute = true;

            _samples = new float[SAMPLECOUNT];
        }

        public IAudioClip Recording { get; private set; }

        public bool IsAuthorized
        {
            get { return UnityEngine.Application.HasUserAuthorization(UserAuthorization.Microphone); }
        }

        public void AuthorizeMicrophone()
        {
            UnityEngine.Application.RequestUserAuthorization(UserAuthorization.Microphone);
        }

        public void Initialize()
        {
            if (UnityEngine.Microphone.devices.Length > 0)
            {
                // Null selects the default device, so capture here, in Start and in Update's
                // GetPosition all use the same device.
                _microphoneName = null;
                int minFreq;
                // Only the maximum frequency is kept as the sample rate; a reported maximum of 0
                // makes Start fall back to 44100.
                UnityEngine.Microphone.GetDeviceCaps(_microphoneName, out minFreq, out _sampleRate);
            }
        }

        public void Start(string recordingName)
        {
            // Generate a placeholder in case the microphone fails to start
            var fakeClip = AudioClip.Create("FakeRecording", 1, 1, 1, false, false);
            // With no devices the placeholder is used directly and no warning is logged; otherwise
            // recording is non-looping and limited to 120 seconds.
            AudioClip actualClip = UnityEngine.Microphone.devices.Length > 0
                ? UnityEngine.Microphone.Start(_microphoneName, false, 120, (_sampleRate == 0) ? 44100 : _sampleRate)
                : fakeClip;

            // A null from Microphone.Start means capture did not begin, so the one-sample clip
            // stands in and later calls still have a clip to work on.
            if (actualClip == null)
            {
                _logger.WarnFormat("Microphone failed to start capturing audio. Using fake audioClip instead. Devices: {0}", string.Join(", ", UnityEngine.Microphone.devices));
                Recording = new UnityAudioClip(fakeClip, false);
            }
            else
            {
                Recording = new UnityAudioClip(actualClip, false);
            }
            // Update plays this clip once capture has advanced, and that playback is what
            // AnalyzeSound reads.
            _audioSource.Clip = Recording;
        }

        protected override void Update()
        {
            if (!_audioSource.IsPlaying)
            {
                var position = UnityEngine.Microphone.GetPosition(null);
                // GetPosition is the capture write position in samples; above 0 means data exists,
                // so playback for analysis starts only then.
                if (position > 0)
                {
                    _audioSource.Play();
                }
            }
            else
            {
                AnalyzeSound();
            }
            // Raised on every frame, even before capture starts, carrying the last RMS value.
            VolumeLevelUpdated.RaiseEvent(this, new AudioSampledEventArgs(_rmsValue));
            base.Update();
        }

        private void AnalyzeSound()
        {
            // Fills the buffer with the source's most recent output samples from channel 0.
            _audioSource.GetOutputData(_samples, 0);
            var smapleSum = 0.0f;
            for (int i = 0; i < SAMPLECOUNT; ++i)
            {
                // RMS over the window: with every sample at 0.5 the sum is 1024 × 0.25 = 256,
                // divided by 1024 gives 0.25, and the square root gives 0.5.
                smapleSum += UnityEngine.Mathf.Pow(_samples[i], 2);
            }
            _rmsValue = UnityEngine.Mathf.Sqrt(smapleSum / SAMPLECOUNT);
        }

        public void Stop()
        {
            // Capture is ended first so the data TrimSilence reads is final.
            UnityEngine.Microphone.End(_microphoneName);
            var originalRecording = Recording;
            // A threshold of 0 cuts only trailing exact-zero samples, such as unfilled space at
            // the end of the 120-second buffer when capture stopped early.
            Recording = TrimSilence(originalRecording, 0.0f);
            // Only the clip Start captured into is released; a second Stop must not release the
            // trimmed clip that RecordingReadyToPlay has already handed out.
            if (originalRecording == _audioSource.Clip)
            {
                originalRecording.Dispose();
            }
            // Raised only after Recording holds the trimmed clip, so handlers read the final
            // result.
            if (RecordingReadyToPlay != null)
            {
                RecordingReadyToPlay(this, new System.EventArgs());
            }
        }

        private IAudioClip TrimSilence(IAudioClip clip, float min)
        {
            var samples = clip.GetData();
            // Copies the samples into a list and rebuilds a new 2D, non-streaming clip with the
            // same channel count and frequency.
            return TrimSilence(new System.Collections.Generic.List<float>(samples), min, clip.Channels, clip.Frequency, false, false);
        }

        private IAudioClip TrimSilence(System.Collections.Generic.List<float> samples, float min, int channels, int hz, bool _3D = false, bool stream = false)
        {
            // Scans back from the last sample for one whose magnitude exceeds min, stopping at
            // index 0; the list is then cut from that index to the end.
            var i = samples.Count - 1;
            for (; i > 0; i--)
            {
                if (Mathf.Abs(samples[i]) > min)
                {
                    break;
                }
            }
            if (samples.Count > 0)
            {
                samples.RemoveRange(i, samples.Count - i);
            }
            // If everything was cut, one zero sample is added so AudioClip.Create gets a length of
            // at least 1.
            if (samples.Count < 1)
            {
                samples.Add(0);
            }

            // The returned wrapper holds a new clip owned by the caller; here it becomes Recording
            // and is released in Dispose.
            var clip = AudioClip.Create("TempClip", samples.Count, channels, hz, _3D, stream);
            var newClip = new UnityAudioClip(clip, false);
            newClip.SetData(samples.ToArray(), 0);

            return newClip;
        }

        public override void Dispose()
        {
            // Releases whichever clip Recording holds: the trimmed copy after Stop, otherwise the
            // captured or placeholder clip.
            if (Recording != null)
            {
                Recording.Dispose();
            }
            base.Dispose();
        }
    }
}
