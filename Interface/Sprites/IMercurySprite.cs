using System;
using UnityEngine;
using Imagine.Interface.Manager;
using QuaviTix;

namespace Imagine.Interface.Sprites
{
    public interface IMercurySprite
    {
        event EventHandler<PressEventArgs> Pressed;
        GameObject GameObject { get; }
        Point Location { get; set; }
        bool Visible { get; set; }
        /// <summary>
        /// Blinks the sprite between its normal and pressed tints until StopFlashing.
        /// </summary>
        void StartFlashing();
        void StopFlashing();
    }
}
