/*
 * Pairs a string-keyed SelectHair entry point with a HairSelected event carrying HairEventArgs.
 */
using System;

namespace Imagine.Mercury
{
    public interface IHairPicker
    {
        event EventHandler<HairEventArgs> HairSelected;

        void SelectHair(string type);
    }
}
