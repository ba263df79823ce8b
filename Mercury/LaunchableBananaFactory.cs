/*
 * Creates a throwable banana from a prefab. Each new banana is bound, through a MonoBehaviour
 * hook, to a DestroyIfOutOfBounds object that wraps that banana.
 */
using UnityEngine;
using Imagine.Interface.Mercury;
using Imagine.Mercury;
namespace Imagine.Mercury
{
	public class LaunchableBananaFactory : ILaunchableBananaFactory
	{
		private IAssetLoader _assetLoader;
		private IMonoBehaviourHookFactory _hookFactory;
		
		public LaunchableBananaFactory (IAssetLoader assetLoader, IMonoBehaviourHookFactory hookFactory)
		{
			_assetLoader = assetLoader;
			_hookFactory = hookFactory;
		}
		
		public GameObject Create ()
		{
			GameObject banana = GameObject.Instantiate(_assetLoader.ThrowableBananaPrefab) as GameObject;
			DestroyIfOutOfBounds destroyer = new DestroyIfOutOfBounds(banana);
			// The hook factory binds the destroyer to the banana that was just created.
			_hookFactory.Create (destroyer, banana);
			return banana;
		}
	}
}
