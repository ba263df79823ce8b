/*
 * A fruit source that the player clicks. When it is enabled, not depleted, and the launch node is
 * empty, a click spawns a draggable copy with 3D trigger physics and hides this source. The source
 * stays depleted once the copy is loaded; a dropped copy calls Reload instead. It starts out
 * depleted.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Activities.MouseTutorial
{
	public class ClickToLoad : MonoBehaviour, IEnable
	{
		[Inject]
		private LaunchNode _launchNode;

		[Inject]
		private Imagine.Interface.IInstantiator _instantiator;
	
		[Inject]
		private Camera _camera;

		private SpriteRenderer _sprite;

		public Launchable FruitToLoad;

		private bool _enabled;

		public bool IsDepleted { get; private set; }

		public void Start()
		{
			_sprite = GetComponent<SpriteRenderer>();

			Depleted();
		}

		public void OnMouseDown()
		{
			if (_enabled == false)
				return;

			if (IsDepleted || _launchNode.IsLoaded)
				return;

			// The copy inherits every component of this object. So the click handler and 2D
			// physics are stripped and replaced with a small kinematic trigger, which lets
			// FruitDrag's OnTriggerEnter hit the launch node.
			GameObject dragItem = Instantiate(gameObject);

			Destroy(dragItem.GetComponent<ClickToLoad>());
			FruitDrag drag = _instantiator.AddComponent<FruitDrag>(dragItem);		
			// Unlike the deferred Destroy above, immediate removal takes effect before the 3D
			// components are added below.
			DestroyImmediate(dragItem.GetComponent<BoxCollider2D>());
			DestroyImmediate(dragItem.GetComponent<Rigidbody2D>());

			SphereCollider collider = dragItem.AddComponent<SphereCollider>();
			collider.radius = 0.2f;
			collider.isTrigger = true;
			Rigidbody rigidbody = dragItem.AddComponent<Rigidbody>();
			rigidbody.isKinematic = true;
			dragItem.transform.position = new Vector3(transform.position.x, transform.position.y, 0);
		
			drag.Initialize(this, FruitToLoad, _camera);
			// Only a successful load depletes this source.
			drag.Loaded += Depleted;
		
			_sprite.enabled = false;
		}

		private void Depleted()
		{
			_sprite.enabled = false;
			IsDepleted = true;
		}

		public void Reload()
		{
			_sprite.enabled = true;
			IsDepleted = false;
		}

		public void Enable(bool enable)
		{
			_enabled = enable;
		}
	}
}
