/*
 * Declares an inactivity timer started with a millisecond interval (15000 by default) that can be
 * changed, restarted, stopped or faked, plus a teacher timeout screen at L2 by default.
 */
using System.Collections.Generic;
using System;
using Imagine.Interface.Enum;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Manager
{
    public interface ITimeOutManager
    {
        event EventHandler TimeOutScreenClicked;
        event EventHandler<TimedOutEventArgs> TimedOut;
        void ChangeInterval(int timeOutIntervalMs);
        void FakeTimeOut();
        List<IDownloadable> GetSpritesUsed();
        bool IsStarted();
        void Restart();
        void ShowTeacherTimeOutScreen(ContentLevel contentLevel = ContentLevel.L2);
        void Start(int timeOutIntervalMs = 15000);
        void Stop();
    }
}
