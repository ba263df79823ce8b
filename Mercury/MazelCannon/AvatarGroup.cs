/*
 * Moves the cannon group through Game's launch cycle. While the angle is being chosen the barrel
 * follows Game.LaunchAngle, and once launched the group scrolls left at Game.SpeedX until it
 * leaves view. Launch plays the fire sound and spawns a particle, and reset returns the group to
 * the position read at Start.
 */
using UnityEngine;
using Zenject;


namespace Imagine.Mercury.MazelCannon
{
    public class AvatarGroup : MonoBehaviour
    {
        [Inject]
        protected Game Game;
        public Vector3 StartPos;
        public Vector3 FiredPos;
        public Transform CannonBarrel;
        public AudioClip FireSound;
        private AudioSource _audio;
        public GameObject FireParticle;
        public Transform FireParticleNode;

        private void Start()
        {
            // StartPos is overwritten with the scene position, so any inspector value is ignored.
            StartPos = transform.position;
            Game.OnLaunch += OnLaunch;
            Game.OnReset += OnReset;
            _audio = gameObject.GetComponent<AudioSource>();
            if (_audio && FireSound)
            {
                _audio.clip = FireSound;
            }
        }

        public void FixedUpdate()
        {
            if (Game.State == GameState.LaunchAngle)
            {
                if (CannonBarrel)
                {
                    CannonBarrel.rotation = Quaternion.Euler(0f, 0f, Game.LaunchAngle);
                }
            }
            if (Game.State == GameState.Launched)
            {
                // Inside FixedUpdate, Time.deltaTime is the fixed step, so the group scrolls
                // SpeedX units per second.
                transform.position = new Vector3(transform.position.x - Game.SpeedX * Time.deltaTime, transform.position.y, transform.position.z);
                // Past x = -80 the group is switched off; OnReset reactivates it.
                if (transform.position.x < -80f)
                {
                    gameObject.SetActive(false);
                }
            }
        }

        public void OnLaunch()
        {
            Game.PlaySFX(FireSound);
            GameObject g = (GameObject)GameObject.Instantiate(FireParticle, FireParticleNode.position, Quaternion.identity);
            // Parented to the node so the effect moves with the scrolling group.
            g.transform.parent = FireParticleNode;
        }
        
        public void OnReset()
        {
            transform.position = StartPos;
            gameObject.SetActive(true);
        }

    }
}
