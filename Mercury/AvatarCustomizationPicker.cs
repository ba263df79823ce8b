using System;
using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// Base of the avatar pickers that buttons and toggles are given: a selection comes in as an
    /// item id, a color or a value, and each picker handles the kinds it cares about. What was
    /// selected goes out through Selected, with event args that say what kind of value it is.
    /// </summary>
    public abstract class AvatarCustomizationPicker : MonoBehaviour
    {
        public event EventHandler<EventArgs> Selected;

        public abstract void Select(int id);
        public abstract void Select(Color color);
        public abstract void Select(float value);

        /// <summary>
        /// Does nothing when no one listens.
        /// </summary>
        protected void RaiseSelected(object sender, EventArgs e)
        {
            var handler = Selected;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
