/*
 * Follow camera for the launch. Each LateUpdate it eases a zoom fraction toward Game's horizontal
 * speed as a share of MaxXSpeed, and sets depth between the two camera nodes (and orthographic
 * size if orthographic) from that fraction. While Launched it glides onto Target and then locks to
 * it. Reset returns it to its pre-launch position, and pausing freezes it.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
    public class CameraScript : MonoBehaviour, IPauseable
    {
        [Inject]
        private Game Game;
        [Inject]
        private IPauseableManager _pauseableManager;

        public Transform Target;
        public Transform CameraNode1;
        public Transform CameraNode2;
        private Vector3 _preLaunchPosition;
        private Vector3 _position1;
        private float _maxZoomDistance;
        private float _percentage;
        private Camera _camera;
        public BalloonCursor BalloonCursor;
        private bool _locked;
        private float _lerpRate;
        private bool _paused;

        public void Start()
        {
            _camera = GetComponent<Camera>();
            _pauseableManager.Register(this);
            Game.OnReset += Reset;
            _position1 = CameraNode1.position;
            // Full zoom range along z: a _percentage of 0 sits at CameraNode1's depth and 1 at
            // CameraNode2's.
            _maxZoomDistance = CameraNode2.position.z - CameraNode1.position.z;
            _preLaunchPosition = transform.position;
        }

        private void Reset()
        {
            transform.position = _preLaunchPosition;
            _locked = false;
            _lerpRate = .08f;
        }

        public void LateUpdate()
        {
            if (_paused)
            {
                return;
            }
            float _value = Mathf.Min(Mathf.Abs(Game.SpeedX / Game.MaxXSpeed), 1f);
            // Moves 4% of the remaining gap each frame, smoothing sudden speed changes such as
            // balloon pushes.
            _percentage = Mathf.Lerp(_percentage, _value, .04f);
            float distance = _maxZoomDistance * _percentage;
            float zPos = _position1.z + distance;
            float newXPos = transform.position.x;
            float newYPos = transform.position.y;

            if (Game.State == GameState.Launched && !_locked)
            {
                if (((Vector2)transform.position - (Vector2)Target.position).magnitude < 0.05f)
                {
                    _locked = true;
                }
                // Starting from 0.08 after Reset, the rate grows 0.01 per frame and reaches 1, an
                // exact jump to Target, after 92 frames, so the chase closes even on a fast
                // target.
                _lerpRate += 0.01f;
                newXPos = Mathf.Lerp(transform.position.x, Target.position.x, _lerpRate);
                newYPos = Mathf.Lerp(transform.position.y, Target.position.y, _lerpRate);

            }
            if (Game.State == GameState.Launched && _locked)
            {
                newXPos = Target.position.x;
                newYPos = Target.position.y;
            }
            transform.position = new Vector3(newXPos, newYPos, zPos);
            if (_camera.orthographic)
            {
                // Size runs from 10.5 at rest to 40 at a full speed fraction.
                _camera.orthographicSize = 29.5f * _percentage + 10.5f;
            }

            // Runs after the camera has moved so the cursor's screen-to-world mapping uses this
            // frame's camera.
            BalloonCursor.SetPosition(_camera);
        }

        public void Pause()
        {
            _paused = true;
        }

        public void Unpause()
        {
            _paused = false;
        }
    }
}
