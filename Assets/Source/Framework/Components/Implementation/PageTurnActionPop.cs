/*
 * Switches pages at once with no animation. It shows the next page, hides the current page when
 * one is given, then raises PageTurned followed by PageTurning, both with the two page numbers.
 * The direction and the audio-interrupt flag are not used.
 */
using System;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using Imagine.Interface.Event;

namespace Assets.Source.Framework.Components.Implementation {
    public class PageTurnActionPop : IPageTurnAction {

        private IPage _currentPage;
        private IPage _nextPage;

        private EventHandler<PageTurnedEventArgs> _turned;
        public event EventHandler<PageTurnedEventArgs> PageTurned {
            add { _turned += value; }
            remove { _turned -= value; }
        }

        private EventHandler<PageTurnedEventArgs> _turning;
        public event EventHandler<PageTurnedEventArgs> PageTurning {
            add { _turning += value; }
            remove { _turning -= value; }
        }

        public PageTurnActionPop() {}

        public void TurnPage(PageTurnDirection turnDirection, IPage currentPage, IPage nextPage, bool interruptPageAudio) {
            _currentPage = currentPage;
            _nextPage = nextPage;
            nextPage.Visible = true;

            // Only the hide is skipped when there is no current page. The event arguments below
            // still read the current page's number.
            if (currentPage != null) {
                currentPage.Visible = false;
            }

            if (_turned != null) {
                _turned.RaiseEvent(this, new PageTurnedEventArgs(_currentPage.PageNumber, _nextPage.PageNumber));
            }
            if (_turning != null) {
                _turning.RaiseEvent(this, new PageTurnedEventArgs(_currentPage.PageNumber, _nextPage.PageNumber));
            }
        }
    }
}
