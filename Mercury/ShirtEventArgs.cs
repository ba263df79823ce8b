/*
 * Event arguments that carry one shirt type, fixed at construction.
 */
using System;

namespace Imagine.Mercury
{
    public class ShirtEventArgs : EventArgs
    {
        public ShirtEventArgs(ShirtType type)
        {
            Type = type;
        }

        public ShirtType Type { get; private set; }
    }
}
