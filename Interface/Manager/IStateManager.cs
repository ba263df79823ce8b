/*
 * Declares a pausable state machine addressed by integer state and interaction numbers. It can go
 * to a state, interaction or both, step to the next one, repeat, interrupt, and wait on sets of
 * WaitEvent. Actions can be registered and unregistered, and OnUpdate serves as the per-tick hook.
 * It also exposes loading-time and download-time figures and an event for finished media
 * downloads.
 */
using System;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Imagine.Interface.Manager
{
    public interface IStateManager : IPausable
    {
        event EventHandler<DateTimeEventArgs> FinishedDownloadingMedia;
        IActivity Activity { get; set; }
        GameObjectBase GameObject { get; }
        bool Enabled { get; set; }
        int Interaction { get; }
        Boolean IsWaiting { get; }
        int InitialDownloadingTime { get; }
        int InitialLoadingTime { get; }
        int LoadingScreenWaitTime { get; set; }
        int State { get; }
        int WaitInteraction { get; }
        void ClearWaitEvents();
        void OnUpdate();
        void CreateStateMappings();
        void GoToInteraction(int interaction);
        void GoToNextInteraction();
        void GoToNextState();
        void GoToState(int state);
        void GoToState(int state, int interaction);
        void Interrupt();
        void RegisterAction(System.Action a);
        void RepeatInteraction();
        void Start();
        void StartTimingInitialLoad();
        void UnRegisterAction(System.Action a);
        /// <summary>
        /// The params array lets callers pass any number of wait events, including none.
        /// </summary>
        void WaitFor(params WaitEvent[] waitEvents);
    }
}
