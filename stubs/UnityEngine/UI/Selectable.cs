// Stand-in for the game engine's UnityEngine.UI.Selectable and SpriteState: headless, written from the callers.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        public SpriteState spriteState { get; set; }

        internal bool IsInteractable()
        {
            return interactable;
        }
    }
}
