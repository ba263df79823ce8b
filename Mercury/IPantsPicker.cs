/*
 * Selects pants by PantsType enum rather than string, and reports the choice through
 * PantsSelected.
 */
using System;

namespace Imagine.Mercury
{
    public interface IPantsPicker
    {
        event EventHandler<PantsEventArgs> PantsSelected;

        void SelectPants(PantsType type);
    }
}
