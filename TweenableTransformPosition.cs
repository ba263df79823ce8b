/*
 * The 3D counterpart of TweenableRectTransformPosition: it moves transform.localPosition between
 * From and To. It uses iTween MoveTo with islocal, so iTween moves the transform directly and no
 * update callback is needed. The transform is cached and snapped to From only in Start, so any
 * tween call before Start throws on the null _trans.
 */
using System.Collections;
using UnityEngine;

public class TweenableTransformPosition : MonoBehaviour, ITweenable 
{
    private Transform _trans;

    public float TweenTime;
    public iTween.EaseType EaseType = iTween.EaseType.linear;

    public Vector3 From = Vector3.zero;
    public Vector3 To = Vector3.zero;

    public void Start()
    {
        _trans = transform;
        _trans.localPosition = From;
    }

    public void TweenIn()
    {
        TweenIn (TweenTime);
    }

    public void TweenIn(float time, float delay = 0)
    {
        // Being within 0.01 of To counts as arrived, so a repeat TweenIn returns early.
        if (Vector3.Distance(_trans.localPosition, To) < .01f)
        {
            return;
        }

        if (time == 0)
        {
            _trans.localPosition = To;
            return;
        }

        // MoveTo starts from the current local position, unlike the UI version's ValueTo from
        // From. With From y 0 and To y 2, a TweenIn at y 1 covers the remaining 1 unit over the
        // full time.
        iTween.MoveTo(
            gameObject,
            iTween.Hash(
                "position", To,
                "islocal", true,
                "time", time,
                "easetype", EaseType,
                "delay", delay,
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
        if (Vector3.Distance(_trans.localPosition, From) < .01f)
        {
            return;
        }

        if (time == 0)
        {
            _trans.localPosition = From;
            return;
        }

        // Likewise starts from wherever the transform is now and ends at From.
        iTween.MoveTo(
            gameObject,
            iTween.Hash(
                "position", From,
                "islocal", true,
                "time", time,
                "easetype", EaseType,
                "delay", delay,
                "ignoretimescale", true
            )
        );
    }

    public void StartTweenLoop()
    {
        StartTweenLoop (TweenTime);
    }

    /// <summary>
    /// As in the UI version: a time of zero makes it blink instead of slide, jumping between From
    /// and To every half period, using TweenTime, or 0.5 seconds if that is also zero.
    /// </summary>
    public void StartTweenLoop(float time)
    {
        // Both loop styles begin from From, whatever the current position.
        _trans.localPosition = From;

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

            // Started by name so that StopTween's string StopCoroutine calls can end the blink.
            StartCoroutine ("WaitForBlinkIn", time);
            return;
        }

        // OnLoopOutComplete and OnLoopInComplete call each other through iTween's oncomplete
        // until StopTween.
        OnLoopOutComplete (time);
    }

    private IEnumerator WaitForBlinkIn(float seconds)
    {
        yield return new WaitForSeconds (seconds);
        _trans.localPosition = To;
        StartCoroutine ("WaitForBlinkOut", seconds);
    }

    private IEnumerator WaitForBlinkOut(float seconds)
    {
        yield return new WaitForSeconds (seconds);
        _trans.localPosition = From;
        StartCoroutine ("WaitForBlinkIn", seconds);
    }

    public void StopTween()
    {
        // Snaps back first; iTween.Stop then ends every tween on this object, including a loop in
        // progress.
        _trans.localPosition = From;

        StopCoroutine ("WaitForBlinkIn");
        StopCoroutine ("WaitForBlinkOut");

        iTween.Stop (gameObject);
    }

    /// <summary>
    /// Called by name from iTween's oncomplete with time as its parameter, so it must stay public
    /// with this signature.
    /// </summary>
    public void OnLoopInComplete(float time)
    {
        iTween.MoveTo(
            gameObject,
            iTween.Hash(
                "position", From,
                "islocal", true,
                "time", time,
                "easetype", EaseType,
                "ignoretimescale", true,
                "oncomplete", "OnLoopOutComplete",
                "oncompletetarget", gameObject,
                "oncompleteparams", time
            )
        );
    }

    public void OnLoopOutComplete(float time)
    {
        iTween.MoveTo(
            gameObject,
            iTween.Hash(
                "position", To,
                "islocal", true,
                "time", time,
                "easetype", EaseType,
                "ignoretimescale", true,
                "oncomplete", "OnLoopInComplete",
                "oncompletetarget", gameObject,
                "oncompleteparams", time
            )
        );
    }
}
