/*
 * Implements the microphone by calling out to the host page through named external calls and
 * receiving the finished recording back as a base64 WAV data URL string. Start remembers the
 * recording name; SetRecordingData then decodes the WAV, stores its PCM bytes under that name and
 * builds a mono audio clip from them. Recordings stay in memory for the lifetime of the instance,
 * and GetRawBytes reads them back by name.
 */
using System;
using System.Collections.Generic;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
	public class NaClMicrophone : IMicrophone, IDisposable
	{
		private readonly IApplication _application;
		private readonly IAudioClipFactory _audioClipFactory;
		/// <summary>
		/// Maps each recording name to its PCM bytes; a later recording under the same name
		/// replaces the earlier one.
		/// </summary>
		private readonly Dictionary<string, byte[]> _recordings;
		private string _currentRecording;

		public NaClMicrophone(IApplication application, IAudioClipFactory audioClipFactory, IMicrophoneForwarder forwarder)
		{
			_application = application;
			_audioClipFactory = audioClipFactory;
			// Registers itself with the forwarder before asking the host to initialize the
			// microphone.
			forwarder.Microphone = this;
			_recordings = new Dictionary<string, byte[]>();
			_application.ExternalCall("initMicrophone");
		}

		public void Initialize()
		{
		}

		public event EventHandler RecordingReadyToPlay;

		public event EventHandler<AudioSampledEventArgs> VolumeLevelUpdated;

		public void Start(string recordingName)
		{
			_currentRecording = recordingName;
			_application.ExternalCall("startRecording");
		}

		public void Stop()
		{
			_application.ExternalCall("stopRecording");
		}

		/// <summary>
		/// Start must have run first, because the bytes are stored under _currentRecording and a
		/// null key makes the dictionary throw. The clip is built with 1 channel at the rate read
		/// from the WAV header.
		/// </summary>
		public void SetRecordingData(string blob)
		{
			int rate;
			byte[] bytes;
			GetSamplesFromBlob(blob, out rate, out bytes);
			if (!_recordings.ContainsKey(_currentRecording))
			{
				_recordings.Add(_currentRecording, bytes);
			}
			else
			{
            	_recordings[_currentRecording] = bytes;
			}
			Recording = _audioClipFactory.Create(bytes, 1, rate);
			if (RecordingReadyToPlay != null)
			{
				RecordingReadyToPlay(this, new EventArgs());
			}
		}

		/// <summary>
		/// Expects a data URL holding a canonical WAV file. The sample rate is read from bytes 24
		/// to 27 of the header, and everything after the 44-byte header is taken as sample data.
		/// For example, a 1000-byte WAV yields 956 sample bytes.
		/// </summary>
		private static void GetSamplesFromBlob(string blob, out int sampleRate, out byte[] samples)
		{
			const string kBase64 = "data:audio/wav;base64,";

			// Without the data URL prefix, or with an empty payload below, the result is no
			// samples at a rate of 44100.
			if (!blob.StartsWith(kBase64))
			{
				sampleRate = 44100;
				samples = new byte[] { };
				return;
			}

			byte[] wav = Convert.FromBase64String(blob.Substring(kBase64.Length));
			if (wav.Length == 0)
			{
				sampleRate = 44100;
				samples = new byte[] { };
				return;
			}
			// The sample rate of the audio (44.1kHz, 48kHz, etc)
			var rateBytes = new byte[4];
			Buffer.BlockCopy(wav, 24, rateBytes, 0, 4);
			sampleRate = BitConverter.ToInt32(rateBytes, 0);

			// Values written here are always 16 bit signed linear PCM little endian
			samples = new byte[wav.Length - 44];

			Buffer.BlockCopy(wav, 44, samples, 0, wav.Length - 44);
		}

		public IAudioClip Recording { get; private set; }

		public bool IsAuthorized
		{
			get
			{
				return true;
			}
		}

		public void AuthorizeMicrophone()
		{
		}

		/// <summary>
		/// Pretty useless method, but the interface needs it. 
		/// </summary>
		public void SetVolumeLevel(float volume)
		{
			VolumeLevelUpdated.RaiseEvent(this, new AudioSampledEventArgs(volume));
		}

		/// <summary>
		/// Throws KeyNotFoundException when no recording was stored under the given name.
		/// </summary>
		public byte[] GetRawBytes(string fixedRecordingName)
		{
			return _recordings[fixedRecordingName];
		}

		public void Dispose()
		{
			_application.ExternalCall("disposeMicrophone");
		}
	}
}
