/*
 * Disposes a caller-supplied set of sprites, then hands control to whichever module is connected
 * as OnSpritesDisposed. Work is staged by the state manager's interaction number: 0 disposes, 1
 * finishes, and anything else repeats.
 */
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.FluentReader
{
    using Interface.UI;
    using Imagine.Interface.Factory;

    class DisposeSpritesModule : BaseMultiStateActivityModule
    {
        public ISprite[] Sprites { get; set; }

        public IActivityModule OnSpritesDisposed
        {
            // Stored in the base Connections dictionary under a fixed key, so the getter and
            // setter must keep using the same string.
            get { return Connections["OnSpritesDisposed"]; }
            set { Connections["OnSpritesDisposed"] = value; }
        }

        public DisposeSpritesModule(IStateManager stateManager, IAudioManager audioManager, ITimeOutManager timeoutManager, INavBar navbar)
            : base(stateManager, audioManager, timeoutManager, navbar)
        {
        }

        protected override void InternalRun()
        {
            switch (_stateManager.Interaction)
            {
                // Dispose of the Sprites.
                case 0:
                    // A null Sprites array is skipped, which turns stage 0 into a no-op.
                    if (Sprites != null)
                    {
                        foreach (var sprite in Sprites)
                        {
                            sprite.Dispose();
                        }
                    }
                    break;

                // Finish
                case 1:
                    this.FinishModule(OnSpritesDisposed);
                    break;

                default:
                    // Any interaction number other than 0 or 1 repeats the current interaction
                    // instead of doing work.
                    _stateManager.RepeatInteraction();
                    break;
            }
        }
    }
}
