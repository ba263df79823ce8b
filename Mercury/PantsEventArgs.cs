/*
 * Event arguments that carry one pants type, fixed at construction.
 */
using System;

namespace Imagine.Mercury
{
    public class PantsEventArgs : EventArgs
    {
        public PantsEventArgs(PantsType type)
        {
            Type = type;
        }

        public PantsType Type { get; private set; }
    }
}
