using System.IO;
using Imagine.Activities.Tests.Servers;
using Imagine.Activities.Tests.Start;
using Xunit;

namespace Imagine.Activities.Tests.Menus
{
    /// <summary>
    /// The screens a teacher or learner uses between activities, each opened where the code opens
    /// it and played with the typed input files beside Start/example-input.txt.
    /// </summary>
    public class MenuAndScreenTests
    {
        private const string MatchItUp = "activity=MatchItUp&dataset=1";

        // Not the server tests' engine port, so both can run side by side.
        private const int EnginePort = 8092;

        internal static string Play(string query, string inputFile, int timeoutSeconds = 120)
        {
            var input = File.ReadAllText(Path.Combine(ProgramRun.Root(), "Start", inputFile));
            return ProgramRun.Start(query, input, timeoutSeconds);
        }

        internal static void InOrder(string log, params string[] lines)
        {
            var at = 0;
            foreach (var line in lines)
            {
                var found = log.IndexOf(line, at);
                Assert.True(found >= 0, "'" + line + "' not found in order in:\n" + log);
                at = found + line.Length;
            }
        }

        /// <summary>
        /// Plays an input file that logs in on Initial's screens (an engine address or a site code
        /// of the stand-in on 127.0.0.1): the stand-in is reached on this test run's own host.
        /// </summary>
        private static string LogInAndPlay(string inputFile, string standIn, string standInArguments, string standInUrl,
            out string printed, string query = "")
        {
            var input = File.ReadAllText(Path.Combine(ProgramRun.Root(), "Start", inputFile))
                .Replace("127.0.0.1:8091", ProgramRun.Host + ":" + EnginePort).Replace("127.0.0.1", ProgramRun.Host);
            using (var server = new ServerTests.StandIn(standIn, "--host " + ProgramRun.Host + standInArguments, "http://" + ProgramRun.Host + standInUrl))
            {
                var log = ProgramRun.Launch("?mediaserver=" + ProgramRun.Host + ":8080" + query, input);
                printed = server.Printed;
                return log;
            }
        }

        private static string InTheCloud(string inputFile, out string printed, string query = "")
        {
            return LogInAndPlay(inputFile, "stubs/CloudServer", string.Empty, "/", out printed, query);
        }

        [Fact]
        public void ActivityMenuOpensFromItsLinkAndRunsTheQueuedActivitiesOneAfterTheOther()
        {
            // Reports and the manager need a teacher: both only say so. A section opens its
            // activities; queueing two and pressing the queue button again has the orchestrator
            // run them in turn (each skipped with F6 behind the password), then the menu again.
            var log = Play("page=activitymenu", "activitymenu-input.txt");
            Assert.DoesNotContain("No record for", log);
            InOrder(log, "Launching activity 'ActivityMenu' dataset '0'",
                "Getting Media Set: ActivityMenu",
                "not logged in as a teacher. Unable to launch reports.",
                "not logged in as a teacher. Unable to launch manager.",
                "Pressed: manualSequence",
                "Pressed: manualSequence",
                "Getting Media Set: AnimatedEverydayWords-1",
                "Getting Media Set: SingAndChant-1",
                "Getting Media Set: ActivityMenu");
        }

        [Fact]
        public void TeachersMenuOpensTheReportsAndManagerAddressesWithTheTokenAndLogsOut()
        {
            string printed;
            var log = LogInAndPlay("teacher-input.txt", "stubs/EngineServer", " --port " + EnginePort, ":" + EnginePort + "/", out printed);
            // The browser opening is recorded by the engine stand-in's Application.OpenURL.
            var engine = ProgramRun.Host + ":" + EnginePort;
            InOrder(log, "[Sessions] Teacher successfully logged in.",
                "OpenURL: http://" + engine + "/ilreports/Home?token=",
                "OpenURL: http://" + engine + "/Manager?token=",
                "Logout button clicked", "Getting Media Set: Initial");
        }

        [Fact]
        public void MuseumMenuRecordsTheChosenRewardAndItsActivityComesNext()
        {
            // In the cloud a teacher's menu offers the museum; the avatar's button is the reward's.
            string printed;
            var log = InTheCloud("museum-input.txt", out printed);
            Assert.DoesNotContain("No record for graphic", log);
            InOrder(log, "Pressed: white_museum", "Playing audio ChooseYourReward", "Pressed: MuseumMenuButton",
                "Getting Media Set: AvatarCustomization");
        }

        [Fact]
        public void UnityReviewMenuFromTheSequenceRunsTheLearnersChoiceNext()
        {
            string printed;
            var log = InTheCloud("reviewmenu-input.txt", out printed);
            // The menu is completed and the server asked, but the learner's choice comes next.
            InOrder(printed, "NEXT lee UnityReviewMenu 1", "COMPLETED lee UnityReviewMenu 1", "NEXT lee RewardSystemVideo 1");
            Assert.True(log.IndexOf("Getting Media Set: ReadAlongComprehension-1") > log.IndexOf("Starting sequenced activity UnityReviewMenu"));
            Assert.DoesNotContain("Starting sequenced activity RewardSystemVideo", log);
        }

        [Fact]
        public void SpanishUnityReviewMenuFromTheSequenceRunsTheLearnersChoiceNext()
        {
            string printed;
            var log = InTheCloud("spanishreviewmenu-input.txt", out printed, "&ProductFeature=Spanish");
            InOrder(printed, "NEXT rosa SpanishUnityReviewMenu 1", "COMPLETED rosa SpanishUnityReviewMenu 1");
            InOrder(log, "Getting Media Set: MediaSetGlobalEspanol", "Getting Media Set: SpanishUnityReviewMenu-1",
                "Getting Media Set: SilabasPractica-1");
        }

        [Fact]
        public void SpanishActivityMenuOpensForTheSpanishProductAndRunsTheChosenActivity()
        {
            var log = Play("ProductFeature=Spanish#activitymenu", "spanishactivitymenu-input.txt");
            Assert.DoesNotContain("No record for", log);
            InOrder(log, "Getting Media Set: SpanishActivityMenu", "Pressed: icon_switchLanguage",
                "Finished playing sfx audio: 'Click'", "Getting Media Set: SilabasPractica-1");
        }

        [Fact]
        public void SettingsButtonOpensTheLanguagePanelAndItsDoneHandsTheMenuBack()
        {
            // The Spanish product's panel offers English and Spanish; English is chosen and Done
            // hides the panel, so the menu's next presses open a section and its activity.
            var log = Play("ProductFeature=Spanish#activitymenu", "settings-input.txt");
            InOrder(log, "Pressed: white_settings", "Pressed:  (300, 132)", "Pressed: ButtonSprite_Settings_Done_Colored",
                "Pressed: icon_switchLanguage", "Getting Media Set: SilabasPractica-1");
        }

        [Fact]
        public void PauseScreenFromTheNavBarSendsItsReportShowsThePrivacyTextContinuesAndExitsToTheMenu()
        {
            var log = Play(MatchItUp, "pause-input.txt");
            // The report goes to the log; the privacy text's address has no server here, so the
            // window shows the code's text for a failed download.
            InOrder(log, "Pressed: ButtonSprite_NavBar_Pause", "PauseManager: Pausing",
                "****** Troubleshooting info ******\nActivity: MatchItUp: 1",
                "Privacy Button Pressed", "URL: http://umedia.vendor.example/privacypolicy.txt",
                "PauseManager: Resuming",
                "Pressed: ButtonSprite_PauseScreen_exit", "Pressed: ButtonSprite_PauseScreen_Yes_Button",
                "Getting Media Set: ActivityMenu");
        }

        [Fact]
        public void ProtectedKeysWaitForThePasswordThenTimeOutShowTheDebugWindowAndSkipTheActivity()
        {
            var log = Play("activity=SingAndChant&dataset=1", "protectedkeys-input.txt");
            // F6 before the password skips nothing; a wrong password is refused once.
            InOrder(log, "GUI window: Enter your password", "GUI window: Wrong password",
                "GUI window: Enter your password", "GUI pressed: OK",
                // The time-out replays the instruction the learner was left with.
                "Playing audio instruct2_nar", "Playing audio instruct2_nar",
                // The debug window's header takes the press that nothing took before.
                "PressEnded: RectangleSprite (130, 486) Inside",
                "Getting Media Set: ActivityMenu");
            Assert.Equal(1, Count(log, "GUI window: Wrong password"));
            Assert.True(log.IndexOf("Getting Media Set: ActivityMenu") > log.LastIndexOf("GUI pressed: OK"));
        }

        [Fact]
        public void PreferencesWindowBehindThePasswordSwitchesToTheSpanishProductAndItsMenu()
        {
            var log = Play(MatchItUp, "preferences-input.txt");
            InOrder(log, "GUI window: Preferences", "GUI pressed: Spanish", "GUI pressed: Save",
                "Getting Media Set: MediaSetGlobalEspanol", "Getting Media Set: SpanishActivityMenu",
                "Getting Media Set: SilabasPractica-1");
        }

        [Fact]
        public void WarpWindowLoadsTheTypedActivityAndDataset()
        {
            var log = Play(MatchItUp, "warp-input.txt");
            InOrder(log, "GUI window: Warp To Activity", "GUI pressed: WARP!", "Getting Media Set: Sandbox3D-1");
        }

        [Fact]
        public void PreferencesWindowOpensWhileTheWarpWindowIsShowing()
        {
            var log = ProgramRun.Start(MatchItUp, "await Going to interaction 2.5\nkeydown left ctrl\nkeydown left shift\nkey e\n" +
                "keyup left shift\nkeyup left ctrl\nwait 5\nclick 400 330\ntype a\nclick 270 260\nwait 5\nkey f8\nwait 5\nkey f9\nwait 10\nquit\n", 120);
            InOrder(log, "GUI window: Warp To Activity", "GUI window: Preferences");
        }

        private static int Count(string log, string text)
        {
            var count = 0;
            for (var at = log.IndexOf(text); at >= 0; at = log.IndexOf(text, at + text.Length))
            {
                count++;
            }
            return count;
        }
    }
}
