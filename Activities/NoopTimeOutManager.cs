/*
 * Acts as a timeout manager that never starts or fires. Lifecycle calls are ignored, IsStarted
 * stays false and neither event is raised. Its only state is a sprite list, created empty the
 * first time it is requested.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities
{
    public class NoopTimeOutManager : ITimeOutManager,ISpritesUsed
    {
        private List<IDownloadable> _spritesUsed;

        public NoopTimeOutManager()
        {
        }

        public event EventHandler TimeOutScreenClicked;
        public event EventHandler<TimedOutEventArgs> TimedOut;

        public void Dispose()
        {
            // noop
        }

        public List<IDownloadable> GetSpritesUsed()
        {
            // Creates the list once and returns that same instance afterward, so anything a caller
            // adds to it is still there on later calls.
            return _spritesUsed ?? (_spritesUsed = new List<IDownloadable>());
        }

        public void Start(int timeOutIntervalMs = 15000)
        {
            // noop
        }

        public void Stop()
        {
            // noop
        }

        public void Restart()
        {
            // noop
        }

        public bool IsStarted()
        {
            return false;
        }

        public void ChangeInterval(int timeOutIntervalMs)
        {
            // noop
        }

        public void ShowTeacherTimeOutScreen(ContentLevel contentLevel)
        {
            // no op;
        }

        public void FakeTimeOut()
        {
        }
    }
}
