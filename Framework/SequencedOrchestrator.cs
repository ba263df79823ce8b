/*
 * Sequences the activities of a session by listening for the current activity ending or saving
 * progress, and for the pause screen's exit button. When an activity ends, sequenced activities
 * are first reported to the server. It then either ends the session or picks the next activity: a
 * remembered review-menu choice, a due reward, or the server engine's pick. Server calls are
 * chained with continuations that run only on successful completion. The Update override forces
 * the session to end once its time is over and runs queued delayed actions when they come due.
 */
using System;
using System.Linq;
using Imagine.Activities;
using Imagine.Activities.SpanishUnityReviewMenu;
using Imagine.Activities.UnityReviewMenu;
using QuaviTix;
using QuaviTix.Tasks;
using Imagine.Framework.ServerCommunication;
using Imagine.Interface;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Static;
using System.Collections.Generic;

namespace Imagine.Framework
{
    public class SequencedOrchestrator : ActivityOrchestrator
    {
        private readonly IServerCommunication _serverCommunication;
        protected readonly IAuthenticationInfo AuthenticationInfo;
        private readonly IPauseScreen _pauseScreen;
        private readonly IRewardInterceptor _rewardInterceptor;
        private readonly Activities.OverlayScreen _overlayScreen;
        private readonly IDateTime _dateTime;
        /// <summary>
        /// Choice made in a review menu, recorded in HandleActivityEnding and loaded by
        /// GetNextSequencedActivity after that menu ends.
        /// </summary>
        private string _nextActivityForReviewMenu;
        private int _nextDatasetForReviewMenu;
        private Dictionary<string, string> _nextActivitySpecificForReviewMenu;
        private bool _logoutInProgress;

        private DateTime _lastDateTime;
        /// <summary>
        /// Actions paired with the time they become due; EndSessionAndLoadDefaultActivity adds them
        /// and Update runs and removes them.
        /// </summary>
        private List<Tuple<DateTime, Action>> _delayedActions = new List<Tuple<DateTime, Action>>();

        public SequencedOrchestrator(GameObjectBase gameObject, IActivity activity, ILogger logger, IPreferences preferences, IServerCommunication serverCommunication, IActivityLoader activityLoader, IAuthenticationInfo authenticationInfo, IPauseScreen pauseScreen, ISessionTimes sessionTimes, IRewardInterceptor rewardInterceptor, Activities.OverlayScreen overlayScreen, IDateTime dateTime, ApplicationGeneralEvents events)
            : base(gameObject, activity, logger, preferences, activityLoader, sessionTimes, events)
        {
            _serverCommunication = serverCommunication;
            AuthenticationInfo = authenticationInfo;
            _pauseScreen = pauseScreen;
            _rewardInterceptor = rewardInterceptor;
            _overlayScreen = overlayScreen;
            _dateTime = dateTime;

            _pauseScreen.ExitPressed += PauseScreenOnExitPressed;

            // The end and save events are hooked before processing starts; a missing current
            // activity throws instead.
            if (CurrentActivity != null)
            {
                CurrentActivity.Ended += HandleActivityEnding;
                CurrentActivity.OnSaveActivityProgress += (sender, args) =>
                    {
                        _serverCommunication.SaveActivityProgress(args.SavedData);
                    };
                StartActivityProcessing();
            }
            else
            {
                throw new ArgumentException("Activity " + Persistent.NextActivity + " does not exist.");
            }
        }

        private void PauseScreenOnExitPressed(object sender, PauseScreenClickedEventArgs pauseScreenClickedEventArgs)
        {
            // The default activity loads only if termination ran to completion; a faulted or
            // cancelled task leaves the current screen in place.
            _serverCommunication.TerminateSession(SessionEndingStatus.ExitButton).ContinueWith(task =>
                {
                    LoadDefaultActivity();
                }, TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        private void LoadDefaultActivity()
        {
            ActivityLoader.GetNextActivity("Initial");
        }

        /// <summary>
        /// Sequenced activities wait for the server to record completion before the next step is
        /// chosen; non-sequenced ones choose at once.
        /// </summary>
        protected virtual void HandleActivityEnding(object sender, ActivityEndedEventArgs e)
        {
            _overlayScreen.Show();
            if (!e.NonSequencedActivity)
            {
                _serverCommunication.SendActivityCompleted(e).ContinueWith(task => CheckIfOurSessionIsComplete(sender as Activity), TaskContinuationOptions.OnlyOnRanToCompletion);
            }
            else
            {
                CheckIfOurSessionIsComplete(sender as Activity);
            }

            Activity act = sender as Activity;
            // Saved for GetNextSequencedActivity, which loads this choice once its engine request
            // completes.
            if (act is SpanishUnityReviewMenu || act is UnityReviewMenu)
            {
                _nextActivityForReviewMenu = e.Activity;
                _nextDatasetForReviewMenu = e.DataSet;
                _nextActivitySpecificForReviewMenu = e.ActivitySpecific;
            }
        }

        private void CheckIfOurSessionIsComplete(Activity previousActivity)
        {
            // The session ends only when SessionTimes says not to start another activity and no
            // reward is due; a due reward keeps it going.
            if (!SessionTimes.ShouldStartNextActivity && !_rewardInterceptor.TimeForRewards())
            {
                Logger.DebugFormat("ActivityContainer: ShouldStartNextActivity: session within {0}s of ending so terminating session without starting next activity.", 60);
                EndSessionAndLoadDefaultActivity(SessionEndingStatus.Normal);
            }
            else
            {
                GetNextSequencedActivity(previousActivity);
            }
        }

        private void EndSessionAndLoadDefaultActivity(SessionEndingStatus reason)
        {
            _overlayScreen.SetOverlayScreen(Uniject.Impl.OverlayScreenType.Default);
            _serverCommunication.TerminateSession(reason).ContinueWith(subTask =>
            {
                // The default load is queued five seconds ahead; Update runs it once that time has
                // passed.
                _delayedActions.Add(new Tuple<DateTime, Action>(_dateTime.Now.AddSeconds(5), new Action(LoadDefaultActivity)));
            }, TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        /// <summary>
        /// Without a logged-in student, the loader is called with no arguments. After a review
        /// menu, the remembered choice loads. If a reward is due, it loads by name. Otherwise the
        /// engine's answer goes to LoadRequestedActivity.
        /// </summary>
        public virtual void GetNextSequencedActivity(Activity previousActivity)
        {
            if (AuthenticationInfo.IsStudentLoggedIn)
            {
                if (previousActivity is SpanishUnityReviewMenu || previousActivity is UnityReviewMenu)
                {
                    _serverCommunication.RequestActivityFromEngine().ContinueWith(task =>
                    {
                        ActivityLoader.GetNextActivity(_nextActivityForReviewMenu, _nextDatasetForReviewMenu, _nextActivitySpecificForReviewMenu);
                    }, TaskContinuationOptions.OnlyOnRanToCompletion);
                }
                else
                {
                    if (_rewardInterceptor.TimeForRewards())
                    {
                        ActivityLoader.GetNextActivity(_rewardInterceptor.SelectedReward().ToString());
                    }
                    else
                    {
                        _serverCommunication.RequestActivityFromEngine().ContinueWith(LoadRequestedActivity,TaskContinuationOptions.OnlyOnRanToCompletion);    
                    }                    
                }
            }
            else
            {
                ActivityLoader.GetNextActivity();
            }            
        }

        protected virtual void LoadRequestedActivity(Task<RequestResult> result)
        {
            // Any result that is not a successful ActivityRequestResult, including a null one,
            // sends the user back to the Initial activity.
            ActivityRequestResult requestResult = result.Result as ActivityRequestResult;
            
            if (requestResult != null && requestResult.Success)
            {
                LogActivityStart(requestResult.NextActivity,(short)requestResult.NextDataset, requestResult.ActivitySpecificData);
                ActivityLoader.GetNextActivity(requestResult.NextActivity, requestResult.NextDataset, requestResult.ActivitySpecificData, timesThrough: requestResult.TimesThrough);
            }
            else
            {
                Logger.ErrorFormat("Invalid response from the server, going back to the login screen");
                ActivityLoader.GetNextActivity("Initial");
            }
        }

        private void LogActivityStart(string activityName, short dataSet, Dictionary<string,string> activitySpecificData)
        {
            if (activitySpecificData != null)
            {
                // Pairs are written as {key,value} and joined by semicolons, for example {a,1};
                // {b,2}.
                var logstring = String.Join("; ", activitySpecificData.Select(x => "{" + x.Key + "," + x.Value + "}").ToArray());
                Logger.InfoFormat("ActivityContainer: Starting sequenced activity {0}, data set {1}, activity specific: {2}", activityName, dataSet, logstring);
            }
            else
            {
                Logger.InfoFormat("ActivityContainer: Starting sequenced activity {0}, data set {1}", activityName, dataSet);
            }
        }

        protected override void Update()
        {
            // _logoutInProgress makes the forced end fire once, and reward activities are not cut
            // off.
            if (SessionTimes.ShouldForcefullyEndCurrentActivity && !_logoutInProgress && !_rewardInterceptor.IsRewardActivity(CurrentActivity.ActivityName))
            {
                _logoutInProgress = true;
                Logger.Debug("Session terminated because it is over the grace period time.");
                // A gap of more than one minute since the previous Update is added to the
                // session's pause time before it ends.
                TimeSpan amountOfTimePassedWithNoUpdate = TimeSpan.FromTicks((_dateTime.Now - _lastDateTime).Ticks);
                if (amountOfTimePassedWithNoUpdate.TotalMinutes > 1)
                {
                    SessionTimes.AddPauseTime(amountOfTimePassedWithNoUpdate);
                }
                EndSessionAndLoadDefaultActivity(SessionEndingStatus.ExceededGracePeriod);
            }
            _lastDateTime = _dateTime.Now;

            // Due actions run in list order and are removed. The i-- after RemoveAt keeps the loop
            // from skipping the entry that moves into slot i.
            for (int i = 0; i < _delayedActions.Count; ++i)
            {
                Tuple<DateTime, Action> actionSet = _delayedActions[i];
                if (_dateTime.Now < actionSet.Item1)
                {
                    continue;
                }
                actionSet.Item2();
                _delayedActions.RemoveAt(i--);
            }
        }

        public override void Dispose()
        {
            // Only the pause-screen handler is removed here before the base class disposes.
            _pauseScreen.ExitPressed -= PauseScreenOnExitPressed;
            base.Dispose();
        }
    }
}
