/*
 * Plays the background clip at volume 0.2 and registers with the pause manager so the music pauses
 * and resumes along with other pauseables. DuckingOn lowers the volume for an interval, after
 * which a timer restores it.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
	public class AvatarCustomizationAudioManager : MonoBehaviour, IDuckingManager, IPauseable
	{
		private const float BACKROUND_MUSIC_VOLUME = 0.2f;
		private const float DUCKING_LEVEL = 0.7f;

		[Inject]
		private ITimerFactory _timerFactory;

		[Inject]
		private IPauseableManager _pauseableManager;

		public AudioSource BackgroundMusicAudioSource;
		public AudioClip BackgroundMusicAudioClip;

		public void Start ()
		{
			_pauseableManager.Register (this);

			BackgroundMusicAudioSource.clip = BackgroundMusicAudioClip;
			BackgroundMusicAudioSource.volume = BACKROUND_MUSIC_VOLUME;
			BackgroundMusicAudioSource.Play ();
		}

		public void DuckingOn (float interval)
		{
			// 0.2 × 0.7 gives 0.14 while ducked; each call makes its own timer, so overlapping
			// calls restore full volume when the earliest one expires.
			BackgroundMusicAudioSource.volume = BACKROUND_MUSIC_VOLUME * DUCKING_LEVEL;
			_timerFactory.Create (DuckingOff, interval, false, true);
		}

		public void DuckingOff ()
		{
			BackgroundMusicAudioSource.volume = BACKROUND_MUSIC_VOLUME;
		}

		public void Pause ()
		{
			// Pause keeps the playback position, so UnPause continues the clip where it stopped.
			BackgroundMusicAudioSource.Pause ();
		}

		public void Unpause ()
		{
			BackgroundMusicAudioSource.UnPause ();
		}
	}
}
