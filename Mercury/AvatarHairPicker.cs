/*
 * Sends each hair choice to HairSelected subscribers as HairEventArgs, which maps null to "none".
 */
using QuaviTix.Extensions;
using System;

namespace Imagine.Mercury
{
    public class AvatarHairPicker : IHairPicker
    {
        public event EventHandler<HairEventArgs> HairSelected;

        #region IHairPicker Implementation

        public void SelectHair(string type)
        {
            HairSelected.RaiseEvent(this, new HairEventArgs(type));
        }

        #endregion
    }
}
