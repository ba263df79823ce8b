/*
 * Positions, layers and shows or hides a set of sprites in one step, then finishes toward
 * OnSpritesSetUp. Sprites are registered as downloads when assigned, so the base setup waits on
 * them if they are set before the module first runs.
 */
using System.Linq;
using QuaviTix;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.UI;
using Imagine.Interface.Factory;

namespace Imagine.Activities.FluentReader
{
    class SetupSpritesModule : BaseMultiStateActivityModule
    {
        private ISprite[] _sprites;
        public ISprite[] Sprites
        {
            get { return _sprites; }
            // Can be assigned only once. A later assignment throws while a non-null array is held,
            // but a null assignment leaves the property open, which is why the constructor's null
            // does not lock it.
            set
            {
                if (_sprites != null)
                    throw new System.InvalidOperationException(
                        "Cannot change Sprites after it has been set the first time.");
                _sprites = value;
                if (_sprites == null) return;
                foreach (var downloadable in _sprites.OfType<IDownloadable>())
                    AddDownloadable(downloadable);
            }
        }

        public Point[] SpriteLocations { get; set; }
        public int[] SpriteZIndicies { get; set; }
        public bool[] SpriteVisibilities { get; set; }
        public IActivityModule OnSpritesSetUp
        {
            get { return Connections["OnSpritesSetup"]; }
            set { Connections["OnSpritesSetup"] = value; }
        }

        public SetupSpritesModule(IStateManager stateManager, IAudioManager audioManager, ITimeOutManager timeoutManager, INavBar navbar) : base(stateManager, audioManager, timeoutManager, navbar)
        {
            Sprites = null;
            SpriteLocations = null;
            SpriteZIndicies = null;
            SpriteVisibilities = null;
        }

        protected override void InternalRun()
        {
            switch (_stateManager.Interaction)
            {
                case 0:
                    // A missing array becomes an empty one, which also locks the setter from then
                    // on.
                    if (Sprites == null) Sprites = new ISprite[0];
                    for (var i = 0; i < Sprites.Length; i++)
                    {
                        var sprite = Sprites[i];
                        // Each settings array is optional and may be shorter than Sprites; with
                        // three sprites and two locations, the third sprite keeps its current
                        // location.
                        if (SpriteLocations != null && i < SpriteLocations.Length)
                             sprite.Location = SpriteLocations[i];
                        if (SpriteZIndicies != null && i < SpriteZIndicies.Length)
                            sprite.ZIndex = SpriteZIndicies[i];
                        if (SpriteVisibilities != null && i < SpriteVisibilities.Length)
                            sprite.Visible = SpriteVisibilities[i];
                    }
                    break;
                case 1:
                    FinishModule(OnSpritesSetUp);
                    break;
                default:
                    _stateManager.RepeatInteraction();
                    break;
            }
        }
    }
}
