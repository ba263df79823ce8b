/*
 * Runs an activity in menu mode. It loads the learner's language settings from preferences, starts
 * the activity, and picks the next activity whenever the current one ends or the pause screen's
 * exit is pressed. When an activity ends, rewards come first, then queued activities, then
 * whatever the ended event names.
 */
using System;
using Imagine;
using QuaviTix;
using QuaviTix.Extensions;
using QuaviTix.Support;
using Imagine.Interface;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Static;
using LanguageSupportOptions = QuaviTix.Support.LanguageSupportOptions;

namespace Imagine.Framework
{
    public class MenuOrchestrator : ActivityOrchestrator
    {
        private readonly IPauseScreen _pauseScreen;
        private IRewardInterceptor _rewardInterceptor;

        public MenuOrchestrator(GameObjectBase gameObject, IActivity activity, ILogger logger, IPreferences preferences, IActivityLoader activityLoader, IPauseScreen pauseScreen, ISessionTimes sessionTimes, ApplicationGeneralEvents events, IRewardInterceptor rewardInterceptor)
            : base(gameObject, activity, logger, preferences, activityLoader, sessionTimes, events)
        {
            _rewardInterceptor = rewardInterceptor;
            _pauseScreen = pauseScreen;

            // A missing activity is rejected here, before any handler is attached, and the error
            // message names the value in Persistent.NextActivity.
            if (CurrentActivity != null)
            {
                SetStudentLanguages(preferences);

                CurrentActivity.Ended += HandleActivityEnding;
                _pauseScreen.ExitPressed += PauseScreenOnExitPressed;
                StartActivityProcessing();
            } 
            else
            {
                throw new ArgumentException(string.Format("Activity {0} does not exist.", Persistent.NextActivity));
            }
        }


        /// <summary>
        /// The menu-mode learner's languages and support, from the preferences; the start-up
        /// applies them before it looks up the first activity's media.
        /// </summary>
        public static void SetStudentLanguages(IPreferences preferences)
        {
            string studentL1;
            // Each setting changes Student only when its key exists and its value parses;
            // otherwise the current value stays.
            if (preferences.HasKey("MenuModeStudentL1"))
            {
                studentL1 = preferences.GetString("MenuModeStudentL1");
                Language studentL1Language = default(Language);
                if (studentL1.ToEnum<Language>(out studentL1Language))
                {
                    Student.L1 = studentL1Language;
                }
            }

            string studentLangSupport;
            if (preferences.HasKey("MenuModeStudentLanguageSupportOptions"))
            {
                studentLangSupport = preferences.GetString("MenuModeStudentLanguageSupportOptions");
                LanguageSupportOptions studentLangSupportOptions = default(LanguageSupportOptions);
                if (studentLangSupport.ToEnum(out studentLangSupportOptions))
                {
                    Student.LanguageSupportOptions = studentLangSupportOptions;
                }
            }

            Product productLine = default(Product);
            // A product feature that does not parse counts as Imagine.
            if (!preferences.GetString("ProductFeature").ToEnum(out productLine))
            {
                productLine = Product.Imagine;
            }

            // Imagine learners get English as L2, and any other product gets Spanish;
            // MediaSet.LookupAudio compares against this L2 to decide whether an English fallback
            // is allowed.
            Student.L2 = productLine == Product.Imagine ? Language.EN : Language.ES;
        }

        void HandleActivityEnding(object sender, ActivityEndedEventArgs e)
        {
            // A due reward comes before the queue. A queued activity is dequeued, so each one runs
            // once. Only after both does the ended event's activity or the default next activity
            // apply.
            if (_rewardInterceptor.TimeForRewards())
            {
                ActivityLoader.GetNextActivity(_rewardInterceptor.SelectedReward().ToString());
            }
            else if (Persistent.QueuedActivites != null && Persistent.QueuedActivites.Count > 0)
            {
                ActivityInstance queuedActivity = Persistent.QueuedActivites.Dequeue();
                ActivityLoader.GetNextActivity(queuedActivity.Activity, queuedActivity.Dataset, queuedActivity.ActivitySpecificData);
            }
            else if (e.Activity == null)
            {
                // When the ended event names no activity, the loader picks its default next
                // activity.
                ActivityLoader.GetNextActivity();
            }
            else
            {
                ActivityLoader.GetNextActivity(e.Activity, e.DataSet, e.ActivitySpecific);
            }
        }

        void PauseScreenOnExitPressed(object sender, PauseScreenClickedEventArgs pauseScreenClickedEventArgs)
        {
            // Exit from the pause screen goes to the loader's default next activity, as an ending
            // with no activity named does.
            ActivityLoader.GetNextActivity();
        }

        public override void Dispose()
        {
            if (this._pauseScreen != null)
            {
                // Detaches the exit handler before base disposal, so a later exit press no longer
                // reaches this orchestrator.
                this._pauseScreen.ExitPressed -= PauseScreenOnExitPressed;
            }
            base.Dispose();
        }
    }
}
