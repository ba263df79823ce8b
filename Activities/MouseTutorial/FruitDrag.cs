/*
 * Moves a dragged fruit copy with the mouse while the left button is held. After release, the copy
 * eases back to where it started; within 0.3 units it reloads its source and destroys itself.
 * Touching a LaunchNode instead loads the chosen fruit prefab, raises Loaded and destroys the
 * copy. Initialize must run before the first Update.
 */
using System;
using QuaviTix.Extensions;
using UnityEngine;

namespace Imagine.Activities.MouseTutorial
{
	public class FruitDrag : MonoBehaviour
	{
		public Camera _camera;

		private Vector3 _offset;
		private Vector3 _originalPosition;
	    private Quaternion _originalRotation;
	    private bool _released;

		private ClickToLoad _clickToLoad;

		private Launchable _fruitToLoad;

		public event Action Loaded;

		public void Initialize(ClickToLoad clickToLoad, Launchable fruitToLoad, Camera camera)
		{
			_clickToLoad = clickToLoad;
			_fruitToLoad = fruitToLoad;
			_camera = camera;
			// Keeps the grab offset so the fruit does not jump to the cursor.
			_offset = _camera.ScreenToWorldPoint(Input.mousePosition) - transform.position;
			_originalPosition = transform.position;
		    _originalRotation = transform.rotation;
		    transform.Rotate(new Vector3(0, 0, 1), 25f);
		}

		private void Update()
		{
			if (!Input.GetMouseButton(0))
			    _released = true;

			if (_released)
			{				
				// Each frame covers 20% of the remaining distance, so the copy slows as it nears
				// its origin.
				transform.position = Vector3.Lerp(transform.position, _originalPosition, 0.2f);
			    transform.rotation = Quaternion.Lerp(transform.rotation, _originalRotation, 0.2f);
				if ((transform.position - _originalPosition).magnitude < 0.3f)
				{
					_clickToLoad.Reload();
					Destroy(gameObject);
				}
			}
			else
				transform.position = _camera.ScreenToWorldPoint(Input.mousePosition) - _offset;
		}

		public void OnTriggerEnter(Collider other)
		{
			var launchNode = other.GetComponent<LaunchNode>();
			if (launchNode != null)
			{
				launchNode.Load(_fruitToLoad);
				Loaded.RaiseAction();
				Destroy(gameObject);
			}
		}
	}
}
