using System;
using Imagine.Interface.Primitives;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Waits while the student answers the microphone permission request: finished once the
    /// microphone is authorized, or after a time limit so a refusal does not hold the activity
    /// forever. Interrupting ends the wait.
    /// </summary>
    public class MicrophoneAuthorizationWaitEvent : WaitEvent
    {
        private static readonly TimeSpan TimeLimit = TimeSpan.FromSeconds(60);

        private readonly IMicrophone _microphone;
        private readonly IDateTime _dateTime;
        private readonly DateTime _startTime;
        private bool _interrupted;

        public MicrophoneAuthorizationWaitEvent(IMicrophone microphone, IDateTime dateTime)
        {
            _microphone = microphone;
            _dateTime = dateTime;
            _startTime = dateTime.Now;
        }

        public override bool IsFinished
        {
            get { return _interrupted || _microphone.IsAuthorized || _dateTime.Now - _startTime >= TimeLimit; }
        }

        public override void Interrupt()
        {
            _interrupted = true;
        }
    }
}
