using System;
using Imagine.Interface.Factory;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// A pausable timer that raises ActivityTimerEventHandler every Interval milliseconds (once
    /// unless Repeats). Stop, Pause and Resume come through the pause framework.
    /// </summary>
    public interface IActivityTimer : IPausable, IDisposable
    {
        event ActivityTimerEventHandler ActivityTimerEventHandler;
        DateTime NextFire { get; set; }
        int Interval { get; set; }
        bool Repeats { get; set; }
        string Name { get; set; }
        bool Start();
        void Restart();
    }
}
