using System.Collections.Generic;
using System.IO;
using System.Threading;
using Imagine.Activities.Tests.Start;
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
            Assert.Contains("Running: Test_MatchItUp-1 (Test,System)", log);
            Assert.Contains("Final result: True TestMode: System", log);
            Assert.Contains("Test is complete.  Running AutomationClientMenu", log);
            Assert.DoesNotContain("AUTOMATION TEST FAILED", log);
        }

        [Fact]
        public void ClientRunsTheTestsTheQAServerHandsOutAndPostsTheirResults()
        {
            // Two student pass-through tests, each of the one mode its script names.
            var tests = Path.GetTempFileName();
            File.WriteAllText(tests, "Test_MatchItUp 1 TypeType=student mode=OneWrong ExpectedActivity=Test_MatchItUp\n"
                + "Test_MatchItUp 1 TypeType=student mode=System ExpectedActivity=Test_MatchItUp\n");
            var records = new List<string>();
            using (var server = ProgramRun.Run("stubs/QAServer", "--host " + ProgramRun.Host + " --port 8090 --tests " + tests))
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
                // The QA server's host is reached through the machine's proxy setting; the
                // client's own engine and media server are not.
                var proxy = new Dictionary<string, string>
                {
                    { "http_proxy", "http://" + ProgramRun.Host + ":8090" },
                    { "no_proxy", ProgramRun.Host }
                };
                // The run ends once the client, back in its menu, finds no test left.
                var log = ProgramRun.Start("activity=AutomationClientMenu&dataset=0", "await No test to run\n", 360, proxy);
                server.Kill(true);
                server.WaitForExit();
                Assert.Contains("Final result: True TestMode: OneWrong", log);
                Assert.Contains("Final result: True TestMode: System", log);
                Assert.Contains("Result of job 1 (Test_MatchItUp dataset 1): Pass", records);
                Assert.Contains("Result of job 2 (Test_MatchItUp dataset 1): Pass", records);
            }
        }
    }
}
