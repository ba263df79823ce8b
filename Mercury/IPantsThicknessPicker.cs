/*
 * Selects a float pants thickness, reported through PantsThicknessSelected with FloatEventArgs.
 */
using System;

namespace Imagine.Mercury
{
    public interface IPantsThicknessPicker
    {
        event EventHandler<FloatEventArgs> PantsThicknessSelected;

        void SelectPantsThickness(float value);
    }
}
