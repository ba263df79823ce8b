/*
 * Wraps a Unity audio clip and tolerates a null clip: the numeric properties then return -1, Name
 * and GetData return null, and SetData does nothing. Dispose destroys the clip only when it was
 * not flagged as coming from an asset.
 */
using System;
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    public class UnityAudioClip : IAudioClip
    {
        private readonly AudioClip _audioClip;
        /// <summary>
        /// When true, the clip belongs to a loaded asset and Dispose leaves it alone.
        /// </summary>
        private readonly bool _assetBasedAudioClip;

        public UnityAudioClip(AudioClip audioClip, bool assetBasedAudioClip = false)
        {
            _audioClip = audioClip;
            _assetBasedAudioClip = assetBasedAudioClip;
        }

        public AudioClip InternalUnityObject { get { return _audioClip; } }

        public float[] GetData()
        {
            if (_audioClip != null)
            {
                // The interleaved buffer holds samples times channels values, so 44100 stereo
                // samples need 88200 floats.
                var dataArray = new float[_audioClip.samples * _audioClip.channels];
                _audioClip.GetData(dataArray, 0);
                return dataArray;
            }
            return null;
        }

        public int Samples { get { return _audioClip != null ? _audioClip.samples : -1; } }
        public int Channels { get { return _audioClip != null ? _audioClip.channels : -1; } }
        public int Frequency { get { return _audioClip != null ? _audioClip.frequency : -1; } }
        public float Length { get { return _audioClip != null ? _audioClip.length : -1; } }
        public bool IsReadyToPlay { get { return _audioClip != null && _audioClip.isReadyToPlay; } }

        public string Name { get { return _audioClip != null ? _audioClip.name : null; } set { _audioClip.name = value; } }

        public void SetData(float[] data, int offsetSamples)
        {
            if (_audioClip != null)
            {
                _audioClip.SetData(data, offsetSamples);
            }
        }

        public void Dispose()
        {
            if (_audioClip != null && !_assetBasedAudioClip)
            {
                UnityEngine.Object.Destroy(_audioClip);
            }
        }
    }
}
