/*
 * Plays a timed fireworks show. DoCelebration sets a flag, and Update then adds up frame time
 * while the show is not paused. After 1.5 seconds it clears the flag and raises
 * FinishedCelebrating. Every 0.15 seconds a firework spawns with a 65% chance: a random sound and
 * a random effect prefab, placed at a random offset inside the Width by Height rectangle around
 * this object. Pausing is wired through the pause manager registration made in Start.
 */
using System;
using UnityEngine;
using Zenject;
using QuaviTix.Extensions;
using Imagine.Interface;

namespace Imagine.Mercury {
	public class FireworksCelebration : MonoBehaviour, ICelebration, IPauseable {
		[Inject]
		private IInstantiator _instantiator;
		[Inject]
		private IPauseableManager _pauseableManager;

		private const float CelebrationTime = 1.5f;
		private const float SpawnWaitTime = 0.15f;

		public float Width = 8f;
		public float Height = 4f;

		public AudioClip[] FireworkSFX;
		/// <summary>
		/// Both arrays must be non-empty, since a random index into an empty one throws.
		/// </summary>
		public GameObject[] FireworkEffects;

		public bool _celebrating = false;
		private float _celebrationTimer = 0f;
		private float _spawnTimer = 0f;

		public event Action FinishedCelebrating;

		private AudioSource _audio;

		public bool IsCelebrating {
			get { return _celebrating; }
		}

		private bool _paused;

		public void Start() {
			_audio = GetComponent<AudioSource>();

			_pauseableManager.Register(this);
		}

		public void Update() {
			if(_celebrating == false || _paused == true) {
				return;
			}

			_celebrationTimer += Time.deltaTime;
			// Over 1.5 seconds this gives about ten spawn checks, so roughly six or seven
			// fireworks on average.
			if(_celebrationTimer > CelebrationTime) {
				_celebrating = false;
				_celebrationTimer = 0f;

				FinishedCelebrating.RaiseAction();
			}

			_spawnTimer -= Time.deltaTime;

			if(ShouldSpwanFirework()){
				// The integer Range excludes its upper bound, so the index stays inside the array.
				int sfx = UnityEngine.Random.Range(0,FireworkSFX.Length);
				int effect = UnityEngine.Random.Range(0,FireworkEffects.Length);
				float x = UnityEngine.Random.Range(-Width,Width);
				float y = UnityEngine.Random.Range(-Height,Height);

				_audio.PlayOneShot(FireworkSFX[sfx]);

				GameObject go = _instantiator.Instantiate(FireworkEffects[effect]);
				go.transform.position = new Vector3(transform.position.x + x,transform.position.y + y, transform.position.z);
			}
		}

		private bool ShouldSpwanFirework() {
			if (_paused == true) {
				return false;
			}

			// The spawn timer starts at zero, so the first frame of a celebration already makes a
			// spawn check.
			if (_spawnTimer < 0f) {
				_spawnTimer = SpawnWaitTime;


				bool result = UnityEngine.Random.Range(0f, 1f) < 0.65f;
				
				return result;
			} else {
				return false;
			}
		}

		public void DoCelebration() {
			// Calling this during a running show does not restart the 1.5 second timer.
			_celebrating = true;
		}
		
		private void OnDrawGizmosSelected()
		{
			var position = transform.position;
			// The corners trace the same rectangle that Update picks spawn offsets from.
			var topLeft = new Vector3(position.x - Width, position.y + Height, position.z);
			var topRight = new Vector3(position.x + Width, position.y + Height, position.z);
			var bottomLeft = new Vector3(position.x - Width, position.y - Height, position.z);
			var bottomRight = new Vector3(position.x + Width, position.y - Height, position.z);

			Gizmos.DrawLine(topLeft, topRight);
			Gizmos.DrawLine(topLeft, bottomLeft);
			Gizmos.DrawLine(bottomLeft, bottomRight);
			Gizmos.DrawLine(topRight, bottomRight);
		}

		public void Pause() {
			_paused = true;
		}

		public void Unpause() {
			_paused = false;
		}
	}	
}
