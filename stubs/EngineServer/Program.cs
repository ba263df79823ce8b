// Stand-in for the on-premise engine that EngineProxy posts to ("<EngineAddress>/activities/Process"):
// reads the XML Request[] the client sends and answers a Response[] in the same form, computed from
// the roster in engine.json beside it (teachers, students and their groups, the product features and
// single sign-on it offers) and from what it has handed out since it started (authentication tokens).
// It holds no student licences: every group it lists for a student says the student cannot run, so a
// student's login ends in the client's LicenseLimitExceeded and no student session is started.
// Requests it does not offer are answered with an exception, as the engine answers a failed request.
// Usage: EngineServer [--host 127.0.0.1] --port <port> [--data <engine.json>]
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Xml;
using System.Xml.Serialization;
using Agatha.Common;
using Imagine.Business.Model;
using Imagine.Services.RequestsAndResponses;

namespace EngineServer
{
    internal static class Program
    {
        private const string ProcessPath = "/activities/Process";

        private static Roster _roster;
        private static readonly ConcurrentDictionary<string, Person> Tokens = new ConcurrentDictionary<string, Person>();

        // The serializers know every request and response type the client and the engine share.
        private static readonly Type[] KnownTypes = ActivitiesKnownTypesProvider.GetKnownTypes()
            .Concat(new[] { typeof(SingleSignOnDetailsRequest), typeof(SingleSignOnDetailsResponse) }).ToArray();
        private static readonly XmlSerializer RequestSerializer = new XmlSerializer(typeof(Request[]), KnownTypes);
        private static readonly XmlSerializer ResponseSerializer = new XmlSerializer(typeof(Response[]), KnownTypes);

        private static int Main(string[] args)
        {
            var host = "127.0.0.1";
            var port = 0;
            var data = Path.Combine(AppContext.BaseDirectory, "engine.json");
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--host" && i + 1 < args.Length)
                {
                    host = args[++i];
                }
                else if (args[i] == "--port" && i + 1 < args.Length)
                {
                    port = int.Parse(args[++i]);
                }
                else if (args[i] == "--data" && i + 1 < args.Length)
                {
                    data = args[++i];
                }
            }
            if (port == 0)
            {
                Console.Error.WriteLine("Usage: EngineServer [--host 127.0.0.1] --port <port> [--data <engine.json>]");
                return 1;
            }
            _roster = JsonSerializer.Deserialize<Roster>(File.ReadAllText(data), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

            MediaServer.Listening.Serve(new[] { "http://" + host + ":" + port + "/" }, "Engine at http://" + host + ":" + port + ProcessPath, Serve);
            return 0;
        }

        private static void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                if (request.HttpMethod != "POST" || request.Url.AbsolutePath != ProcessPath)
                {
                    response.StatusCode = 404;
                    Console.WriteLine("{0} {1} 404", request.HttpMethod, request.Url.AbsolutePath);
                    return;
                }
                Request[] requests;
                using (var body = XmlReader.Create(request.InputStream))
                {
                    requests = (Request[])RequestSerializer.Deserialize(body);
                }
                var responses = requests.Select(Answer).ToArray();
                var xml = new MemoryStream();
                using (var writer = XmlWriter.Create(xml, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                {
                    ResponseSerializer.Serialize(writer, responses);
                }
                response.StatusCode = 200;
                response.ContentType = "application/xml; charset=utf-8";
                response.ContentLength64 = xml.Length;
                xml.WriteTo(response.OutputStream);
                for (var i = 0; i < requests.Length; i++)
                {
                    Console.WriteLine("POST {0} {1} -> {2}", ProcessPath, requests[i].GetType().Name, Describe(responses[i]));
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                response.StatusCode = 500;
            }
            finally
            {
                try
                {
                    response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        private static string Describe(Response response)
        {
            return response.Exception != null ? "exception: " + response.Exception.Message : response.GetType().Name;
        }

        private static Response Answer(Request request)
        {
            if (request is PingRequest)
            {
                return new PingResponse();
            }
            var teacherRequest = request as AuthenticationRequest;
            if (teacherRequest != null)
            {
                // The password is not sent: the client checks it against the user's hash.
                var teacher = Find(_roster.Teachers, a => a.Account == teacherRequest.Account);
                return teacher == null ? new AuthenticationResponse() : new AuthenticationResponse
                {
                    User = new UserEx
                    {
                        ID = _roster.Teachers.IndexOf(teacher) + 1,
                        Account = teacher.Account,
                        FirstName = teacher.FirstName,
                        LastName = teacher.LastName,
                        DisplayName = teacher.FirstName + " " + teacher.LastName,
                        PasswordHash = SHA256.HashData(Encoding.UTF8.GetBytes(teacher.Password ?? string.Empty))
                    },
                    Token = NewToken(teacher)
                };
            }
            var accountRequest = request as StudentAccountAuthenticationRequest;
            if (accountRequest != null)
            {
                return StudentAnswer(Find(_roster.Students, a => a.Account == accountRequest.StudentAccount));
            }
            var numberRequest = request as StudentAuthenticationRequest;
            if (numberRequest != null)
            {
                return StudentAnswer(Find(_roster.Students, a => a.Number == numberRequest.StudentNumber));
            }
            var groupsRequest = request as ListLicensedStudentGroupsRequest;
            if (groupsRequest != null)
            {
                Person student;
                // Tokens exist only in this process's memory, keyed by their Base64 text. A token
                // issued before a restart, or never issued, gets the failure answer instead of
                // groups.
                if (groupsRequest.AuthenticationToken == null || !Tokens.TryGetValue(Convert.ToBase64String(groupsRequest.AuthenticationToken), out student))
                {
                    return Failure("The authentication token is not valid.");
                }
                // No licence is held here, so no group can run the student.
                return new ListLicensedStudentGroupsResponse
                {
                    StudentGroups = (student.Groups ?? new long[0]).Select(group => new StudentGroupLicense
                    {
                        StudentID = _roster.Students.IndexOf(student) + 1,
                        GroupID = group,
                        CanRunStudent = false
                    }).ToArray()
                };
            }
            var featureRequest = request as FeatureRequest;
            if (featureRequest != null)
            {
                var features = _roster.Features ?? new List<string>();
                return new FeatureResponse
                {
                    FeaturesAreSupported = (!featureRequest.NeedEnglish || features.Contains("English")) && (!featureRequest.NeedSpanish || features.Contains("Spanish"))
                };
            }
            if (request is SingleSignOnDetailsRequest)
            {
                return new SingleSignOnDetailsResponse { SsoEnabled = _roster.SingleSignOn };
            }
            if (request is ListMediaServersByTokenRequest)
            {
                // None listed: the client then uses the media server on port 8080 of the engine's host.
                return new ListInstitutionMediaServersResponse { MediaServers = new InstitutionMediaServer[0] };
            }
            var logRequest = request as LogRequest;
            if (logRequest != null)
            {
                foreach (var entry in logRequest.Entries ?? new QuaviTix.Logging.RawLogEntry[0])
                {
                    Console.WriteLine("LOG {0} {1}: {2}", entry.LevelStr, entry.UserName, entry.Message);
                }
                return new LogResponse();
            }
            return Failure(request.GetType().Name + " is not offered by this engine.");
        }

        private static Response StudentAnswer(Person student)
        {
            // The client checks the password against the record.
            return student == null ? new StudentAuthenticationResponse() : new StudentAuthenticationResponse
            {
                Student = new StudentEx
                {
                    ID = _roster.Students.IndexOf(student) + 1,
                    AccountName = student.Account,
                    Number = student.Number,
                    FirstName = student.FirstName,
                    LastName = student.LastName,
                    Password = student.Password,
                    HasPassword = !string.IsNullOrEmpty(student.Password)
                },
                Token = NewToken(student)
            };
        }

        private static Person Find(List<Person> accounts, Func<Person, bool> match)
        {
            return (accounts ?? new List<Person>()).FirstOrDefault(match);
        }

        private static byte[] NewToken(Person account)
        {
            var token = Guid.NewGuid().ToByteArray();
            Tokens[Convert.ToBase64String(token)] = account;
            return token;
        }

        private static Response Failure(string message)
        {
            return new Response
            {
                Exception = new ExceptionInfo { Type = typeof(InvalidOperationException).FullName, Message = message },
                ExceptionType = ExceptionType.Business
            };
        }

        private class Roster
        {
            public List<string> Features { get; set; }
            public bool SingleSignOn { get; set; }
            public List<Person> Teachers { get; set; }
            public List<Person> Students { get; set; }
        }

        private class Person
        {
            public string Account { get; set; }
            public string Number { get; set; }
            public string Password { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public long[] Groups { get; set; }
        }
    }
}
