using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Imagine.Activities.Tests.Start;
using Imagine.Framework;
using Xunit;

namespace Imagine.Activities.Tests.Servers
{
    /// <summary>
    /// The program started without an activity, as the README starts it: Initial asks for the
    /// server, the user logs in with typed input, and the engine or cloud stand-in answers. Each
    /// test starts the stand-in it needs and reads what the stand-in prints: the engine on the
    /// media server's host, the cloud on the addresses its local-development site code points at.
    /// </summary>
    public class ServerTests
    {
        private const int EnginePort = 8091;

        private static string Engine
        {
            get { return ProgramRun.Host + ":" + EnginePort; }
        }

        private static string MediaServer
        {
            get { return "?mediaserver=" + ProgramRun.Host + ":8080"; }
        }

        private static StandIn EngineServer()
        {
            return new StandIn("stubs/EngineServer", "--host " + ProgramRun.Host + " --port " + EnginePort, "http://" + Engine + "/");
        }

        private static StandIn CloudServer()
        {
            return new StandIn("stubs/CloudServer", string.Empty, "http://127.0.0.1/");
        }

        /// <summary>A stand-in running until disposed, with the lines it has printed.</summary>
        internal sealed class StandIn : IDisposable
        {
            private readonly Process _server;
            private readonly List<string> _lines = new List<string>();

            public StandIn(string project, string arguments, string url)
            {
                _server = ProgramRun.Run(project, arguments);
                DataReceivedEventHandler read = (sender, e) =>
                {
                    if (e.Data != null)
                    {
                        lock (_lines)
                        {
                            _lines.Add(e.Data);
                        }
                    }
                };
                _server.OutputDataReceived += read;
                _server.ErrorDataReceived += read;
                _server.BeginOutputReadLine();
                _server.BeginErrorReadLine();
                ProgramRun.AwaitAnswer(url);
            }

            public string Printed
            {
                get
                {
                    lock (_lines)
                    {
                        return string.Join("\n", _lines);
                    }
                }
            }

            public void Dispose()
            {
                _server.Kill(true);
                _server.WaitForExit();
                _server.Dispose();
            }
        }

        private static string Input(string file)
        {
            return File.ReadAllText(Path.Combine(ProgramRun.Root(), "Start", file)).Replace("127.0.0.1:8091", Engine);
        }

        [Fact]
        public void CloudStudentLogsInAndPlaysTheServersSequenceOneActivityAfterTheOther()
        {
            string log, printed;
            using (var cloud = CloudServer())
            {
                log = ProgramRun.Launch(MediaServer, Input("example-input-cloud-student.txt"), 240);
                printed = cloud.Printed;
            }
            // The wrong password is refused with the client's message, the right one accepted.
            Assert.Contains("LOGIN refused: sam@lincoln (password)", printed);
            Assert.Contains("Login: The user name or password is not right. Please try again.", log);
            Assert.Contains("[Sessions] Student successfully logged in.", log);
            // The server names the activities one by one; each completion reaches it before the next.
            Assert.True(log.IndexOf("Starting sequenced activity RewardSystemVideo, data set 1") < log.IndexOf("Starting sequenced activity YourTurnToTalk, data set 2"));
            Assert.True(printed.IndexOf("COMPLETED sam RewardSystemVideo 1") < printed.IndexOf("NEXT sam YourTurnToTalk 2"));
            Assert.Contains("COMPLETED sam YourTurnToTalk 2", printed);
            // The recording goes through the uploader and the wave converter, the log through the uploader.
            Assert.Contains("RECORDING sam YourTurnToTalk Your Turn to Talk - comeHere", printed);
            Assert.Contains("LOG sam ", printed);
            Assert.DoesNotContain("Exception", log);
        }

        [Fact]
        public void EngineStudentLoginEndsInTheLicenceRefusal()
        {
            string log, printed;
            using (var engine = EngineServer())
            {
                log = ProgramRun.Launch(MediaServer, Input("example-input-engine-student.txt"));
                printed = engine.Printed;
            }
            Assert.Contains("Login: Every license of your school is in use. Please ask your teacher or administrator.", log);
            Assert.DoesNotContain("successfully logged in", log);
            Assert.Contains("ListLicensedStudentGroupsRequest -> ListLicensedStudentGroupsResponse", printed);
            Assert.DoesNotContain("StartStudentRequest", printed);
        }

        [Fact]
        public void TeacherLoginWithTheRightPasswordReachesTheActivityMenu()
        {
            var input = string.Join("\n", "await Going to interaction 2.3", "click 400 345", "type " + Engine, "click 400 265",
                "await Going to interaction 5.5", "click 400 318", "type mrivera", "click 400 258", "type garden", "click 400 192",
                "await Login:", "click 400 258", "key Backspace", "key Backspace", "key Backspace", "key Backspace", "key Backspace", "key Backspace",
                "type garden7", "click 400 192", "await Getting Media Set: ActivityMenu", "quit", "");
            string log;
            using (EngineServer())
            {
                log = ProgramRun.Launch(MediaServer, input);
            }
            // The client checks the password against the hash the engine sends.
            Assert.Contains("Login: The user name or password is not right. Please try again.", log);
            Assert.True(log.IndexOf("Login: The user name") < log.IndexOf("[Sessions] Teacher successfully logged in."));
            Assert.Contains("Loading activity menu", log);
        }

        [Fact]
        public void SessionWhoseTimeIsUpEndsAndGoesBackToTheLogin()
        {
            var input = string.Join("\n", "await Going to interaction 2.3", "click 400 345", "type lincoln@127.0.0.1_cloud", "click 400 265",
                "await Going to interaction 5.5", "click 400 318", "type ana", "click 400 258", "type red7", "click 400 192",
                "await terminating session", "await Getting Media Set: Initial", "await Going to interaction 5.5", "quit", "");
            string log, printed;
            using (var cloud = CloudServer())
            {
                log = ProgramRun.Launch(MediaServer, input);
                printed = cloud.Printed;
            }
            // Ana's session lasts a minute: less than a minute is left once the login has ended.
            Assert.Contains("[Sessions] Student successfully logged in.", log);
            Assert.DoesNotContain("Starting sequenced activity", log);
            Assert.DoesNotContain("NEXT ana", printed);
        }

        [Fact]
        public void FullCachingDownloadsTheProductsMediaBeforeTheLogin()
        {
            string log;
            using (CloudServer())
            {
                log = ProgramRun.Launch("?sitecode=oakwood@127.0.0.1_cloud&mediaserver=" + ProgramRun.Host + ":8080", "await Finished caching\nquit\n");
            }
            Assert.Contains("We have a match on CachingMode for value Full", log);
            var caching = log.Substring(log.IndexOf("Beginning caching"));
            // The download queue fetches each file by its MD5 name, YourTurnToTalk's recorder too.
            Assert.Matches(new Regex(@"Downloading http://[0-9.:]+/media/b1/b1bba68a479acd4e72eeea8861d8d8b6\.png\.\n"), caching);
        }

        [Fact]
        public void ReleasedActivitiesAreSequencedAndTheMenusOfferAlphaOnes()
        {
            var sequence = ActivityNameMap.CompletedSequenceActivities.Select(pair => pair.ClassName).ToList();
            // Production / All, and Qualified / Released.
            Assert.Contains("RewardSystemVideo", sequence);
            Assert.Contains("YourTurnToTalk", sequence);
            // Internal is an alpha level, Regression a beta one.
            Assert.DoesNotContain("MatchItUp", sequence);
            Assert.DoesNotContain("SyllableSplit", sequence);
            var all = ActivityNameMap.AllActivities.Select(pair => pair.ClassName).ToList();
            Assert.Contains("MatchItUp", all);
            // Beta but hidden (Developer).
            Assert.DoesNotContain("VocrabIsland", all);
        }
    }
}
