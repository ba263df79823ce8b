// Stand-in for the iTween tweening library. Each tween is an iTween component on the target
// object that the engine updates every frame: it waits out its delay, then moves a value (ValueTo)
// or the object's position (MoveTo) from start to end over its time, eased, reporting each value
// through "onupdate" and the end through "oncomplete". Argument keys are matched ignoring case.
// Written from the callers: only the arguments they pass are understood.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Easing curves. Also given as strings: the lower-case name, e.g. "easeoutquad".
    /// </summary>
    public enum EaseType
    {
        linear,
        easeInCubic,
        easeOutCubic,
        easeOutQuad,
        easeOutBack,
        easeOutBounce
    }

    private enum LoopType
    {
        none,
        loop,
        pingpong
    }

    // "value" or "move", and the kind of tween: "float", "vector2", "vector3", "color" or "to".
    // Type filters such as "valuefloat" or "move" match the start of type + kind.
    private string _type;
    private string _kind;
    private Hashtable _args;
    private string _name;
    private float _time;
    private float _delay;
    private bool _ignoreTimeScale;
    private EaseType _easeType;
    private LoopType _loopType;
    private bool _isLocal;
    private bool _started;
    private bool _paused;
    private bool _stopped;
    private float _elapsed;
    private float[] _from;
    private float[] _to;

    /// <summary>
    /// Builds an argument table from alternating keys and values.
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>
    /// Tweens "from" to "to" (floats, Vector2s, Vector3s or Colors) and hands every value to
    /// "onupdate": a method name sent to "onupdatetarget" (this object by default) or an
    /// Action&lt;object&gt;. Nothing on the object itself changes.
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        args = Clean(args);
        object from = args["from"];
        string kind = from is Vector2 ? "vector2" : from is Vector3 ? "vector3" : from is Color ? "color" : "float";
        Launch(target, args, "value", kind);
    }

    /// <summary>
    /// Moves the object from where it is when the delay has passed to "position" (a Vector3),
    /// in local coordinates when "islocal" is true.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Clean(args), "move", "to");
    }

    private static Hashtable Clean(Hashtable args)
    {
        var table = new Hashtable(args.Count);
        foreach (DictionaryEntry entry in args)
        {
            table[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        }
        return table;
    }

    private static void Launch(GameObject target, Hashtable args, string type, string kind)
    {
        var tween = target.AddComponent<iTween>();
        tween._args = args;
        tween._type = type;
        tween._kind = kind;
        tween._name = args.ContainsKey("name") ? (string)args["name"] : null;
        tween._time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween._delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        tween._ignoreTimeScale = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
        tween._isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        tween._easeType = ParseEnum(args["easetype"], EaseType.linear);
        tween._loopType = ParseEnum(args["looptype"], LoopType.none);
        if (type == "value")
        {
            tween._from = ToFloats(args["from"]);
            tween._to = ToFloats(args["to"]);
            tween.ApplySpeed();
        }
    }

    private static T ParseEnum<T>(object value, T fallback) where T : struct
    {
        if (value is T)
        {
            return (T)value;
        }
        T parsed;
        return value != null && Enum.TryParse(value.ToString(), true, out parsed) ? parsed : fallback;
    }

    /// <summary>
    /// A "speed" (units per second) replaces the time by distance / speed.
    /// </summary>
    private void ApplySpeed()
    {
        if (_args.ContainsKey("speed"))
        {
            float distance = 0f;
            for (int i = 0; i < _from.Length; i++)
            {
                distance += (_to[i] - _from[i]) * (_to[i] - _from[i]);
            }
            _time = Mathf.Sqrt(distance) / Convert.ToSingle(_args["speed"]);
        }
    }

    void Update()
    {
        if (_paused || _stopped)
        {
            return;
        }
        float delta = _ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!_started)
        {
            _delay -= delta;
            if (_delay > 0f)
            {
                return;
            }
            _started = true;
            delta = -_delay;
            if (_type == "move")
            {
                _from = ToFloats(_isLocal ? transform.localPosition : transform.position);
                _to = ToFloats(_args["position"]);
                ApplySpeed();
            }
        }
        _elapsed += delta;
        float percent = _time > 0f ? Mathf.Clamp01(_elapsed / _time) : 1f;
        Apply(Ease(_easeType, percent));
        if (percent < 1f)
        {
            return;
        }
        if (_loopType == LoopType.none)
        {
            Kill();
            Callback("oncomplete", "oncompletetarget", _args["oncompleteparams"]);
            return;
        }
        _elapsed = 0f;
        if (_loopType == LoopType.pingpong)
        {
            float[] swap = _from;
            _from = _to;
            _to = swap;
        }
    }

    private void Apply(float eased)
    {
        var values = new float[_from.Length];
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = _from[i] + (_to[i] - _from[i]) * eased;
        }
        if (_type == "move")
        {
            var position = new Vector3(values[0], values[1], values[2]);
            if (_isLocal)
            {
                transform.localPosition = position;
            }
            else
            {
                transform.position = position;
            }
            return;
        }
        object value;
        switch (_kind)
        {
            case "vector2": value = new Vector2(values[0], values[1]); break;
            case "vector3": value = new Vector3(values[0], values[1], values[2]); break;
            case "color": value = new Color(values[0], values[1], values[2], values[3]); break;
            default: value = values[0]; break;
        }
        Callback("onupdate", "onupdatetarget", value);
    }

    private void Callback(string key, string targetKey, object value)
    {
        object callback = _args[key];
        var action = callback as Action<object>;
        if (action != null)
        {
            action(value);
        }
        else if (callback is string)
        {
            var target = _args[targetKey] as GameObject ?? gameObject;
            target.SendMessage((string)callback, value, SendMessageOptions.DontRequireReceiver);
        }
    }

    private static float[] ToFloats(object value)
    {
        if (value is Vector2)
        {
            var v = (Vector2)value;
            return new[] { v.x, v.y };
        }
        if (value is Vector3)
        {
            var v = (Vector3)value;
            return new[] { v.x, v.y, v.z };
        }
        if (value is Color)
        {
            var c = (Color)value;
            return new[] { c.r, c.g, c.b, c.a };
        }
        return new[] { Convert.ToSingle(value) };
    }

    private static float Ease(EaseType easeType, float t)
    {
        switch (easeType)
        {
            case EaseType.easeInCubic:
                return t * t * t;
            case EaseType.easeOutCubic:
                t -= 1f;
                return t * t * t + 1f;
            case EaseType.easeOutQuad:
                return -t * (t - 2f);
            case EaseType.easeOutBack:
                const float s = 1.70158f;
                t -= 1f;
                return t * t * ((s + 1f) * t + s) + 1f;
            case EaseType.easeOutBounce:
                if (t < 1f / 2.75f)
                {
                    return 7.5625f * t * t;
                }
                if (t < 2f / 2.75f)
                {
                    t -= 1.5f / 2.75f;
                    return 7.5625f * t * t + 0.75f;
                }
                if (t < 2.5f / 2.75f)
                {
                    t -= 2.25f / 2.75f;
                    return 7.5625f * t * t + 0.9375f;
                }
                t -= 2.625f / 2.75f;
                return 7.5625f * t * t + 0.984375f;
            default:
                return t;
        }
    }

    /// <summary>
    /// A stopped or finished tween no longer counts or updates, even before the engine has
    /// removed the component.
    /// </summary>
    private void Kill()
    {
        _stopped = true;
        Destroy(this);
    }

    private bool Matches(string type)
    {
        return !_stopped && (_type + _kind).StartsWith(type, StringComparison.OrdinalIgnoreCase);
    }

    // ---- queries and control ----

    /// <summary>
    /// The number of running tweens of the given type (e.g. "valuefloat", "move") on the object.
    /// </summary>
    public static int Count(GameObject target, string type)
    {
        int count = 0;
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (tween.Matches(type))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Stops every tween everywhere.
    /// </summary>
    public static void Stop()
    {
        foreach (iTween tween in FindObjectsOfType(typeof(iTween)))
        {
            tween.Kill();
        }
    }

    public static void Stop(GameObject target)
    {
        Stop(target, null, false);
    }

    public static void Stop(GameObject target, bool includechildren)
    {
        Stop(target, null, includechildren);
    }

    public static void Stop(GameObject target, string type)
    {
        Stop(target, type, false);
    }

    /// <summary>
    /// Stops the object's tweens of the given type (all of them for a null type), and with
    /// includechildren those of everything below it too.
    /// </summary>
    public static void Stop(GameObject target, string type, bool includechildren)
    {
        ForEach(target, includechildren, tween =>
        {
            if (type == null || tween.Matches(type))
            {
                tween.Kill();
            }
        });
    }

    /// <summary>
    /// Stops every tween with the given "name" everywhere.
    /// </summary>
    public static void StopByName(string name)
    {
        foreach (iTween tween in FindObjectsOfType(typeof(iTween)))
        {
            if (tween._name == name)
            {
                tween.Kill();
            }
        }
    }

    public static void StopByName(GameObject target, string name)
    {
        StopByName(target, name, false);
    }

    public static void StopByName(GameObject target, string name, bool includechildren)
    {
        ForEach(target, includechildren, tween =>
        {
            if (tween._name == name)
            {
                tween.Kill();
            }
        });
    }

    /// <summary>
    /// Holds the object's tweens of the given type where they are until Resume.
    /// </summary>
    public static void Pause(GameObject target, string type)
    {
        ForEach(target, false, tween =>
        {
            if (tween.Matches(type))
            {
                tween._paused = true;
            }
        });
    }

    public static void Resume(GameObject target, string type)
    {
        ForEach(target, false, tween =>
        {
            if (tween.Matches(type))
            {
                tween._paused = false;
            }
        });
    }

    private static void ForEach(GameObject target, bool includechildren, Action<iTween> action)
    {
        foreach (iTween tween in includechildren ? target.GetComponentsInChildren<iTween>(true) : target.GetComponents<iTween>())
        {
            action(tween);
        }
    }
}
