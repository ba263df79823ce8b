using Imagine.Activities;
using Imagine.Automation.Interface;
using Imagine.Framework.ServerCommunication;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Static;
using UnityEngine;
using Zenject;

namespace Imagine.Framework
{
    /// <summary>
    /// The start-up behaviour of scene "ILE". Once the root container is installed it finishes the
    /// logging set-up, lets a launch URL name the activity, loads the global media, creates the
    /// activity that Persistent names and hands it to the orchestrator of the current mode. When
    /// that activity ends, the loader reloads "ILE" and the next one starts here again.
    /// </summary>
    public class Bootstrap : MonoBehaviour
    {
        /// <summary>
        /// The first activity of a run: the login.
        /// </summary>
        public const string FirstActivity = "Initial";

        [Inject]
        public DiContainer Container;

        public ActivityOrchestrator Orchestrator { get; private set; }

        void Start()
        {
            if (string.IsNullOrEmpty(Persistent.NextActivity))
            {
                Persistent.NextActivity = FirstActivity;
            }

            Container.Resolve<LoggingModule.Finisher>().Finish();
            Container.Resolve<UrlDelegator>().Start();

            // A launch URL that names an activity has the loader reload the scene for it.
            if (Application.isLoadingLevel)
            {
                return;
            }

            // A learner who has not logged in gets the menu mode's languages before the media are
            // looked up in them.
            if (!Container.Resolve<IAuthenticationInfo>().IsStudentLoggedIn)
            {
                MenuOrchestrator.SetStudentLanguages(Container.Resolve<IPreferences>());
            }

            // A failure inside a continuation would only fault its task, so it is logged here.
            Container.Resolve<GlobalMediaContainer>().DownloadGlobalMediaAndPrepareStubs()
                .ContinueWith(globalMedia => Container.Resolve<MediaSetFactory>()
                    .LookupMedia(Persistent.NextActivity, Persistent.DataSet)
                    .ContinueWith(mediaSet =>
                    {
                        try
                        {
                            StartActivity(mediaSet.Result);
                        }
                        catch (System.Exception exception)
                        {
                            Debug.LogException(exception);
                        }
                    }));
        }

        private void StartActivity(IMediaSet mediaSet)
        {
            using (var scope = Container.CreateScope())
            {
                scope.Bind<IMediaSet>().ToInstance(mediaSet).When(context => context.ObjectType != typeof(TimeOutManager));
                var activity = Container.Resolve<ActivityFactory>().Create(Persistent.NextActivity, Persistent.DataSet);
                // The activity stays bound: a 3D scene it loads injects it (the scene's installer
                // falls back to this container).
                Container.Bind<IActivity>().ToInstance(activity);
                Container.Bind<Activity>().ToInstance(activity);
                // The automation's sequenced orchestrator plays a student's sequence; a test run
                // with no student goes on through the menu orchestrator, which loads the next test
                // mode that the ended activity names.
                if (Container.Resolve<IAuthenticationInfo>().IsStudentLoggedIn)
                {
                    Orchestrator = Container.Resolve<IAutomationDetector>().IsAutomation
                        ? Container.Resolve<Imagine.Automation.SimCliSequencedOrchestrator>()
                        : Container.Resolve<SequencedOrchestrator>();
                }
                // The login is sequenced too: when it ends, a student's session asks the server
                // for the first activity and anyone else goes on to the menu.
                else if (Persistent.NextActivity == FirstActivity)
                {
                    Orchestrator = Container.Resolve<SequencedOrchestrator>();
                }
                else
                {
                    Orchestrator = Container.Resolve<MenuOrchestrator>();
                }
            }
        }
    }
}
