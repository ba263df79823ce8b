/*
 * Pairs two button sprites at one location so that only one of them is shown and enabled at a
 * time, and swaps them each time the shown one is pressed. Each sprite's Pressed handler first
 * switches to the other sprite and then re-raises the press through this object's own Pressed
 * event, with this toggle as the sender. The stored z-index is the layer given to whichever sprite
 * is shown, while the hidden sprite sits at layer -1. Highlighting acts on the shown sprite only;
 * flashing and Location act on both.
 */
using System;
using QuaviTix;
using QuaviTix.Effects;
using QuaviTix.Extensions;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.SoundPlay
{
    public class ToggleButton : IHighlightable
    {
        private readonly IButtonSprite _inactiveButton;
        private readonly IButtonSprite _activeButton;

        private IButtonSprite _currentlyShowingButton;
        /// <summary>
        /// Layer handed to whichever sprite becomes visible on a swap. It stays 0 until ZIndex is
        /// set, so the first ShowInactiveButton call places the inactive sprite at layer 0.
        /// </summary>
        private int _zindex;

        public IButtonSprite CurrentlyShowingButton
        {
            get { return _currentlyShowingButton; }
        }

        public int Index { get; set; }

        public ToggleButton(IButtonSprite inactiveButton, IButtonSprite activeButton)
        {
            _inactiveButton = inactiveButton;
            _inactiveButton.Pressed += (sender, args) =>
            {
                ShowActiveButton();
                FirePressed(this, args);
            };

            _activeButton = activeButton;
            _activeButton.Pressed += (sender, args) =>
            {
                ShowInactiveButton();
                FirePressed(this, args);
            };

            // The toggle starts in the inactive state.
            ShowInactiveButton();
        }

        public int ZIndex
        {
            get { return _currentlyShowingButton.ZIndex; }
            set
            {
                // Only the shown sprite changes layer here. The hidden sprite stays at -1 and
                // takes _zindex when it is next shown.
                _currentlyShowingButton.ZIndex = value;
                _zindex = value;
            }
        }
        public Point Location
        {
            get { return _inactiveButton.Location; }
            set
            {
                _inactiveButton.Location = value;
                _activeButton.Location = value;
            }
        }

        public void Enable()
        {
            _inactiveButton.Enable();
            _activeButton.Enable();
        }

        public void Disable()
        {
            _inactiveButton.Disable();
            _activeButton.Disable();
        }

        public void ShowActiveButton()
        {
            // Hiding a sprite means layer -1 plus Disable, so the hidden sprite is put behind and
            // disabled.
            _inactiveButton.ZIndex = -1;
            _inactiveButton.Disable();

            _activeButton.ZIndex = _zindex;
            _activeButton.Enable();

            _currentlyShowingButton = _activeButton;
        }

        public void ShowInactiveButton()
        {
            _inactiveButton.ZIndex = _zindex;
            _inactiveButton.Enable();

            _activeButton.ZIndex = -1;
            _activeButton.Disable();

            _currentlyShowingButton = _inactiveButton;
        }

        private EventHandler<PressEventArgs> _pressed;
        public event EventHandler<PressEventArgs> Pressed
        {
            add { _pressed += value; }
            remove { _pressed -= value; }
        }

        public void FirePressed(object sender, PressEventArgs e)
        {
            _pressed.RaiseEvent(sender, e);
        }

        public IEffect HighlightEffect { get; set; }

        public bool IsHighlighted { get; set; }

        public bool IsFlashing { get; set; }

        /// <summary>
        /// Acts on the sprite shown at call time.
        /// </summary>
        public void _Highlight()
        {
            CurrentlyShowingButton.Highlight();
        }

        public void _Unhighlight()
        {
            CurrentlyShowingButton.Unhighlight();
        }

        public void AddToFlashManager()
        {
            // Both sprites flash, so flashing carries on after a swap.
            _activeButton.StartFlashing();
            _inactiveButton.StartFlashing();
        }

        public void RemoveFromFlashManager()
        {
            _activeButton.StopFlashing();
            _inactiveButton.StopFlashing();
        }
    }
}
