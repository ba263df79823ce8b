using System.IO;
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

        private static string Play(string query, string inputFile)
        {
            var input = File.ReadAllText(Path.Combine(ProgramRun.Root(), "Start", inputFile));
            return ProgramRun.Start(query, input);
        }

        private static void InOrder(string log, params string[] lines)
        {
            var at = 0;
            foreach (var line in lines)
            {
                var found = log.IndexOf(line, at);
                Assert.True(found >= 0, "'" + line + "' not found in order in:\n" + log);
                at = found + line.Length;
            }
        }

        [Fact]
        public void ActivityMenuOpensFromItsLinkAndRunsTheQueuedActivitiesItsButtonsHandle()
        {
            // Reports and the manager need a teacher's login: both only say so.
            // A section opens its activities; queueing two and pressing the queue button again
            // has the orchestrator start the first.
            var log = Play("page=activitymenu", "activitymenu-input.txt");
            Assert.DoesNotContain("No record for", log);
            InOrder(log, "Launching activity 'ActivityMenu' dataset '0'",
                "Getting Media Set: ActivityMenu",
                "not logged in as a teacher. Unable to launch reports.",
                "Manager button clicked",
                "not logged in as a teacher. Unable to launch manager.",
                "Pressed: manualSequence",
                "Pressed: manualSequence",
                "Getting Media Set: NoteThis-1");
        }

        [Fact]
        public void SpanishActivityMenuOpensForTheSpanishProductAndRunsTheChosenActivity()
        {
            var input = "await Going to interaction 2.6\nwait 30\nclick 26 413\nwait 10\nclick 220 433\n" +
                "await Going to interaction 2.6\nwait 30\nclick 162 350\nawait Getting Media Set: SilabasPractica-1\nquit\n";
            var log = ProgramRun.Start("ProductFeature=Spanish#activitymenu", input);
            Assert.DoesNotContain("No record for", log);
            InOrder(log, "Getting Media Set: SpanishActivityMenu", "Pressed: icon_switchLanguage",
                "Finished playing sfx audio: 'Click'", "Getting Media Set: SilabasPractica-1");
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
        public void ProtectedKeysWaitForThePasswordThenShowTheDebugWindowAndSkipTheActivity()
        {
            var log = Play(MatchItUp, "protectedkeys-input.txt");
            // F6 before the password skips nothing; a wrong password is refused once.
            InOrder(log, "GUI window: Enter your password", "GUI window: Wrong password",
                "GUI window: Enter your password", "GUI pressed: OK",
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
