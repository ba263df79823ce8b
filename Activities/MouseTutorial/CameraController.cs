/*
 * Moves the camera from its start pose to OutPosition and scales its orthographic size to match.
 * EaseOut starts a per-frame glide in Update, while JumpOut snaps straight to the end. Both rely
 * on the camera and start values captured in Start.
 */
using UnityEngine;

namespace Imagine.Activities.MouseTutorial
{
    public class CameraController : MonoBehaviour
	{
	    private bool _moving;
	    private Camera _camera;

	    public Transform OutPosition;
	    public float OutOrthographicSize;
	    private float _startOrthographicSize;
	    private Vector3 _startPosition;

        private void Start()
        {
            _camera = GetComponent<Camera>();
            _startOrthographicSize = _camera.orthographicSize;
            _startPosition = _camera.transform.position;
        }

        public void EaseOut()
	    {
	        _moving = true;
	    }

	    public void JumpOut()
	    {
	        transform.position = OutPosition.position;
            _camera.orthographicSize = OutOrthographicSize;
        }

        private void Update()
	    {
	        if (_moving)
	        {
	            // Each frame covers 5.5% of the remaining distance, so the glide slows as it nears
	            // the end and depends on frame rate.
	            transform.position = Vector3.Lerp(transform.position, OutPosition.position, 0.055f);

	            Vector3 posDiff = transform.position - _startPosition;
	            // This is the fraction of the path covered. For example, with the start at
	            // (0,0,0), OutPosition at (10,0,0) and the camera at (4,0,0), it gives 0.4, so the
	            // size moves 40% of the way toward OutOrthographicSize.
	            float camInterpolant = posDiff.magnitude / (OutPosition.position - _startPosition).magnitude;

	            _camera.orthographicSize = (OutOrthographicSize - _startOrthographicSize)*camInterpolant + _startOrthographicSize;
                
	            // The lerp never quite arrives, so at 99.9% the glide stops and JumpOut sets the
	            // exact end values.
	            if (camInterpolant > 0.999f)
	            {
	                _moving = false;
	                JumpOut();
	            }
	        }
	    }
	}
}
