/*
 * Wraps a sprite as a book item: location, visibility and z-order are read from and written to the
 * sprite, while Enable and Disable only reach the sprite when the item was built as interactive.
 * Subclasses supply scaling and disposal. Callers that hold the item through the scalable
 * interface get a single wait event, which combines the list of wait events returned by the
 * subclass's ScaleTo.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;

namespace Assets.Source.Framework.Components.Implementation
{
    public abstract class BookItem : IDisposable, IBookItem, Imagine.Activities.Book.IScalable
    {
        protected BookItem(ISprite item, bool interactive = true)
        {
            Item = item;
            // Captured once from the sprite at construction, so later changes to Location leave
            // this value unchanged.
            InitialElementLocation = Item.Location;
            IsInteractive = interactive;
            // Enable and Disable both check IsInteractive, so an item disabled here is never
            // re-enabled through this class.
            if (!IsInteractive)
                Item.Disable();
        }

        public ISprite Item { get; private set; }

        public Point Location { get { return Item.Location; } set { Item.Location = value; } }

        public bool Visible { get { return Item.Visible; } set { Item.Visible = value; } }

        public bool IsInteractive { get; private set; }

        public Point InitialElementLocation { get; private set; }

        public int ZIndex { get { return Item.ZIndex; } set { Item.ZIndex = value; } }

        public void Enable()
        {
            if (IsInteractive)
                Item.Enable();
        }

        public void Disable()
        {
            if (IsInteractive)
                Item.Disable();
        }

        public abstract void Scale(double scalar);
        public abstract List<WaitEvent> ScaleTo(double scalar, int milliseconds, EaseType easeType);

        /// <summary>
        /// The scalable form returns one wait event, finished once every animation of the item is.
        /// </summary>
        WaitEvent Imagine.Activities.Book.IScalable.ScaleTo(double scalar, int milliseconds, EaseType easeType)
        {
            return new AllFinishedWaitEvent(ScaleTo(scalar, milliseconds, easeType));
        }

        /// <summary>
        /// IsFinished uses TrueForAll, so an empty list of animations counts as finished
        /// immediately; Interrupt forwards to every contained event.
        /// </summary>
        private class AllFinishedWaitEvent : WaitEvent
        {
            private readonly List<WaitEvent> _waitEvents;

            public AllFinishedWaitEvent(List<WaitEvent> waitEvents)
            {
                _waitEvents = waitEvents;
            }

            public override bool IsFinished
            {
                get { return _waitEvents.TrueForAll(waitEvent => waitEvent.IsFinished); }
            }

            public override void Interrupt()
            {
                _waitEvents.ForEach(waitEvent => waitEvent.Interrupt());
            }
        }

        public abstract void Dispose();
    }
}
