using System.Collections.Generic;
using System.IO;
using System.Threading;
using Imagine.Activities.Tests.Menus;
using Imagine.Activities.Tests.Servers;
using Imagine.Activities.Tests.Start;
using QuaviTix;
using Xunit;

namespace Imagine.Activities.Tests.Automation
{
    /// <summary>
    /// The automation as the program starts it: a test launched from its URL plays its test modes
    /// one after the other, and the automation client runs the tests the QA server hands out.
    /// </summary>
    public class AutomationTests
    {
        [Fact]
        public void LaunchedTestPlaysItsTestModesToTheirResultsAndHandsBackToTheClientMenu()
        {
            // From the wrong-answer mode OneWrong on: the launch reloads the activity for the last
            // mode, System, and after it the automation goes back to the client menu, where the
            // run ends.
            var log = ProgramRun.Start("activity=Test_MatchItUp&dataset=1&activityspecificdata=Test%3DOneWrong", string.Empty, 360);
            Assert.Contains("Final result: True TestMode: OneWrong", log);
            // The wrong pick's state is checked in the flow at the end of the mode.
            Assert.Contains("Flow: 6.0 Mode: OneWrong True = Good", log);
            Assert.Contains("Running: Test_MatchItUp-1 (Test,System)", log);
            Assert.Contains("Final result: True TestMode: System", log);
            Assert.Contains("Test is complete.  Running AutomationClientMenu", log);
            Assert.DoesNotContain("AUTOMATION TEST FAILED", log);
        }

        /// <summary>
        /// Starts the QA server stand-in with the tests given (one a line) and the client as the
        /// automation client menu, typing the input; returns the client's log and the lines the
        /// stand-in printed. The QA server's host is reached through the machine's proxy setting;
        /// the hosts given (the client's engine and media server) are not.
        /// </summary>
        private static string RunClient(string tests, string launch, string input, List<string> records, string ownHosts)
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, tests);
            using (var server = ProgramRun.Run("stubs/QAServer", "--host " + ProgramRun.Host + " --port 8090 --tests " + file))
            {
                server.OutputDataReceived += (sender, e) =>
                {
                    lock (records)
                    {
                        records.Add(e.Data);
                        Monitor.PulseAll(records);
                    }
                };
                server.BeginOutputReadLine();
                // Its first line says it is listening.
                lock (records)
                {
                    if (records.Count == 0)
                    {
                        Monitor.Wait(records, 30000);
                    }
                }
                var proxy = new Dictionary<string, string>
                {
                    { "http_proxy", "http://" + ProgramRun.Host + ":8090" },
                    { "no_proxy", ownHosts }
                };
                var log = ProgramRun.Launch(launch + "&activity=AutomationClientMenu&dataset=0", input, 360, proxy);
                server.Kill(true);
                server.WaitForExit();
                return log;
            }
        }

        [Fact]
        public void ClientRunsTheTestsTheQAServerHandsOutAndPostsTheirResults()
        {
            // Two student pass-through tests, each of the one mode its script names. The run ends
            // once the client, back in its menu, finds no test left.
            var records = new List<string>();
            var log = RunClient("Test_MatchItUp 1 TypeType=student mode=OneWrong ExpectedActivity=Test_MatchItUp\n"
                + "Test_MatchItUp 1 TypeType=student mode=System ExpectedActivity=Test_MatchItUp\n",
                "?engineaddress=" + ProgramRun.Host, "await No test to run\n", records, ProgramRun.Host);
            Assert.Contains("Final result: True TestMode: OneWrong", log);
            Assert.Contains("Final result: True TestMode: System", log);
            Assert.Contains("Result of job 1 (Test_MatchItUp dataset 1): Pass", records);
            Assert.Contains("Result of job 2 (Test_MatchItUp dataset 1): Pass", records);
        }

        [Fact]
        public void SimulatedSoundChaseChecksTheStateEightItReachesInItsFlow()
        {
            // The script names no word, so every answer is the default, right one.
            var records = new List<string>();
            var log = RunClient("Test_SoundChase 1 TypeType=student mode=simulated ExpectedActivity=Test_SoundChase\n",
                "?engineaddress=" + ProgramRun.Host, "await No test to run\n", records, ProgramRun.Host);
            Assert.Contains("Flow: 8.0 Mode: simulated True = Good", log);
        }

        [Fact]
        public void ClientComparesEachScreenshotOfATestWithItsOwnBaseline()
        {
            // IntroductionToRhyme shoots its two word-group screens on each of its two passes; each
            // shot is compared under a test ID of its own.
            var records = new List<string>();
            RunClient("Test_IntroductionToRhyme 1 TypeType=student mode=AllCorrect ExpectedActivity=Test_IntroductionToRhyme\n",
                "?engineaddress=" + ProgramRun.Host, "await No test to run\n", records, ProgramRun.Host);
            Assert.DoesNotContain(records, line => line != null && line.StartsWith("Image ") && line.EndsWith(": Fail"));
            Assert.Contains("Result of job 1 (Test_IntroductionToRhyme dataset 1): Pass", records);
        }

        [Fact]
        public void SequenceTestLogsInThroughTestInitialAndPostsItsResultToTheQAServer()
        {
            // The script names the engine and the student; Test_Initial types them on Initial's
            // login screen, the engine's licence refuses the student, and the sequence test ends
            // and posts its result before the client asks for the next test.
            var engine = ProgramRun.Host + ":8093";
            var records = new List<string>();
            string log;
            using (new ServerTests.StandIn("stubs/EngineServer", "--host " + ProgramRun.Host + " --port 8093", "http://" + engine + "/"))
            {
                log = RunClient("Test_Sequence 0 engine=" + engine + " username=sam password=blue42 mode=Automation\n",
                    "?engineaddress=" + ProgramRun.Host, "await No test to run\n", records, ProgramRun.Host);
            }
            MenuAndScreenTests.InOrder(log, "Setting server to " + engine, "Typing username: sam", "Typing Password",
                "Pressed: ButtonSprite_Login_Submit", "Error: [Error] Unable to log into server",
                "Ending Sequence Test", "No test to run");
            Assert.Contains(records, line => line != null && line.StartsWith("Result of job 1 (Test_Sequence dataset 0): "));
        }

        [Fact]
        public void CloudSequenceTestLogsTheStudentInThroughTestInitial()
        {
            // The client's site code is the cloud stand-in's (on a host of this test's own, as it
            // takes ports 80 to 82); the script's site code and student log in through Initial.
            var host = ProgramRun.Host.Split('.');
            var cloud = "127.1." + host[2] + "." + host[3];
            var site = "lincoln@" + cloud + "_cloud";
            var records = new List<string>();
            string log;
            using (new ServerTests.StandIn("stubs/CloudServer", "--host " + cloud, "http://" + cloud + "/"))
            {
                log = RunClient("Test_Sequence__Cloud 0 engine=" + site + " username=sam password=blue42 mode=Automation\n",
                    "?sitecode=" + site + "&mediaserver=" + ProgramRun.Host + ":8080",
                    "await Student successfully logged in\nquit\n", records, ProgramRun.Host + "," + cloud);
            }
            MenuAndScreenTests.InOrder(log, "Setting server to " + site, "Typing username: sam", "Typing Password",
                "Pressed: ButtonSprite_Login_Submit", "[Sessions] Student successfully logged in.");
        }

        [Fact]
        public void APathTooShortToCutIntoThreeSpansIsJunk()
        {
            // Three points moving right: no bounce, but too few for the three spans compared.
            var points = new List<Point> { new Point(0, 0), new Point(5, 0), new Point(10, 0) };
            Assert.Equal("junk", global::Imagine.Automation.Verify.VerifyMovement(points));
        }

        [Fact]
        public void AButtonTheAutomationNeverSetIsNotDown()
        {
            // Once the automation drives the input, a button it never set reads as not pressed.
            var input = new Uniject.Impl.AutomationInput(null, null) { UseAutomation = true };
            Assert.False(input.GetButtonDown("Jump"));
        }

        [Fact]
        public void AMouseButtonTheAutomationNeverPressedIsNotUp()
        {
            // Up marks a release, and a button the automation never pressed was never released.
            var input = new Uniject.Impl.AutomationInput(null, null) { UseAutomation = true };
            Assert.False(input.GetMouseButtonUp(0));
        }
    }
}
