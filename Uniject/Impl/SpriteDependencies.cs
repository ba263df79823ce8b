/*
 * Bundles the tweener and the logger with a resource loader that the constructor creates once from
 * the supplied factory. Each of the three can be replaced through its setter.
 */
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
  public class SpriteDependencies
  {
    public SpriteDependencies( IResourceLoaderFactory resourceLoaderFactory, ITweener iTweener, ILogger log )
    {
      Tween = iTweener;
      ResourceLoader = resourceLoaderFactory.Create();
      Log = log;
    }

    public ITweener Tween { get; set; }

    public IResourceLoader ResourceLoader { get; set; }

    public ILogger Log { get; set; }
  }
}
