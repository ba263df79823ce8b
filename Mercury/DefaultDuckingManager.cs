/*
 * Lowers the volume of other audio for a set time. The constructor records every AudioSource in
 * the scene and its volume at that moment. DuckingOn scales each source except the chosen one to
 * 70% of its recorded volume. A timer then puts back the recorded volumes.
 */
using UnityEngine;
using System;
using QuaviTix;

namespace Imagine.Mercury {
	public class DefaultDuckingManager : IDuckingManager {
		private const float DUCKING_LEVEL = 0.7f;
		private ITimerFactory _timerFactory;
		private AudioSource[] _audioSources;
		private float[] _volumes;

		public DefaultDuckingManager(ITimerFactory timerFactory) {
			_timerFactory = timerFactory;
			// Only sources present at construction are ever ducked or restored.
			_audioSources = UnityEngine.Object.FindObjectsOfType<AudioSource>();
			_volumes = new float[_audioSources.Length];
			for(int i = 0; i < _audioSources.Length; i++) {
				_volumes[i] = _audioSources[i].volume;
			}
		}

		public void DuckingOn(AudioSource fullVolumeSource, float interval) {
			for(int i = 0; i < _audioSources.Length; i++) {
				if(_audioSources[i] != fullVolumeSource) {
					// Scaling uses the stored volume, not the current one, so a source recorded at
					// 0.5 drops to 0.35 even if it is ducked twice.
					_audioSources[i].volume = _volumes[i] * DUCKING_LEVEL;
				}
			}

			_timerFactory.Create(DuckingOff, interval, false, true);
		}

		/// <summary>
		/// Ducks every source, none kept at full volume.
		/// </summary>
		public void DuckingOn(float interval) {
			DuckingOn(null, interval);
		}

		private void DuckingOff() {
			for(int i = 0; i < _audioSources.Length; i++) {
				// Volume changes made after construction are overwritten by the recorded values
				// here.
				_audioSources[i].volume = _volumes[i];
			}
		}
	}
}
