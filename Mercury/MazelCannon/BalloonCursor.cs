/*
 * Draws the balloon aiming cursor at the mouse while Game is Launched, and swaps to the inactive
 * sprite when no balloons remain. Explode plays its sound, hides the sprite and spawns an
 * explosion at the cursor. CameraScript calls SetPosition after moving the camera each frame.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
    public class BalloonCursor : MonoBehaviour
    {
        public SpriteRenderer CursorDisplay;
        public Sprite Active;
        public Sprite NotActive;
        public GameObject Explosion;
        private GameObject _instantiatedExplosion;
        private float _zDist;
        [Inject]
        private Game _game;
        private float _explosionTimer;
        private AudioSource _audio;

        public void Start()
        {
            // Camera-to-cursor depth, used as the z for ScreenToWorldPoint so the mouse maps onto
            // the cursor's own plane.
            _zDist = Mathf.Abs( Camera.main.transform.position.z - transform.position.z ); 
            _audio = GetComponent<AudioSource>();
            _game.OnReset += Reset;
        }

        private void Reset()
        {
            // Parks the cursor at y = -1000 until SetPosition moves it during a launch.
            transform.position = new Vector3( 0f, -1000f, 0f );
        }

        public void SetPosition(Camera camera)
        {
            if( _game.State == GameState.Launched )
            {
                if( _game.BalloonsRemaining > 0 )
                {
                    CursorDisplay.sprite = Active;
                }
                else
                {
                    CursorDisplay.sprite = NotActive;
                }
                // The sprite comes back only once the explosion reference reads null, which for a
                // Unity object includes after it has been destroyed.
                if( _instantiatedExplosion == null )
                {
                    CursorDisplay.gameObject.SetActive(true);
                }
                transform.position = camera.ScreenToWorldPoint( new Vector3( Input.mousePosition.x, Input.mousePosition.y, _zDist ) );
            }
        }

        public void Explode()
        {
            _audio.Play();    
            _explosionTimer = 0f;
            CursorDisplay.gameObject.SetActive(false);
            _instantiatedExplosion = (GameObject)GameObject.Instantiate( Explosion, transform.position, Quaternion.identity );
            // Parented to the cursor so the explosion follows the mouse.
            _instantiatedExplosion.transform.parent = transform;
        }
    }

}
