using System.Diagnostics;
using System;

namespace Imagine.Interface
{
    /// <summary>
    /// Times a named block of code for the length of a using statement.
    /// </summary>
    public class ProfilerSample : IDisposable
    {
        private readonly Stopwatch _stopwatch;

        public ProfilerSample(string name)
        {
            Name = name;
            _stopwatch = Stopwatch.StartNew();
        }

        public string Name { get; private set; }

        public TimeSpan Elapsed
        {
            get { return _stopwatch.Elapsed; }
        }

        public void Dispose()
        {
            _stopwatch.Stop();
        }
    }
}
