using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury {
	public class Instantiator : IInstantiator, Imagine.Interface.IInstantiator {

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

		/// <summary>
		/// Adds a component of type T to go and injects it, like the components of an
		/// instantiated prefab.
		/// </summary>
		public T AddComponent<T> (GameObject go)
		{
			Component component = go.AddComponent (typeof(T));
			_container.Inject (component);
			return (T)(object)component;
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

		/// <summary>
		/// Every MonoBehaviour on go that is a T, in component order; empty when none.
		/// </summary>
		public List<T> GetComponents<T> (GameObject go)
		{
			List<T> found = new List<T> ();
			object[] component = go.GetComponents<MonoBehaviour> ();
			for (int i = 0; i < component.Length; i++) {
				if (component [i] is T) {
					found.Add ((T)component [i]);
				}
			}
			return found;
		}

		private void InjectThese(MonoBehaviour[] toInject)
		{
			for (int i = 0; i < toInject.Length; i++) {
				_container.Inject (toInject [i]);
			}
		}

	}
}
