/*
 * Event arguments for a glasses choice. A null type becomes "none", the name the glasses list
 * treats as no glasses.
 */
using System;

namespace Imagine.Mercury
{
    public class GlassesEventArgs : EventArgs
    {
        public GlassesEventArgs(string type)
        {
            if (type == null)
                Name = "none";
            else
                Name = type;
        }

        public string Name { get; private set; }
    }
}
