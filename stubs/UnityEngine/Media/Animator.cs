// Stand-in for the game engine's Animator: headless, written from the callers.
// There is no controller data here: parameters are kept, Play/CrossFade switch the current state by name,
// and each state runs for one second (scaled by speed) so callers watching normalizedTime move on.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;

        public bool IsName(string name)
        {
            return m_Name != null && (m_Name == name || m_Name.EndsWith("." + name));
        }

        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>Seconds a state takes at speed 1; the controller's clips are not available.</summary>
        private const float StateLength = 1f;

        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly HashSet<string> _triggers = new HashSet<string>();
        private string _state;
        private float _stateStartTime;
        private float _stateStartNormalized;
        private float _speed = 1f;
        private bool _playbackStopped;

        public float speed
        {
            get { return _speed; }
            set
            {
                _stateStartNormalized = CurrentNormalizedTime;
                _stateStartTime = Time.time;
                _speed = value;
            }
        }

        private float CurrentNormalizedTime
        {
            get
            {
                if (_playbackStopped)
                {
                    return _stateStartNormalized;
                }
                return _stateStartNormalized + (Time.time - _stateStartTime) * _speed / StateLength;
            }
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            _state = stateName;
            _stateStartTime = Time.time;
            _stateStartNormalized = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            _playbackStopped = false;
        }

        /// <summary>
        /// The transition duration and layer are ignored and the new state starts at once, whereas
        /// Unity blends from the old state into the new one over transitionDuration.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration)
        {
            CrossFade(stateName, transitionDuration, -1, 0f);
        }

        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime)
        {
            Play(stateName, layer, normalizedTime);
        }

        /// <summary>
        /// Unity's StopPlayback only leaves recorder playback mode; here it freezes the current
        /// state's normalizedTime until the next Play or CrossFade.
        /// </summary>
        public void StopPlayback()
        {
            _stateStartNormalized = CurrentNormalizedTime;
            _playbackStopped = true;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo
            {
                m_Name = _state,
                m_NormalizedTime = _state == null ? 0f : CurrentNormalizedTime
            };
        }

        /// <summary>
        /// The name is only recorded; no transition fires and the current state stays as it is,
        /// unlike Unity, where a trigger drives the controller.
        /// </summary>
        public void SetTrigger(string name)
        {
            _triggers.Add(name);
        }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float f;
            return _floats.TryGetValue(name, out f) ? f : 0f;
        }
    }
}
