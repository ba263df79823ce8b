/*
 * Creates Booster objects from dependencies passed in on each call rather than held by the
 * factory. The factory keeps no state and forwards every argument, unchanged and in the same
 * order, to a new Booster.
 */
using Imagine.Activities;
using Imagine.Activities.Media;
using Imagine.Activities.Sprites;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Framework.Sprites.Factories
{
    public class BoosterFactory : IBoosterFactory
    {
        public IBooster Create(IMediaSetFactory mediaSetFactory, IStateManager stateManager, IRandomFactory randomFactory, IAudioManager audioManager, IFactory factory, IMediaElementLoaderFactory mediaElementLoaderFactory)
        {
            return new Booster(mediaSetFactory, stateManager, randomFactory, audioManager, factory, mediaElementLoaderFactory);
        }
    }
}
