/*
 * Runs three countdown timers for the rewards area: a warning, a lock and a hard maximum. The
 * constructor creates them through the timer factory and requests the stored time already spent.
 * When that value arrives it is subtracted from all three timers and the stored value is reset to
 * zero. Once the admin menu disables the timer, all three callbacks do nothing.
 */
using System;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Uniject;
using UnityEngine;

namespace Imagine.Mercury
{ 
    public class RewardTimer : IDisposable
    {   
        private IEventBus _eventBus;
        private IAnalytics _analytics;
        private IStudentDataProvider _studentDataProvider;
        private ISceneManager _sceneManager;
        private IAssetLoader _assetLoader;
        private IInstruction _instructionPlayer;
        
        private float _unadjustedLockTime;
        private float _adjustedLockTime;
        private bool _timerDisabled;
        
        private ITimer _warningTimer;
        private ITimer _lockTimer;
        private ITimer _outOfTimeTimer;

        public RewardTimer(IEventBus eventBus, IAnalytics analytics, IStudentDataProvider studentDataProvider, 
            ISceneManager sceneManager, IAssetLoader assetLoader, ITimerFactory timerFactory, 
            IInstruction instructionPlayer, float maxTime, float lockTime, float warningTime)
        {
            _eventBus = eventBus;
            _analytics = analytics;
            _studentDataProvider = studentDataProvider;
            _sceneManager = sceneManager;
            _assetLoader = assetLoader;
            _instructionPlayer = instructionPlayer;

            _unadjustedLockTime = lockTime;

            _warningTimer = timerFactory.Create(Warn, warningTime);
            _lockTimer = timerFactory.Create(Lock, lockTime);
            _outOfTimeTimer = timerFactory.Create(ForceLetsGo, maxTime);

            _studentDataProvider.OnGetValueCompleted += StudentDataReceived;
            _studentDataProvider.GetValueAsync(StudentDataKey.BoosterTimeSpent.ToString());

            _eventBus.OnAdminMenuDisableTimerPressed += AdminMenuDisableTimerPressed;
        }

        public void Dispose()
        {
            _studentDataProvider.OnGetValueCompleted -= StudentDataReceived;
            _eventBus.OnAdminMenuDisableTimerPressed -= AdminMenuDisableTimerPressed;
        }

        private void StudentDataReceived(object sender, StudentDataProviderEventArgs e)
        {
            if (!e.Success)
            {
                return;
            }

            // The stored object is converted to float, then reset to 0 so the carried-over time is
            // counted only once.
            float previousTimeSpent = Convert.ToSingle(e.GetValue<object>());
            _studentDataProvider.SetValueAsync<object>(StudentDataKey.BoosterTimeSpent.ToString(), 0f);

            // Example: lockTime 300 and previousTimeSpent 120 give an adjusted lock time of 180,
            // and each timer loses 120 s.
            _adjustedLockTime = _unadjustedLockTime - previousTimeSpent;
            _warningTimer.SubtractTime(previousTimeSpent);
            _lockTimer.SubtractTime(previousTimeSpent);
            _outOfTimeTimer.SubtractTime(previousTimeSpent);
        }

        private void Warn()
        {
            if (!_timerDisabled)
            {
                _instructionPlayer.PlayInstruction(
                    new [] {_assetLoader.TimerWarningAudioClip}, 
                    new [] {_assetLoader.TimeWarningMessage},
                    true);
                _eventBus.OnTimeWarning.RaiseEvent(null, new EventArgs());
            }
        }

        private void Lock()
        {
            if (!_timerDisabled)
            {
                _instructionPlayer.PlayInstruction(
                    new [] {_assetLoader.ClickLetsGoAudioClip},
                    new [] {_assetLoader.ClickLetsGoMessage});
                // Toggles rather than sets, so the outcome depends on the max timer's current
                // state.
                _outOfTimeTimer.TogglePauseableState();
                _eventBus.OnOutOfTime.RaiseEvent(null, new EventArgs());
            }
        }

        private void ForceLetsGo()
        {
            if (!_timerDisabled)
            {
                _analytics.Event(MuseumRewardsAnalyticsEventCategory.JungleHabitatNavBar.ToString(),
                    MuseumRewardsAnalyticsEventAction.LetsGoForced.ToString(), null, 0);

          
                _sceneManager.LetsGo();
            }
        }

        public float TimeRemaining 
        {
            get{ return _lockTimer.TimeRemaining(); }
        }

        public float TimeSpentInCurrentRewards
        {
            // With an adjusted lock time of 180 and 150 s remaining, this gives 30 s; before data
            // arrives, or after a failed fetch, the adjusted lock time is 0 and the result is
            // negative.
            get { return _adjustedLockTime - TimeRemaining; }
        }

        private void AdminMenuDisableTimerPressed(object sender, EventArgs e)
        {
            // One-way: nothing here clears the flag.
            _timerDisabled = true;
        }
    }
}
