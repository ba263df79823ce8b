using System;
using QuaviTix;

namespace Imagine.Interface.Manager
{
    /// <summary>
    /// One press, as the input manager hands it to its listeners and to the sprites under it. The
    /// sprite events write PressIsInside, PressLeft and PressEntered on the same object, and a
    /// listener sets Handled to stop later listeners from acting on it.
    /// </summary>
    public class PressEventArgs : EventArgs
    {
        public Point Point { get; set; }

        public SpritesUnderPoint SpritesUnderPoint { get; set; }

        public bool PressIsInside { get; set; }

        public bool PressLeft { get; set; }

        public bool PressEntered { get; set; }

        public bool Handled { get; set; }
    }
}
