/*
 * Keeps audio sources registered by type and starts or clears the music and ambient clips, and
 * DuckingOn turns ducking on.
 */
using Imagine.Mercury;

using UnityEngine;

namespace Imagine.Mercury
{
	public interface IAudioSourceManager
	{
		void RegisterAudioSource(AudioSource audioSource, AudioSourceType type);
		void DuckingOn();
		void MusicStart(AudioClip music);
		void MusicClear();
		void AmbientStart(AudioClip ambient);
		void AmbientClear();
	}
}
