// Stand-in for the QA automation server the automation client works for (Automation and
// AutomationTestLogger name its hosts in code). The client reaches it as the machine's HTTP proxy
// (http_proxy, with no_proxy naming the client's own engine and media hosts), which the engine's
// web requests go through; it answers the QA server's calls (/api/RegisterDevice, GetMachineName,
// GetTest, result, ToLog, ToClientLog, CompareImage) and no others.
// It hands out the tests listed in a file (one "<test activity> <dataset> [<script entry> ...]" a
// line, e.g. "mode=OneWrong"), one per GetTest, each under a job id and log file of its own, and prints each registration, result, log
// line and image comparison it is sent. A device's name is the one it registered with (or
// "Device<N>" when it sent "unknown"); GetMachineName answers the name registered from the asking
// address. An image compares as the first one sent for its activity, dataset and expected names,
// which is kept as the baseline: the same PNG bytes pass.
// Usage: QAServer [--host 127.0.0.1] [--port 8090] [--tests <file>]   (tests default: tests.txt
// beside the program)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;

namespace QAServer
{
    internal static class Program
    {
        private static readonly Queue<string[]> Tests = new Queue<string[]>();
        private static readonly Dictionary<int, string[]> Jobs = new Dictionary<int, string[]>();
        private static readonly Dictionary<string, string> DeviceNames = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> NamesByAddress = new Dictionary<string, string>();
        private static readonly Dictionary<string, byte[]> Baselines = new Dictionary<string, byte[]>();

        private static void Main(string[] args)
        {
            var host = "127.0.0.1";
            var port = 8090;
            var tests = Path.Combine(AppContext.BaseDirectory, "tests.txt");
            for (var i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--host")
                {
                    host = args[++i];
                }
                else if (args[i] == "--port")
                {
                    port = int.Parse(args[++i]);
                }
                else if (args[i] == "--tests")
                {
                    tests = args[++i];
                }
            }
            foreach (var line in File.ReadAllLines(tests))
            {
                var test = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (test.Length >= 2 && !test[0].StartsWith("#"))
                {
                    Tests.Enqueue(test);
                }
            }

            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://" + host + ":" + port);
            var app = builder.Build();
            app.Run(Serve);
            Console.WriteLine("QA server at http://" + host + ":" + port + "/ with " + Tests.Count + " tests");
            app.Run();
        }

        private static async Task Serve(HttpContext context)
        {
            var request = context.Request;
            var call = request.Path.Value.Split('/');
            if (call.Length < 3 || call[1] != "api")
            {
                context.Response.StatusCode = 404;
                return;
            }
            var body = new MemoryStream();
            await request.Body.CopyToAsync(body);
            string answer;
            lock (Tests)
            {
                switch (call[2])
                {
                    case "RegisterDevice":
                        answer = Register(XDocument.Parse(Encoding.UTF8.GetString(body.ToArray())).Root, context.Connection.RemoteIpAddress.ToString());
                        break;
                    case "GetMachineName":
                        string name;
                        answer = NamesByAddress.TryGetValue(context.Connection.RemoteIpAddress.ToString(), out name)
                            ? new XElement("Device", new XElement("Name", name)).ToString()
                            : null;
                        break;
                    case "GetTest":
                        answer = HandOut(call.Length > 4 ? call[4] : string.Empty);
                        break;
                    case "result":
                        var job = int.Parse(call[3]);
                        Console.WriteLine("Result of job {0} ({1} dataset {2}): {3}", job, Jobs[job][0], Jobs[job][1], call[4]);
                        answer = call[4];
                        break;
                    case "ToLog":
                        var log = XDocument.Parse(Encoding.UTF8.GetString(body.ToArray())).Root;
                        Console.WriteLine("Log {0}: {1}", (string)log.Element("LogFile"), (string)log.Element("Content"));
                        answer = string.Empty;
                        break;
                    case "ToClientLog":
                        // Text for a device's log, or the device log entry the automation writes
                        // when a test starts.
                        var entry = XDocument.Parse(Encoding.UTF8.GetString(body.ToArray())).Root;
                        Console.WriteLine("Client log {0}: {1}", call.Length > 3 && call[3].Length > 0 ? call[3] : (string)entry.Element("DeviceName"),
                            entry.Name == "LogModel" ? (string)entry.Element("Content") : string.Join(", ", entry.Elements().Select(e => e.Name + "=" + e.Value)));
                        answer = string.Empty;
                        break;
                    case "CompareImage":
                        context.Response.ContentType = "application/bson";
                        answer = Compare(body.ToArray());
                        break;
                    default:
                        answer = null;
                        break;
                }
            }
            if (answer == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            await context.Response.WriteAsync(answer);
        }

        private static string Register(XElement device, string address)
        {
            var mac = (string)device.Element("MACAddress");
            string name;
            if (!DeviceNames.TryGetValue(mac, out name))
            {
                name = (string)device.Element("Name");
                if (string.IsNullOrEmpty(name) || name.ToLower() == "unknown")
                {
                    name = "Device" + (DeviceNames.Count + 1);
                }
                DeviceNames[mac] = name;
                Console.WriteLine("Registered {0} ({1}, {2}, {3})", name, mac, (string)device.Element("Platform"), (string)device.Element("OperatingSystem"));
            }
            NamesByAddress[address] = name;
            return new XElement("Device", new XElement("Name", name), new XElement("Disabled", "false")).ToString();
        }

        /// <summary>The next test under a new job id, or a test element with no test when none is left.</summary>
        private static string HandOut(string machine)
        {
            if (Tests.Count == 0)
            {
                return new XElement("Test").ToString();
            }
            var test = Tests.Dequeue();
            var job = Jobs.Count + 1;
            Jobs[job] = test;
            Console.WriteLine("Job {0}: {1} dataset {2} to {3}", job, test[0], test[1], machine);
            var answer = new XElement("Test",
                new XElement("TestName", test[0]),
                new XElement("DataSet", test[1]),
                new XElement("TestCaseID", job),
                new XElement("Product", "English"),
                new XElement("JobID", job),
                new XElement("LogFile", machine + "_" + job + ".log"),
                // The script's "name=value" entries, one a line as the client splits them.
                new XElement("Script", string.Join("\r\n", test.Skip(2))));
            // Written with its line breaks as character references, so that they come through the
            // client's XML parser as they are.
            var xml = new StringBuilder();
            using (var writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true, NewLineHandling = NewLineHandling.Entitize }))
            {
                answer.WriteTo(writer);
            }
            return xml.ToString();
        }

        private static string Compare(byte[] bson)
        {
            JObject model;
            using (var reader = new BsonReader(new MemoryStream(bson)))
            {
                model = (JObject)JToken.ReadFrom(reader);
            }
            var key = model["Activity"] + " " + model["Dataset"] + " " + model["Expected"];
            var image = model["ImageBytes"].ToObject<byte[]>();
            byte[] baseline;
            string value;
            if (!Baselines.TryGetValue(key, out baseline))
            {
                Baselines[key] = image;
                value = "Pass - New Image Saved";
            }
            else
            {
                value = baseline.SequenceEqual(image) ? "Pass" : "Fail";
            }
            Console.WriteLine("Image {0}: {1}", key, value);
            var answer = new MemoryStream();
            using (var writer = new BsonWriter(answer))
            {
                new JObject { ["Value"] = value }.WriteTo(writer);
            }
            return Encoding.UTF8.GetString(answer.ToArray());
        }
    }
}
