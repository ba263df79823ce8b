// Stand-in for the game engine's legacy Animation, AnimationState and AnimationClip: headless, written from the
// callers. Nothing moves; a played state counts as playing until its clip length has passed in engine time
// (scaled by its speed), unless it loops.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }

    /// <summary>A message sent by name at a time in a clip.</summary>
    public sealed class AnimationEvent
    {
        public float time { get; set; }

        public string functionName { get; set; }
    }

    public sealed class AnimationClip : Object
    {
        private readonly List<AnimationEvent> _events = new List<AnimationEvent>();

        /// <summary>Seconds; the clips' curves are not available here, so clips have no length.</summary>
        public float length { get; internal set; }

        public void AddEvent(AnimationEvent evt)
        {
            _events.Add(evt);
        }

        /// <summary>The clip's curves are not available here, so the object keeps its pose.</summary>
        public void SampleAnimation(GameObject go, float time)
        {
        }
    }

    public sealed class AnimationState
    {
        private float _speed = 1f;
        private float _time;
        private float _startTime;
        internal bool m_Running;

        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
        }

        internal string name { get; private set; }

        public AnimationClip clip { get; private set; }

        public WrapMode wrapMode { get; set; }

        public float length
        {
            get { return clip != null ? clip.length : 0f; }
        }

        public float speed
        {
            get { return _speed; }
            set
            {
                _time = time;
                _startTime = Time.time;
                _speed = value;
            }
        }

        public float time
        {
            get { return m_Running ? _time + (Time.time - _startTime) * _speed : _time; }
            set
            {
                _time = value;
                _startTime = Time.time;
            }
        }

        internal bool Playing
        {
            get
            {
                if (!m_Running)
                {
                    return false;
                }
                if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever)
                {
                    return true;
                }
                float t = time;
                return t < length;
            }
        }

        internal void Start()
        {
            StartAfter(0f);
        }

        /// <summary>Starts once delay seconds (of this state's time) have passed.</summary>
        internal void StartAfter(float delay)
        {
            _time = -delay;
            _startTime = Time.time;
            m_Running = true;
        }

        /// <summary>Seconds until this state ends; infinity when it loops.</summary>
        internal float Remaining
        {
            get
            {
                if (!Playing)
                {
                    return 0f;
                }
                if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever)
                {
                    return float.PositiveInfinity;
                }
                return _speed > 0f ? (length - time) / _speed : float.PositiveInfinity;
            }
        }

        internal void Halt()
        {
            m_Running = false;
            _time = 0f;
        }
    }

    public sealed class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

        private AnimationClip _clip;

        /// <summary>The default clip; an empty one when the component was given none (the scene data is not available).</summary>
        public AnimationClip clip
        {
            get { return _clip ?? (_clip = new AnimationClip { name = string.Empty }); }
        }

        /// <summary>A state of an unknown name is made on first use, with a clip of no length.</summary>
        public AnimationState this[string name]
        {
            get { return State(name); }
        }

        private AnimationState State(string name)
        {
            AnimationState state;
            if (!_states.TryGetValue(name, out state))
            {
                AnimationClip stateClip = clip.name == name ? clip : new AnimationClip { name = name };
                state = new AnimationState(name, stateClip);
                _states[name] = state;
            }
            return state;
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in _states.Values)
                {
                    if (s.Playing)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state;
            return _states.TryGetValue(name, out state) && state.Playing;
        }

        public bool Play()
        {
            return Play(clip.name);
        }

        /// <summary>Stops the other states and plays this one from the start.</summary>
        public bool Play(string animation)
        {
            AnimationState target = State(animation);
            foreach (AnimationState s in _states.Values)
            {
                if (s != target)
                {
                    s.Halt();
                }
            }
            target.Start();
            return true;
        }

        /// <summary>Plays the animation once what is playing now has ended.</summary>
        public AnimationState PlayQueued(string animation)
        {
            float wait = 0f;
            foreach (AnimationState s in _states.Values)
            {
                wait = System.Math.Max(wait, s.Remaining);
            }
            AnimationState target = State(animation);
            if (float.IsPositiveInfinity(wait))
            {
                // What plays now never ends, so the queued one never starts.
                return target;
            }
            target.StartAfter(wait);
            return target;
        }

        /// <summary>The clip of a state this component has, or null.</summary>
        public AnimationClip GetClip(string name)
        {
            AnimationState state;
            return _states.TryGetValue(name, out state) ? state.clip : null;
        }

        public void CrossFade(string animation)
        {
            Play(animation);
        }

        public void Stop()
        {
            foreach (AnimationState s in _states.Values)
            {
                s.Halt();
            }
        }
    }
}
