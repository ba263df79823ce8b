using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Xunit;

namespace Imagine.Activities.Tests.Start
{
    /// <summary>
    /// Runs the program as the README starts it: the media server stand-in, then the start program
    /// with a launch URL and typed input. The media server is started once, on a loopback address
    /// of this test run's own (the client looks for it on port 8080 of its engine's address), so
    /// that runs side by side do not meet.
    /// </summary>
    public static class ProgramRun
    {
        private static readonly object Lock = new object();
        private static string _host;

        public static string Root()
        {
            var root = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "Resources")))
            {
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }
            return root;
        }

        /// <summary>Starts a project's program (the start program or a stand-in) with the given environment added.</summary>
        public static Process Run(string project, string arguments, IDictionary<string, string> environment = null)
        {
            var root = Root();
            var dll = Path.Combine(root, project, "bin", "Debug", "net10.0", Path.GetFileName(project) + ".dll");
            var start = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + arguments)
            {
                WorkingDirectory = root,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                UseShellExecute = false
            };
            foreach (var variable in environment ?? new Dictionary<string, string>())
            {
                start.Environment[variable.Key] = variable.Value;
            }
            return Process.Start(start);
        }

        /// <summary>The engine address the client is given: the media server stand-in's host.</summary>
        public static string Host
        {
            get
            {
                lock (Lock)
                {
                    if (_host == null)
                    {
                        var host = "127.0." + new Random().Next(1, 250) + "." + new Random().Next(2, 250);
                        var server = Run("stubs/MediaServer", "--host " + host + " --port 8080 --root Media");
                        AppDomain.CurrentDomain.ProcessExit += (sender, e) => server.Kill(true);
                        // Its request log is read and dropped: a full pipe would stall the server.
                        server.BeginOutputReadLine();
                        server.BeginErrorReadLine();
                        AwaitAnswer("http://" + host + ":8080/media/none");
                        _host = host;
                    }
                    return _host;
                }
            }
        }

        /// <summary>Waits (30 seconds at most) until a stand-in answers at the address.</summary>
        public static void AwaitAnswer(string url)
        {
            using (var http = new HttpClient())
            {
                var deadline = DateTime.Now.AddSeconds(30);
                while (true)
                {
                    try
                    {
                        http.GetAsync(url).Wait();
                        return;
                    }
                    catch (AggregateException) when (DateTime.Now < deadline)
                    {
                        Thread.Sleep(200);
                    }
                }
            }
        }

        /// <summary>
        /// Starts the program with "?engineaddress=&lt;Host&gt;&amp;" + query, types the input and
        /// returns the client's log once the program has stopped (it stops when the input is used
        /// up and the activity has ended, or at "quit").
        /// </summary>
        public static string Start(string query, string input, int timeoutSeconds = 120, IDictionary<string, string> environment = null)
        {
            return Launch("?engineaddress=" + Host + "&" + query, input, timeoutSeconds, environment);
        }

        /// <summary>
        /// Starts the program with the launch URL as given (naming no engine, the client asks for
        /// a server address or site code), types the input and returns the client's log once the
        /// program has stopped.
        /// </summary>
        public static string Launch(string launchUrl, string input, int timeoutSeconds = 120, IDictionary<string, string> environment = null)
        {
            var lines = new List<string>();
            using (var program = Run("Start", "\"" + launchUrl + "\"", environment))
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
                program.BeginErrorReadLine();
                program.StandardInput.Write(input);
                program.StandardInput.Close();
                var exited = program.WaitForExit(timeoutSeconds * 1000);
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
                return log;
            }
        }

        /// <summary>
        /// The activity, launched from its URL with its shipped data, reaches its first interaction
        /// with every media name it asks for in its media set and no exception on the way.
        /// </summary>
        public static string AssertStarts(string activity, int dataset = 1, string query = "")
        {
            // State 0 is the framework's; the activity asks for its media from its own first state on.
            var log = Start("activity=" + activity + "&dataset=" + dataset + query, "await Going to interaction 0.3\nawait Going to interaction\nwait 10\nquit\n");
            Assert.Contains("Launching activity '" + activity + "' dataset '" + dataset + "'", log);
            Assert.Contains("Going to interaction", log);
            // The lines themselves, so that a failure names the missing media.
            Assert.Empty(log.Split('\n').Where(line => line.Contains("No record for") || line.Contains("Exception")));
            return log;
        }
    }
}
