using System;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;

namespace Imagine.Interface.Sprites
{
    /// <summary>
    /// Base for the elements of a book page; wraps one visible sprite. An interactive element
    /// passes the sprite's presses to the Press*Handler methods with itself as the sender;
    /// PressedHandler raises Pressed. A non-interactive element is disabled once here, and Enable
    /// and Disable leave it that way.
    /// </summary>
    public abstract class PageElement : IDisposable
    {
        protected readonly Imagine.Activities.Activity Activity;
        private bool _disposed;

        protected PageElement(Imagine.Activities.Activity activity, ISprite visibleElement, bool interactive = false)
        {
            Activity = activity;
            VisibleElement = visibleElement;
            IsInteractive = interactive;
            // Captures the sprite's position at construction so scaling is measured against where
            // it started.
            InitialElementLocation = VisibleElement.Location;

            if (IsInteractive)
            {
                VisibleElement.PressBegan += OnPressBegan;
                VisibleElement.PressMoved += OnPressMoved;
                VisibleElement.PressEnded += OnPressEnded;
                VisibleElement.Pressed += OnPressed;
            }
            else
            {
                VisibleElement.Disable();
            }
        }

        public event EventHandler<PressEventArgs> Pressed;

        public ISprite VisibleElement { get; private set; }

        public bool IsInteractive { get; private set; }

        public Point InitialElementLocation { get; private set; }

        public bool Visible
        {
            get { return VisibleElement.Visible; }
            set { VisibleElement.Visible = value; }
        }

        public void Enable()
        {
            if (IsInteractive)
            {
                VisibleElement.Enable();
            }
        }

        public void Disable()
        {
            if (IsInteractive)
            {
                VisibleElement.Disable();
            }
        }

        /// <summary>
        /// Highlights the visible sprite, when it can be highlighted.
        /// </summary>
        public virtual void Highlight()
        {
            var highlightable = VisibleElement as IHighlightable;
            if (highlightable != null)
            {
                highlightable.Highlight();
            }
        }

        /// <summary>
        /// Takes the highlight off the visible sprite, when it can be highlighted.
        /// </summary>
        public virtual void Unhighlight()
        {
            var highlightable = VisibleElement as IHighlightable;
            if (highlightable != null)
            {
                highlightable.Unhighlight();
            }
        }

        public abstract void Scale(double scalar);

        public abstract WaitEvent ScaleTo(double scalar, int milliseconds, EaseType easeType);

        protected virtual void PressBeganHandler(object sender, PressEventArgs args)
        {
        }

        protected virtual void PressMovedHandler(object sender, PressEventArgs args)
        {
        }

        protected virtual void PressEndedHandler(object sender, PressEventArgs args)
        {
        }

        protected virtual void PressedHandler(object sender, PressEventArgs args)
        {
            var handler = Pressed;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        private void OnPressBegan(object sender, PressEventArgs args)
        {
            PressBeganHandler(this, args);
        }

        private void OnPressMoved(object sender, PressEventArgs args)
        {
            PressMovedHandler(this, args);
        }

        private void OnPressEnded(object sender, PressEventArgs args)
        {
            PressEndedHandler(this, args);
        }

        private void OnPressed(object sender, PressEventArgs args)
        {
            PressedHandler(this, args);
        }

        /// <summary>
        /// Lets go of the sprite's events and disposes the sprite. A second call does nothing.
        /// </summary>
        public virtual void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;

            if (IsInteractive)
            {
                VisibleElement.PressBegan -= OnPressBegan;
                VisibleElement.PressMoved -= OnPressMoved;
                VisibleElement.PressEnded -= OnPressEnded;
                VisibleElement.Pressed -= OnPressed;
            }
            Pressed = null;
            VisibleElement.Dispose();
        }
    }
}
