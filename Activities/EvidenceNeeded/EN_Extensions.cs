/*
 * Hides a sprite and, when it has one, its highlight sprite; a null sprite is left alone.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Activities.EvidenceNeeded
{
    public static class EN_Extensions
    {
        public static void Hide(this IGraphic sprite)
        {
            if (sprite == null) return;
            sprite.Visible = false;
            if (sprite.HighlightSprite == null) return;
            sprite.HighlightSprite.Visible = false;
        }
    }
}
