/*
 * Runs a timed lights-out sequence when the habitat timers report running out of time while no
 * track is playing. OutOfTime only resets the timer and arms the flags. Update then switches the
 * scene, window and kick lights off and all three spotlights on. It turns the side spotlights off
 * after one second and the center one after two.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
	public class MazelCoasterLightingController : MonoBehaviour
	{
		/// <summary>
		/// Seconds after the sequence starts at which the side spotlights, then the center one, go
		/// dark.
		/// </summary>
		private const float OUTER_LIGHT_KILL = 1;
		private const float CENTER_LIGHT_KILL = 2;

		[Inject] private ITrackManager _trackManager;
		[Inject] public IHabitatTimers HabitatTimers { get; set; }

		public Light SceneLight;
		public Light WindowLight;
		public Light KickLight1;
		public Light KickLight2;

		public Light SpotlightCenter;
		public Light SpotlightLeft;
		public Light SpotlightRight;

		private float _timer;
		private bool _turnOnSpotlights;
		
		private bool _outerLightsOff;
		private bool _centerLightOff;
		private bool _killTheLights;

		public void Start()
		{
			HabitatTimers.OutOfTime += OutOfTime;
		}

		public void Update()
		{
			if (_killTheLights)
			{
				if (_turnOnSpotlights)
				{
					SceneLight.enabled = false;
					WindowLight.enabled = false;
					KickLight1.enabled = false;
					KickLight2.enabled = false;
					SpotlightCenter.enabled = true;
					SpotlightLeft.enabled = true;
					SpotlightRight.enabled = true;

					_turnOnSpotlights = false;
				}

				// Unscaled time keeps the sequence advancing even when Time.timeScale is 0, as
				// during a time-scale pause.
				_timer += Time.unscaledDeltaTime;

				if (_timer >= OUTER_LIGHT_KILL && !_outerLightsOff)
				{
					SpotlightLeft.enabled = false;
					SpotlightRight.enabled = false;

					_outerLightsOff = true;
				}

				if (_timer >= CENTER_LIGHT_KILL && !_centerLightOff)
				{
					// Clearing the flag here ends the sequence; later frames skip all of this
					// until OutOfTime arms it again.
					_killTheLights = false;
					SpotlightCenter.enabled = false;

					_centerLightOff = true;
				}
			}
		}

		private void OutOfTime()
		{
			// Only kill lights when not on a track
			if (_trackManager.IsPlaying)
				return;

			_outerLightsOff = false;
			_centerLightOff = false;
			_timer = 0;

			_killTheLights = true;
			_turnOnSpotlights = true;
		}
	}
}
