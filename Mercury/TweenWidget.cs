/*
 * Opens or closes one tweener whenever the bus reports a UI state change. It calls PlayForward if
 * the new state's name is in the given list and PlayReverse otherwise. Every change drives the
 * tweener one way or the other, even when it is already moving in that direction.
 */
using System;
using System.Collections.Generic;

namespace Imagine.Mercury
{
    // patch that prevents flickering caused by ngui triggering tweens as part of their state management
    public class TweenWidget : IDisposable
    {
        List<string> _myVisibleStates;
        IEventBus _eventBus;
        IUITweener _tweener;

        public TweenWidget(List<string> visibleStates, IEventBus eventBus, IUITweener tweener)
        {
            _myVisibleStates = visibleStates;
            _eventBus = eventBus;
            _tweener = tweener;

            _eventBus.OnUIStateChanged += UIStateChanged;
        }

        void UIStateChanged(object sender, EnumEventArgs e)
        {
            if (_myVisibleStates.Contains(e.EnumStringValue))
            {
                TweenOpen();
            }
            else
            {
                TweenClose();
            }
        }

        void TweenOpen()
        {
            _tweener.PlayForward();
        }

        void TweenClose()
        {
            _tweener.PlayReverse();
        }

        public void Dispose()
        {
            // Without this the bus keeps the handler, and through it this object and its tweener,
            // alive.
            _eventBus.OnUIStateChanged -= UIStateChanged;
        }
    }
}
