using Imagine.Mercury;
using UnityEngine;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Base of the avatar customization buttons: a button is given the picker it selects with and
    /// the item it stands for.
    /// </summary>
    public abstract class AvatarCustomizationButton : MonoBehaviour
    {
        protected ItemData _data;

        public abstract void InjectPicker(AvatarCustomizationPicker picker);

        public virtual void Initialize(ItemData data)
        {
            _data = data;
        }
    }
}
