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
        public void LaunchUrlStartsMatchItUpAndTheExampleInputPlaysItToItsEndAndScore()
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
                        };
                        program.OutputDataReceived += read;
                        program.ErrorDataReceived += read;
                        program.BeginOutputReadLine();
                        // The example input: each word's balloon once, every example answered with the
                        // red balloon, then Let's Go at the end and again on the reward screen.
                        program.StandardInput.Write(File.ReadAllText(Path.Combine(root, "Start", "example-input.txt")));
                        program.StandardInput.Close();
                        program.BeginErrorReadLine();
                        // The program stops by itself once the activity has ended.
                        var exited = program.WaitForExit(300000);
                        if (!exited)
                        {
                            program.Kill(true);
                        }
                        program.WaitForExit();

                        string log;
                        lock (lines)
                        {
                            log = string.Join("\n", lines);
                        }
                        Assert.True(exited, log);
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
                        // Let's Go opens the reward screen; its Let's Go ends the activity with the
                        // red balloon's word mastered (all its examples right) and the blue one's not.
                        Assert.True(log.IndexOf("Pressed: ButtonSprite_NavBar_LetsGo") < log.IndexOf("Going to interaction -9999.0"));
                        Assert.Contains("Score: Vocab_predict mastered", log);
                        Assert.Contains("Score: Vocab_observe not mastered", log);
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
