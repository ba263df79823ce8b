/*
 * Exposes its list of sprites and can deactivate all text inputs or dispose of videos.
 */
using System.Collections.Generic;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Manager
{
    public interface ILayoutManager
    {
        List<ISprite> Sprites { get; }
        void DeactivateAllTextInputs();
        void DisposeVideos();
    }
}
