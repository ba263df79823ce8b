// Stand-in for NGUI's TweenPosition: tweens the object's local position from "from" to "to".
using UnityEngine;

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    /// <summary>
    /// Makes the current local position the start of the tween.
    /// </summary>
    public void SetStartToCurrentValue()
    {
        from = transform.localPosition;
    }

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }
}
