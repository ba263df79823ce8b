/*
 * Slides a UI element's anchoredPosition between From and To with iTween ValueTo, applying each
 * tweened value in OnPositionUpdate, or loops or blinks it between the two. Timing ignores
 * Time.timeScale. RectTrans initializes lazily and snaps to From, so callers such as PopupMenu can
 * tween before this Start runs. StopTween ends loops, blinks and running tweens, and returns to
 * From.
 */
using System.Collections;
using UnityEngine;

public class TweenableRectTransformPosition : MonoBehaviour, ITweenable 
{
    private RectTransform _rectTrans;

    public float TweenTime;
    public iTween.EaseType EaseType = iTween.EaseType.linear;

    public Vector2 From = Vector2.zero;
    public Vector2 To = Vector2.zero;

    private RectTransform RectTrans
    {
        get
        {
            // The object must have a RectTransform. Otherwise the cast in Initialize gives null,
            // and this getter and Initialize call each other without end.
            if (_rectTrans == null) 
            {
                Initialize ();
            }

            return _rectTrans;
        }
    }

    public void Start()
    {
        if (_rectTrans == null) 
        {
            Initialize ();
        }
    }

    public void Initialize()
    {
        _rectTrans = transform as RectTransform;
        RectTrans.anchoredPosition = From;
    }

    public void TweenIn()
    {
        TweenIn (TweenTime);
    }

    public void TweenIn(float time, float delay = 0)
    {
        // The Vector2 converts to Vector3 with z 0. Being within 0.01 of To counts as already
        // there, so a repeated TweenIn does nothing.
        if (Vector3.Distance(RectTrans.anchoredPosition, To) < .01f)
        {
            return;
        }

        if (time == 0)
        {
            RectTrans.anchoredPosition = To;
            return;
        }

        // The tween always starts at From, not the current position, so a TweenIn during a
        // TweenOut restarts from From. iTween calls OnPositionUpdate by name, so renaming that
        // method stops the motion.
        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "from", From,
                "to", To,
                "time", time,
                "easetype", EaseType,
                "delay", delay,
                "onupdate", "OnPositionUpdate",
                "onupdatetarget", gameObject,
                "ignoretimescale", true
            )
        );
    }

    public void TweenOut()
    {
        TweenOut (TweenTime);
    }

    public void TweenOut(float time, float delay = 0)
    {
        if (Vector3.Distance(RectTrans.anchoredPosition, From) < .01f)
        {
            return;
        }

        if (time == 0)
        {
            RectTrans.anchoredPosition = From;
            return;
        }

        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "from", To,
                "to", From,
                "time", time,
                "easetype", EaseType,
                "delay", delay,
                "onupdate", "OnPositionUpdate",
                "onupdatetarget", gameObject,
                "ignoretimescale", true
            )
        );
    }

    public void StartTweenLoop()
    {
        StartTweenLoop (TweenTime);
    }

    public void StartTweenLoop(float time)
    {
        // Snaps to From first. A time of zero blinks instead of sliding: with TweenTime 0 it waits
        // 0.5 s, jumps to To, waits 0.5 s, jumps back to From, and so on. Any other time runs the
        // slide loop From to To to From, taking time seconds per leg.
        RectTrans.anchoredPosition = From;
        
        if (time == 0)
        {
            if (TweenTime == 0)
            {
                time = .5f;
            }
            else
            {
                time = TweenTime;
            }

            // Started by name because StopCoroutine with a string only stops coroutines started
            // with the string overload, which is how StopTween ends them.
            StartCoroutine ("WaitForBlinkIn", time);
            return;
        }

        OnLoopOutComplete (time);
    }

    private IEnumerator WaitForBlinkIn(float seconds)
    {
        yield return new WaitForSeconds (seconds);
        RectTrans.anchoredPosition = To;
        StartCoroutine ("WaitForBlinkOut", seconds);
    }

    private IEnumerator WaitForBlinkOut(float seconds)
    {
        yield return new WaitForSeconds (seconds);
        RectTrans.anchoredPosition = From;
        StartCoroutine ("WaitForBlinkIn", seconds);
    }

    public void StopTween()
    {
        RectTrans.anchoredPosition = From;

        StopCoroutine ("WaitForBlinkIn");
        StopCoroutine ("WaitForBlinkOut");

        iTween.Stop (gameObject);
    }

    public void OnPositionUpdate(Vector2 position)
    {
        RectTrans.anchoredPosition = position;
    }

    /// <summary>
    /// Public because iTween calls it by name through oncomplete, passing time back as
    /// oncompleteparams. Together with OnLoopOutComplete, it repeats until iTween.Stop.
    /// </summary>
    public void OnLoopInComplete(float time)
    {
        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "from", To,
                "to", From,
                "time", time,
                "easetype", EaseType,
                "onupdate", "OnPositionUpdate",
                "onupdatetarget", gameObject,
                "ignoretimescale", true,
                "oncomplete", "OnLoopOutComplete",
                "oncompletetarget", gameObject,
                "oncompleteparams", time
            )
        );
    }

    public void OnLoopOutComplete(float time)
    {
        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "from", From,
                "to", To,
                "time", time,
                "easetype", EaseType,
                "onupdate", "OnPositionUpdate",
                "onupdatetarget", gameObject,
                "ignoretimescale", true,
                "oncomplete", "OnLoopInComplete",
                "oncompletetarget", gameObject,
                "oncompleteparams", time
            )
        );
    }
}
