/*
 * Declares an overlay set from a material path, a stoppable millisecond wait, and wait-reached and
 * tick events.
 */
using System;

namespace Imagine.Interface.Primitives
{
    public interface IOverlayScreenController
    {
        event EventHandler WaitTimeReached;
        event Action UpdateTick;
        bool Visible { get; set; }
        void SetOverlayScreen(string materialPath);
        void Wait(int ms);
        void StopWaiting();
    }
}
