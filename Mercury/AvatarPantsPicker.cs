/*
 * Sends each pants type choice to PantsSelected subscribers as PantsEventArgs.
 */
using QuaviTix.Extensions;
using System;

namespace Imagine.Mercury
{
    public class AvatarPantsPicker : IPantsPicker
    {
        public event EventHandler<PantsEventArgs> PantsSelected;


        #region IPantsPicker Implementation

        public void SelectPants(PantsType type)
        {
            PantsSelected.RaiseEvent(this, new PantsEventArgs(type));
        }

        #endregion
    }
}
