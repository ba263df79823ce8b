using QuaviTix.Extensions;
using System;

namespace Imagine.Mercury
{
    /// <summary>
    /// Sends each shirt type choice to ShirtSelected subscribers as ShirtEventArgs.
    /// </summary>
    public class AvatarShirtPicker : IShirtPicker
    {
        public event EventHandler<ShirtEventArgs> ShirtSelected;

        #region IShirtPicker Implementation

        public void SelectShirt(ShirtType type)
        {
            ShirtSelected.RaiseEvent(this, new ShirtEventArgs(type));
        }

        #endregion
    }
}
