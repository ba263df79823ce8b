/*
 * Runs a timed lights-out sequence when the event bus raises its out-of-time event, advanced by
 * per-frame Update calls. OutOfTime resets the timer and flags and arms the sequence. The next
 * Update swaps the directional light for the three spotlights and plays a clip. After one second
 * of unscaled time the side spotlights go off, and after two the center one goes off and the
 * sequence ends. The constructor subscribes to the event and Dispose unsubscribes.
 */
using System;
using UnityEngine;

namespace Imagine.Mercury
{
	public class JungleHabitatLightingController : IDisposable, IMonoBehaviourHookReceiver
	{
		/// <summary>
		/// Seconds measured from the first Update after the event, not from the event itself.
		/// </summary>
		private const float OUTER_LIGHT_KILL = 1f;
		private const float CENTER_LIGHT_KILL = 2f;
		
		private IEventBus _eventBus;
		private IAssetLoader _assetLoader;

		private Light _directionalLight;
		private Light _spotlightCenter;
		private Light _spotlightLeft;
		private Light _spotlightRight;
		private AudioSource _audioSource;

		private float _timer;

		private bool _turnOnSpotlights;
		private bool _outerLightsOff;
		private bool _centerLightOff;
		private bool _killTheLights;

		public JungleHabitatLightingController(IEventBus eventBus,
												IAssetLoader assetLoader,
												Light directionalLight,
												Light spotlightCenter,
												Light spotlightLeft,
												Light spotlightRight,
												AudioSource audioSource)
		{
			_eventBus = eventBus;
			_assetLoader = assetLoader;

			_directionalLight = directionalLight;
			_spotlightCenter = spotlightCenter;
			_spotlightLeft = spotlightLeft;
			_spotlightRight = spotlightRight;
			_audioSource = audioSource;

			_timer = 0f;

			_eventBus.OnOutOfTime += OutOfTime;
		}

		public void Update()
		{
			if(_killTheLights)
			{
				// One-shot flag, so the swap and its clip happen only on the first frame of each
				// sequence.
				if(_turnOnSpotlights)
				{
					_directionalLight.enabled = false;
					
					_spotlightCenter.enabled = true;
					_spotlightLeft.enabled = true;
					_spotlightRight.enabled = true;

					_audioSource.PlayOneShot(_assetLoader.LightsOut3AudioClip);

					_turnOnSpotlights = false;
				}

				// Unscaled time keeps the sequence moving even when Time.timeScale is zero, as in
				// a paused game.
				_timer += Time.unscaledDeltaTime;

				if(_timer >= OUTER_LIGHT_KILL && !_outerLightsOff)
				{
					_spotlightLeft.enabled = false;
					_spotlightRight.enabled = false;

					_audioSource.PlayOneShot(_assetLoader.LightsOut1AudioClip);

					_outerLightsOff = true;
				}
				

				if(_timer >= CENTER_LIGHT_KILL && !_centerLightOff)
				{
					// Clearing this makes later Updates do nothing until the next event; the
					// directional light stays off.
					_killTheLights = false;

					_spotlightCenter.enabled = false;

					_audioSource.PlayOneShot(_assetLoader.LightsOut2AudioClip);

					_centerLightOff = true;
				}
			}
		}

		public void Dispose()
		{
			_eventBus.OnOutOfTime -= OutOfTime;
		}

		//Event Listeners
		private void OutOfTime(object sender, EventArgs e)
		{
			// Resetting everything lets the sequence replay each time the event fires, restarting
			// it even if one is in progress.
			_timer = 0f;
			_outerLightsOff = false;
			_centerLightOff = false;
			_killTheLights = true;
			_turnOnSpotlights = true;
		}

		//Mono Behavior Hook Methods
		public void OnClick(){}
		public void OnPress(){}
		public void OnRelease(){}
		public void OnMouseDrag(){}
		public void OnTriggerEnter(Collider other){}
		public void OnTriggerExit(Collider other){}
		public void OnTriggerStay(Collider other){}
		public void OnCollisionEnter(Collision collision){}
		public void OnCollisionExit(Collision collision){}
		public void OnCollisionStay(Collision collision){}
		public void OnDrawGizmosSelected(){}
	}
}
