using Assets.Source.Framework.Components.Implementation;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Waits until a book page has finished reading its text aloud. Interrupting stops the page
    /// audio.
    /// </summary>
    public class PageReadWaitEvent : WaitEvent
    {
        private readonly Page _page;

        public PageReadWaitEvent(Page page)
        {
            _page = page;
        }

        public override bool IsFinished
        {
            get { return !_page.ReadingPage; }
        }

        public override void Interrupt()
        {
            _page.InterruptPageAudio();
        }
    }
}
