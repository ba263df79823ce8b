// Stand-in for the game engine's coroutine types (headless; written from the callers).
// A yielded YieldInstruction holds its coroutine while KeepWaiting is true; engine types that wait
// for something (downloads, loading) override KeepWaiting.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
        /// <summary>Stand-in plumbing: true while a coroutine that yielded this must keep waiting.</summary>
        internal virtual bool KeepWaiting
        {
            get { return false; }
        }

        /// <summary>Stand-in plumbing: a coroutine has just yielded this.</summary>
        internal virtual void OnYielded()
        {
        }

        /// <summary>Stand-in plumbing: true when the wait ends only at the end of a frame.</summary>
        internal virtual bool WaitsForEndOfFrame
        {
            get { return false; }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        private float _until;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }

        internal override void OnYielded()
        {
            _until = Time.time + m_Seconds;
        }

        internal override bool KeepWaiting
        {
            get { return Time.time < _until; }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
        internal override bool WaitsForEndOfFrame
        {
            get { return true; }
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        /// <summary>
        /// Reset is not virtual here, unlike Unity, where subclasses may override
        /// CustomYieldInstruction.Reset.
        /// </summary>
        public void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal string MethodName;

        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _waitingOn;
        private bool _finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Owner = owner;
            Routine = routine;
            MethodName = methodName;
            _stack.Push(routine);
        }

        internal bool IsFinished
        {
            get { return _finished; }
        }

        internal override bool KeepWaiting
        {
            get { return !_finished; }
        }

        internal void Stop()
        {
            _finished = true;
            Owner.m_Coroutines.Remove(this);
        }

        /// <summary>True when what the coroutine waits on is an end-of-frame wait.</summary>
        internal bool WaitingForEndOfFrame
        {
            get
            {
                YieldInstruction y = _waitingOn as YieldInstruction;
                return y != null && y.WaitsForEndOfFrame;
            }
        }

        /// <summary>True when the coroutine may run again now.</summary>
        internal bool Ready
        {
            get
            {
                if (_finished)
                {
                    return false;
                }
                YieldInstruction y = _waitingOn as YieldInstruction;
                if (y != null)
                {
                    return !y.KeepWaiting;
                }
                CustomYieldInstruction custom = _waitingOn as CustomYieldInstruction;
                if (custom != null)
                {
                    return !custom.keepWaiting;
                }
                return true;
            }
        }

        /// <summary>Runs the routine up to its next yield.</summary>
        internal void Step()
        {
            _waitingOn = null;
            while (!_finished && _stack.Count > 0)
            {
                if (Owner.m_Destroyed)
                {
                    Stop();
                    return;
                }
                IEnumerator top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (_finished)
                {
                    return;
                }
                if (!more)
                {
                    _stack.Pop();
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null && !(current is CustomYieldInstruction))
                {
                    _stack.Push(nested);
                    continue;
                }
                _waitingOn = current;
                YieldInstruction yielded = current as YieldInstruction;
                if (yielded != null)
                {
                    yielded.OnYielded();
                }
                return;
            }
            if (_stack.Count == 0)
            {
                Stop();
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> m_IsDone;

        internal AsyncOperation()
        {
        }

        public bool isDone
        {
            get { return m_IsDone == null || m_IsDone(); }
        }

        internal override bool KeepWaiting
        {
            get { return !isDone; }
        }
    }
}
