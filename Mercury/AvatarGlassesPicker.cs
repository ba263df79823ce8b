/*
 * Sends each glasses choice to GlassesSelected subscribers as GlassesEventArgs, which changes null
 * into "none".
 */
using QuaviTix.Extensions;
using System;

namespace Imagine.Mercury
{
    public class AvatarGlassesPicker : IGlassesPicker
    {
        public event EventHandler<GlassesEventArgs> GlassesSelected;

        #region IGlassesPicker Implementation

        public void SelectGlasses(string type)
        {
            GlassesSelected.RaiseEvent(this, new GlassesEventArgs(type));
        }

        #endregion
    }
}
