using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using Xunit;

namespace Imagine.Activities.Tests.Start
{
    /// <summary>
    /// The program started as the README starts it: the media server stand-in, then the start
    /// program with a launch URL.
    /// </summary>
    public class StartTests
    {
        private static string Root()
        {
            var root = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "Resources")))
            {
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }
            return root;
        }

        private static Process Run(string root, string project, string arguments)
        {
            var dll = Path.Combine(root, project, "bin", "Debug", "net10.0", Path.GetFileName(project) + ".dll");
            return Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + arguments)
            {
                WorkingDirectory = root,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                UseShellExecute = false
            });
        }

        [Fact]
        public void LaunchUrlStartsMatchItUpAndTheExampleInputPlaysItToItsEndState()
        {
            var root = Root();
            using (var server = Run(root, "stubs/MediaServer", "--port 8080 --root Media"))
            {
                try
                {
                    using (var http = new HttpClient())
                    {
                        var deadline = DateTime.Now.AddSeconds(30);
                        while (true)
                        {
                            try
                            {
                                http.GetAsync("http://127.0.0.1:8080/media/none").Wait();
                                break;
                            }
                            catch (AggregateException) when (DateTime.Now < deadline)
                            {
                                Thread.Sleep(200);
                            }
                        }
                    }

                    var lines = new List<string>();
                    var reachedGame = new ManualResetEventSlim();
                    using (var program = Run(root, "Start", "\"?engineaddress=127.0.0.1&activity=MatchItUp&dataset=1\""))
                    {
                        // The client's log is the engine's debug output, on standard error.
                        DataReceivedEventHandler read = (sender, e) =>
                        {
                            if (e.Data == null)
                            {
                                return;
                            }
                            lock (lines)
                            {
                                lines.Add(e.Data);
                            }
                            if (e.Data.Contains("Going to interaction 7.5"))
                            {
                                reachedGame.Set();
                            }
                        };
                        program.OutputDataReceived += read;
                        program.ErrorDataReceived += read;
                        program.BeginOutputReadLine();
                        // The example input: the balloons clicked in turn until every example is answered.
                        program.StandardInput.Write(File.ReadAllText(Path.Combine(root, "Start", "example-input.txt")));
                        program.StandardInput.Close();
                        program.BeginErrorReadLine();
                        var reached = reachedGame.Wait(TimeSpan.FromSeconds(300));
                        program.Kill(true);

                        var log = string.Join("\n", lines);
                        Assert.True(reached, log);
                        Assert.Contains("Launching activity 'MatchItUp' dataset '1'", log);
                        Assert.Contains("Finished getting Media Set: MatchItUp-1", log);
                        // The balloons take the presses, and the game runs through its examples
                        // (state 4), the answers (5) and the review (6) to the end (7), where it
                        // scores the activity and asks for Let's Go.
                        Assert.Contains("Pressed: redBalloon", log);
                        // The audio manager reports the instruction finished before the state that
                        // waits for it moves on.
                        var finished = log.IndexOf("Finished playing audio");
                        Assert.True(finished >= 0 && finished < log.IndexOf("Going to interaction 4.0"));
                        Assert.True(log.IndexOf("Going to interaction 4.0") < log.IndexOf("Going to interaction 5.0"));
                        Assert.True(log.IndexOf("Going to interaction 5.0") < log.IndexOf("Going to interaction 7.0"));
                        Assert.Contains("Playing audio letsgo", log);
                    }
                }
                finally
                {
                    server.Kill(true);
                }
            }
        }
    }
}
