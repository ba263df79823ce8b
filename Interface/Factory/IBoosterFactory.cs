/*
 * Creates a booster, receiving every factory and manager it needs as parameters, including the
 * IFactory bundle.
 */
using Imagine.Interface.Manager;
using Imagine.Interface.Media;

namespace Imagine.Interface.Factory
{
    public interface IBoosterFactory
    {
        IBooster Create(IMediaSetFactory mediaSetFactory, IStateManager stateManager, IRandomFactory randomFactory, IAudioManager audioManager, IFactory factory, IMediaElementLoaderFactory mediaElementLoaderFactory);
    }
}
