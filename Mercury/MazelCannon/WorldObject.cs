/*
 * Moves a spawned scenery object left each frame while the game is launched, at the game's
 * horizontal speed scaled by SpeedMod. It keeps the object's height at its spawn height plus the
 * game's height differential, and spins it. Objects are reused by deactivating them: Hit plays an
 * optional sound first, and Recycle runs once x falls below -60.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
    public class WorldObject : MonoBehaviour
	{
		[Inject]
		protected Game Game;

		public float SpinXSpeed;
        public float SpinYSpeed;
        public AudioClip HitSound;

        public float SpeedMod = 1.0f;

		private float _initialHeight;

		public void Initiate()
		{
			gameObject.SetActive(false);
		}

		public virtual void Spawn(float x, float y)
		{
			transform.position = new Vector3(x, y, -.5f);
			_initialHeight = y;
			gameObject.SetActive(true);
		}

		public void Update()
		{
			if (Game.State != GameState.Launched) return;

			transform.position = new Vector3(transform.position.x - (Game.SpeedX * Time.deltaTime * SpeedMod), _initialHeight + Game.HeightDifferential, transform.position.z);
			transform.Rotate(SpinXSpeed * Time.deltaTime, SpinYSpeed * Time.deltaTime, 0);

            if(transform.position.x < -60)
            {
                Recycle();
            }
		}

		public virtual void Hit()
		{
            if (HitSound)
            {
                Debug.Log("Play the audio!");
                Game.PlaySFX (HitSound);
            }

			gameObject.SetActive(false);
		}

        public virtual void Recycle()
        {
            
            gameObject.SetActive(false);
        }
    }
}
