using System;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury {
	public class Instantiator : IInstantiator {

		private DiContainer _container;

		public Instantiator (DiContainer container)
		{
			_container = container;
		}

		public GameObject Instantiate (GameObject gameObject)
		{
			GameObject instantiatedGameObject = UnityEngine.Object.Instantiate<GameObject> (gameObject);
			// Injection happens after Instantiate, so Awake sees no injected fields. Inactive
			// children are skipped by GetComponentsInChildren.
			InjectThese (instantiatedGameObject.GetComponentsInChildren<MonoBehaviour> ());
			return instantiatedGameObject;
		}

		public void Destroy (GameObject gameObject)
		{
			MonoBehaviour.Destroy (gameObject);
		}

		public T GetComponent<T> (GameObject go)
		{
			// Only MonoBehaviours are searched, and the first match wins. With no match it logs
			// and returns default.
			object[] component = go.GetComponents<MonoBehaviour> ();
			for (int i = 0; i < component.Length; i++) {
				if (component [i] is T) {
					return (T)component [i];
				}
			}
			Debug.LogWarning ("Unable to find Component of type " + typeof(T) + " attached to " + go.name);
			return default(T);
		}

		private void InjectThese(MonoBehaviour[] toInject)
		{
			for (int i = 0; i < toInject.Length; i++) {
				_container.Inject (toInject [i]);
			}
		}

	}
}
