// Stand-in for NGUI's UITweener: the base of the tween components. Once played, a tween moves
// its factor from 0 to 1 (forward) or 1 to 0 (reverse) over duration seconds of unscaled time, so
// it still plays while the game is paused, applies each step through OnUpdate, and switches itself
// off at the end. A tween that was never played leaves its object alone.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;

    private float _factor;
    private bool _forward = true;
    private bool _playing;

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    private void Play(bool forward)
    {
        _forward = forward;
        _playing = true;
        enabled = true;
    }

    /// <summary>
    /// Jumps back to the start of the current direction.
    /// </summary>
    public void ResetToBeginning()
    {
        _factor = _forward ? 0f : 1f;
        OnUpdate(_factor);
    }

    void Update()
    {
        if (!_playing)
        {
            return;
        }
        float step = duration > 0f ? Time.unscaledDeltaTime / duration : 1f;
        _factor = Mathf.Clamp01(_factor + (_forward ? step : -step));
        OnUpdate(_factor);
        if (_forward ? _factor >= 1f : _factor <= 0f)
        {
            _playing = false;
            enabled = false;
        }
    }

    /// <summary>
    /// Applies the tween at the given factor (0 = from, 1 = to).
    /// </summary>
    protected abstract void OnUpdate(float factor);
}
