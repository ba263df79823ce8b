/*
 * Runs the reward game's closing prompts from three timers built in the constructor, with
 * durations of 75, 90 and 100 seconds. When the first finishes, it shows the time-to-go booster
 * message and raises Warning. When the second finishes, it raises OutOfTime, makes the Lets Go
 * button blink and shows the click-Lets-Go message. When the third finishes, it stops the blinking
 * and raises ForceLetsGo. The instance registers itself with the pauseable manager, and Pause and
 * Unpause pass straight to all three timers.
 */
using System;
using UnityEngine;
using Zenject;
using QuaviTix.Extensions;
using Imagine.Mercury;

public class DefaultRewardGameTimer : IPauseable, IRewardGameTimer
{
    public event Action Warning;
    public event Action OutOfTime;
    public event Action ForceLetsGo;

    protected ITimerFactory _timerFactory;
    protected BoosterMessages _boosterMessages;
    private INavMenuControl _letsGoButton;
    private IPauseableManager _pauseableManager;

    private ITimer _warningTimer;
    private ITimer _outOfTimeTimer;
    private ITimer _forceLetsGoTimer;

    // Difference between these values is the time between prompts for the lets go button.
    protected float WARNING_SECONDS = 75f;
    protected float OUT_OF_TIME_SECONDS = 90f;
    protected float MAX_SECONDS = 100f;

    public DefaultRewardGameTimer(ITimerFactory timerFactory, BoosterMessages boosterMessages, [Inject("LetsGo")] INavMenuControl letsGoButton, IPauseableManager pauseableManager)
    {
        _timerFactory = timerFactory;
        _boosterMessages = boosterMessages; 
        _letsGoButton = letsGoButton;
        _pauseableManager = pauseableManager;
    
        // The duration fields are read here, inside the base constructor, so a derived class that
        // assigns them in its own constructor body changes nothing. If the timers run together,
        // blinking starts 90 - 75 = 15 seconds after the warning and the forced step follows 10
        // seconds later.
        _warningTimer = _timerFactory.Create(WarningTimerComplete, WARNING_SECONDS, false, true);
        _outOfTimeTimer = _timerFactory.Create(OutOfTimeTimerComplete, OUT_OF_TIME_SECONDS, false, true);
        _forceLetsGoTimer = _timerFactory.Create(ForceLetsGoTimerComplete, MAX_SECONDS, false, true);

        _pauseableManager.Register(this);
    }

    public virtual void Pause()
    {
        _warningTimer.Pause();
        _outOfTimeTimer.Pause ();
        _forceLetsGoTimer.Pause();
    }

    public virtual void Unpause()
    {
        _warningTimer.Unpause();
        _outOfTimeTimer.Unpause();
        _forceLetsGoTimer.Unpause();
    }
        
    protected virtual void WarningTimerComplete()
    {
        _boosterMessages.TimeToGo ();

        RaiseWarning ();
    }

    protected virtual void OutOfTimeTimerComplete()
    {
        OutOfTime.RaiseAction();

        _letsGoButton.Blink();
        _boosterMessages.ClickLetsGo ();

    }

    protected virtual void ForceLetsGoTimerComplete()
    {
        _letsGoButton.StopBlink();

        ForceLetsGo.RaiseAction();
    }

    /// <summary>
    /// C# lets only the declaring class invoke its events, so these helpers give derived classes a
    /// way to raise Warning, OutOfTime and ForceLetsGo.
    /// </summary>
    protected void RaiseWarning () 
    {
        Warning.RaiseAction ();
    }

    protected void RaiseOutOfTime () 
    {
        OutOfTime.RaiseAction ();
    }

    protected void RaiseForceLetsGo () 
    {
        ForceLetsGo.RaiseAction ();
    }

}
