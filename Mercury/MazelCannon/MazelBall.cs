/*
 * The launched ball registers itself as the game's Mazel, stays hidden until launch and then
 * starts at LaunchNode. While launched, its y follows the game's height clamped to 0 through
 * MaxHeight. The gap between shown and true height is published for scenery to follow. It spins,
 * hits any world object it touches and plays ground hit sounds on request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
    public class MazelBall : MonoBehaviour
    {
        [Inject] Game _game;

        public Transform MazelVisual;

		public List<AudioClip> GroundHitSounds;
		public AudioSource Audio;

		public Transform LaunchNode;
		public float BounceXPenalty = 0.25f;
		public float BounceYPenalty = 0.5f;
        public int MaxHeight = 16;

        public void Start()
		{
			Audio = this.gameObject.GetComponent<AudioSource>();
			_game.Mazel = this;
			this.gameObject.SetActive(false);
			_game.OnLaunch += OnLaunch;
			_game.OnReset += OnReset;
        }

		public void OnLaunch()
		{
			this.gameObject.SetActive(true);
			this.gameObject.transform.position = LaunchNode.position;
		}
		public void OnReset()
		{
			this.gameObject.SetActive(false);
		}

        public void Update()
        {
			if (_game.State != GameState.Launched)
				return;

			var pos = this.transform.position;
			var height = Mathf.Max(0, _game.Height);
            height = Mathf.Min(height, MaxHeight);
			pos.y = height;
			this.transform.position = pos;

			// This is zero within range; above the cap it goes negative, e.g. height 20 with
			// MaxHeight 16 gives -4, which SimpleWorldObject adds to its y.
			_game.HeightDifferential = this.transform.position.y - _game.Height;

			MazelVisual.transform.Rotate(0, 0, -360 * Time.deltaTime);
        }
        
        public void OnTriggerEnter2D(Collider2D c)
		{
			var wo = c.GetComponent<WorldObject>();
			if (wo != null)
				wo.Hit();
		}

		public void PlayGroundHit()
		{
            // A clip that is still playing is not interrupted, so rapid ground hits produce a
            // single sound.
            if (Audio.isPlaying)
                return;
            
			Audio.clip = GroundHitSounds[UnityEngine.Random.Range(0, GroundHitSounds.Count)];
			// Pitch varies randomly from 0.75 to 1.25 so repeated hits sound different.
			Audio.pitch = 0.75f + UnityEngine.Random.Range(0.0f, 0.5f);
			Audio.Play();
			
		}
    }
}
