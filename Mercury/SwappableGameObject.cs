/*
 * Holds a replaceable GameObject. Swapping calls Copy on the new object's transform with the old
 * one's transform, destroys the old object through the instantiator, stores the new one and raises
 * GameObjectSwapped. When there is nothing to replace, it logs a warning and still adopts the new
 * object and raises the event.
 */
using System;
using Imagine.Interface.Framework;
using QuaviTix.Extensions;
using Imagine.Mercury.Extensions;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
	public class SwappableGameObject : MonoBehaviour, ISwappableGameObject
	{
		[Inject] private ILogger _logger;
		[Inject] public IInstantiator Instantiator { get; set; }

		public GameObject GameObject;

		public GameObject GetGameObject()
		{
			return GameObject;
		}

		public Transform Node
		{
			get { return gameObject.transform; }
		}

		public void SwapGameObject(GameObject newGameObject)
		{
			if (GameObject != null)
			{
				newGameObject.transform.Copy(GameObject.transform);
				Instantiator.Destroy(GameObject);
			}
			else
			{
				_logger.Warning("Unable to find a GameObject to swap " + newGameObject.name + " with. This might be a problem!");
			}
			GameObject = newGameObject;
			GameObjectSwapped.RaiseAction();
		}

		public event Action GameObjectSwapped;
	}
}
