/*
 * Wait event that finishes as soon as the given book reports downloaded; Interrupt does nothing.
 */
using Imagine.Interface.Components;
using Imagine.Interface.Event;

namespace Assets.Source.Framework.Components.Implementation
{
    public class CreateBookWaitEvent : WaitEvent
    {
        private readonly IBook _book;

        public CreateBookWaitEvent(IBook book)
        {
            _book = book;
        }

        public override bool IsFinished
        {
            get
            {
                if (_book.IsDownloaded) return true;
                return false;
            }
        }

        public override void Interrupt()
        {
        }
    }
}
