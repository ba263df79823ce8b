// Stand-in for the game engine's AnimationCurve: written from the callers.
// Keys have flat tangents (all the callers make), so between two keys the curve is a smoothstep; it holds
// the end values outside the keys.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationCurve
    {
        private readonly List<KeyValuePair<float, float>> _keys = new List<KeyValuePair<float, float>>();

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            var curve = new AnimationCurve();
            curve._keys.Add(new KeyValuePair<float, float>(timeStart, valueStart));
            curve._keys.Add(new KeyValuePair<float, float>(timeEnd, valueEnd));
            return curve;
        }

        public float Evaluate(float time)
        {
            if (_keys.Count == 0)
            {
                return 0f;
            }
            if (time <= _keys[0].Key)
            {
                return _keys[0].Value;
            }
            for (int i = 1; i < _keys.Count; i++)
            {
                var a = _keys[i - 1];
                var b = _keys[i];
                if (time <= b.Key)
                {
                    float span = b.Key - a.Key;
                    float t = span > 0f ? (time - a.Key) / span : 1f;
                    return a.Value + (b.Value - a.Value) * (t * t * (3f - 2f * t));
                }
            }
            return _keys[_keys.Count - 1].Value;
        }
    }
}
