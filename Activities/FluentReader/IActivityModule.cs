/*
 * A disposable FluentReader step that runs, reports when it is done, and names its next module and
 * its keyed connections.
 */
using System;
using System.Collections.Generic;

namespace Imagine.Activities.FluentReader {
    public interface IActivityModule : IDisposable {
        bool Done { get; }
        IActivityModule NextModule { get; }
        Dictionary<string, IActivityModule> Connections { get; }
        void Run();
    }
}
