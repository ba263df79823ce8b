/*
 * Factory that hands every loader it creates the same UnityComponentProvider received at
 * construction; each Create returns a new UnityResourceLoader.
 */
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    /// <summary>
    /// Unity Resource Loader creation factory
    /// </summary>
	public class UnityResourceLoaderFactory : IResourceLoaderFactory
	{
		private readonly UnityComponentProvider _componentProvider;

        public UnityResourceLoaderFactory(UnityComponentProvider componentProvider)
		{
			_componentProvider = componentProvider;
		}

		public IResourceLoader Create()
		{
			return new UnityResourceLoader(_componentProvider);
		}
	}
}
