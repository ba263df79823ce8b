/*
 * Start copies the inspector-assigned components into the interface fields and subscribes to
 * GameObjectSwapped. Each swap then passes the new object's Renderer shared material to
 * TwoTone.SetMaterial.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
	public class MaterialSwapper : MonoBehaviour
	{
		public TwoTone TwoToneInjection;
		public ITwoTone TwoTone;
		public SwappableGameObject SwappableGameObjectInjection;
		public ISwappableGameObject SwappableGameObject;
		
		public void Start()
		{
			TwoTone = TwoToneInjection;
			SwappableGameObject = SwappableGameObjectInjection;
			SwappableGameObject.GameObjectSwapped += SwapMaterial;
		}
		
		private void SwapMaterial()
		{
			TwoTone.SetMaterial(SwappableGameObject.GetGameObject().GetComponent<Renderer>().sharedMaterial);
		}
	}
}
