using System;
using Imagine.Interface.Media;

namespace Imagine.Interface.Components
{
    public interface IAudioSyncHighlighter : IDisposable
    {
        event AudioSequenceEventHandler Stopped;
    }
}
