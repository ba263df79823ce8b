using System;
using UnityEngine;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Carries the colour that was picked.
    /// </summary>
    public class ColorEventArgs : EventArgs
    {
        public ColorEventArgs(Color color)
        {
            Color = color;
        }

        public Color Color { get; private set; }
    }
}
