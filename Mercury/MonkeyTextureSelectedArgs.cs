using System;
using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// EventArguments passed to subscribers: the monkey skin texture chosen or requested.
    /// </summary>
    public class MonkeyTextureSelectedArgs : EventArgs
    {
        public Texture2D Pattern;

        public MonkeyTextureSelectedArgs(Texture2D pattern)
        {
            this.Pattern = pattern;
        }
    }
}
