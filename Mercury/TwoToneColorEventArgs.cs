/*
 * Event data holding a Color and a TwoToneColorType, which defaults to None. Neither value can be
 * changed after construction.
 */
using System;
using UnityEngine;

namespace Imagine.Mercury
{
    public class TwoToneColorEventArgs : EventArgs
    {
        public TwoToneColorEventArgs(Color color, TwoToneColorType colorType = TwoToneColorType.None)
        {
            Color = color;
            ColorType = colorType;
        }

        public Color Color { get; private set; }
        public TwoToneColorType ColorType { get; private set; }
    }
}
