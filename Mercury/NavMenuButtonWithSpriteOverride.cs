/*
 * A menu button whose graphic can be switched to StateBSprite through the override sprite, and
 * back to its normal sprite when the override is cleared to null.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public class NavMenuButtonWithSpriteOverride : uNavMenuButton
    {
        public enum MazelCoasterNavMenuButtonState
        {
            A, B
        }

        [HideInInspector]
        public bool SpriteChanges;
        [HideInInspector]
        public Sprite StateASprite;
        [HideInInspector]
        public Sprite StateBSprite;

        public void SpriteOverride(bool overrideSprite)
        {
            _graphic.overrideSprite = overrideSprite ? StateBSprite : null;
        }
    }
}
