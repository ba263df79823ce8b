// Stand-in for NGUI's UIButtonColor: a control whose look follows its state. Headless, the state
// is only recorded.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Pressed,
        Disabled
    }

    private State _state;

    /// <summary>
    /// Puts the control in the given state; instant skips the fade between looks.
    /// </summary>
    public virtual void SetState(State state, bool instant)
    {
        _state = state;
    }
}
