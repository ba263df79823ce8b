
/*
 * Creates a resource loader through one parameterless method.
 */
namespace Imagine.Interface.Primitives
{
    public interface IResourceLoaderFactory
    {
        IResourceLoader Create();
    }
}
