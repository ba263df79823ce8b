using Imagine.Mercury;
using UnityEngine;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Base of the avatar customization buttons the item button factory builds: a button is given
    /// the scene's picker and the item it stands for.
    /// </summary>
    public abstract class AvatarCustomizationButton : MonoBehaviour
    {
        protected ItemData _data;

        /// <summary>
        /// The buttons select through the pickers injected into them, so the one handed here has
        /// no part.
        /// </summary>
        public virtual void InjectPicker(AvatarCustomizationPicker picker)
        {
        }

        public virtual void Initialize(ItemData data)
        {
            _data = data;
        }
    }
}
