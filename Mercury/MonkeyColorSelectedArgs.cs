using System;
using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// EventArguments passed to subscribers: the monkey fur color chosen or requested.
    /// </summary>
    public class MonkeyColorSelectedArgs : EventArgs
    {
        public Color Color;

        public MonkeyColorSelectedArgs(Color color)
        {
            this.Color = color;
        }
    }
}
