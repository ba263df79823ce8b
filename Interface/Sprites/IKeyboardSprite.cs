/*
 * An on-screen keyboard graphic that raises key press events and exposes each key as a button
 * sprite.
 */
using System;
using QuaviTix;

namespace Imagine.Interface.Sprites
{
    public interface IKeyboardSprite : IGraphic
    {
        event EventHandler<InputArgs> KeyPressBegan;
        event EventHandler<InputArgs> KeyPressed;
        void DisableButtons();
        IButtonSprite GetKeyButton(KeyCode letter);
        /// <summary>
        /// Every spacing and font argument has a default, so only the letter offset point must be
        /// given.
        /// </summary>
        void LayoutKeys( Point letterOffsetPoint, double startX = 41, double startY = 10, double hButtonSpacing = 63, double vButtonSpacing = 50, int fontsize = 24);
        void Scale(double scalar);
    }
}
