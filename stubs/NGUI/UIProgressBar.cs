// Stand-in for NGUI's UIProgressBar: a value from 0 to 1 (headless: the bar is not drawn).
// Changing the value calls onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private float _value = 1f;

    /// <summary>
    /// Clamped to 0..1.
    /// </summary>
    public float value
    {
        get { return _value; }
        set
        {
            float clamped = Mathf.Clamp01(value);
            if (clamped != _value)
            {
                _value = clamped;
                EventDelegate.Execute(onChange);
            }
        }
    }
}
