/*
 * A Scene with nothing to fetch. It installs a no-op element loader and calls Load(true) straight
 * away in the constructor.
 */
using Imagine.Activities.Media;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.Media
{
    public class LocalScene : Scene
    {
        public LocalScene(string mediaName, IStateManager stateManager, ILogger logger ) : base(mediaName, stateManager, logger)
        {
            MediaElementLoader = new NoopMediaElementLoader();

            Load(true);
        }
    }
}
