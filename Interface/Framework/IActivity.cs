/*
 * Describes a running activity: its name, dataset and specific settings, events for saving
 * progress and for ending, and the calls to start processing and to dispose it.
 */
using System.Collections.Generic;
using System;
using Imagine.Interface.Event;

namespace Imagine.Interface.Framework
{
    public interface IActivity
    {
        Dictionary<string, string> ActivitySpecific { get; }
        event EventHandler<SaveActivityProgressEventArgs> OnSaveActivityProgress;
        string ActivityName { get; }
        int DataSet { get; }
        event EventHandler<ActivityEndedEventArgs> Ended;
        void Dispose();
        void StartActivityProcessing();
    }
}
