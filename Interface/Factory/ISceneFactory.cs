/*
 * Builds an IScene from the named media within a given media set.
 */
using Imagine.Interface.Media;

namespace Imagine.Interface.Factory
{
    public interface ISceneFactory
    {
        IScene Create(IMediaSet mediaSet, string mediaName);
    }
}
