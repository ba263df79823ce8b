// Stand-in for the cloud service the client reaches through a local-development site code
// ("<code>@<host>_cloud", see CloudUrlProvider): the manager on port 80 of the host, the sequencer
// on 81, the logger on 82. It reads the sites in cloud.json beside it (code, settings, the sequence
// of activities it hands out, users with their passwords, roles, languages and session minutes) and
// keeps in memory what it has handed out and been sent since it started: tokens, each student's
// place in the sequence, the activity support lists, completed activities, saved progress,
// recordings, student data and logs. Every answer is computed from these and the request; every
// record is printed on standard output.
//   manager:   POST /token (grant_type password or refresh_token; no single sign-on is set up, so an
//              ssotoken grant is refused), GET /v0.9/authenticationSiteCodes/{code},
//              GET /v0.9/students/{id}, GET /v1.0/settings?token=...|sitecode=...
//   sequencer: GET /v0.2/activities?product=&clientActivitySupport= (404 until that support list has
//              been sent), POST /v0.2/activities/support, PUT /v0.2/activities (a completed activity),
//              POST /v0.2/activities (saved progress), POST /v0.2/activities/recordings,
//              PUT /v0.2/activities/recordings/{id}, GET and PUT /v0.2/studentData/{key}
//   logger:    POST /v0.2/logs (with or without a token: the entries name their user)
// The client sends PUT as a POST with an X-HTTP-Method-Override header.
// Usage: CloudServer [--host 127.0.0.1] [--data <cloud.json>]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Web;

namespace CloudServer
{
    internal static class Program
    {
        private const int ManagerPort = 80;
        private const int SequencerPort = 81;
        private const int LoggerPort = 82;

        private static readonly object Lock = new object();
        private static Data _data;
        private static readonly List<Account> Accounts = new List<Account>();
        private static readonly Dictionary<string, Account> AccessTokens = new Dictionary<string, Account>();
        private static readonly Dictionary<string, Account> RefreshTokens = new Dictionary<string, Account>();
        private static readonly Dictionary<int, JsonArray> SupportLists = new Dictionary<int, JsonArray>();
        private static readonly Dictionary<string, Recording> Recordings = new Dictionary<string, Recording>();

        private static int Main(string[] args)
        {
            var host = "127.0.0.1";
            var data = Path.Combine(AppContext.BaseDirectory, "cloud.json");
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--host" && i + 1 < args.Length)
                {
                    host = args[++i];
                }
                else if (args[i] == "--data" && i + 1 < args.Length)
                {
                    data = args[++i];
                }
            }
            _data = JsonSerializer.Deserialize<Data>(File.ReadAllText(data), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

            MediaServer.Listening.Serve(new[] { ManagerPort, SequencerPort, LoggerPort }.Select(port => "http://" + host + ":" + port + "/"),
                string.Format("Cloud for site codes \"<code>@{0}_cloud\": manager http://{0}, sequencer :{1}, logger :{2}", host, SequencerPort, LoggerPort), Serve);
            return 0;
        }

        private static void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            var method = request.Headers["X-HTTP-Method-Override"] ?? request.HttpMethod;
            var path = request.Url.AbsolutePath;
            Reply reply;
            try
            {
                var body = new MemoryStream();
                request.InputStream.CopyTo(body);
                lock (Lock)
                {
                    var call = new Call(method, path, request.QueryString, body.ToArray(), TokenAccount(request));
                    switch (request.Url.Port)
                    {
                        case ManagerPort:
                            reply = Manager(call);
                            break;
                        case SequencerPort:
                            reply = call.Account == null ? Reply.Status(401) : Sequencer(call);
                            break;
                        default:
                            // Logs come from before a login and after a session too: each entry names its user.
                            reply = Logger(call);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                reply = Reply.Status(400);
            }
            Console.WriteLine("{0} :{1}{2} {3}", method, request.Url.Port, path, reply.Code);
            try
            {
                var response = context.Response;
                response.StatusCode = reply.Code;
                var bytes = Encoding.UTF8.GetBytes(reply.Json ?? string.Empty);
                response.ContentType = "application/json";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception)
            {
            }
        }

        private static Account TokenAccount(HttpListenerRequest request)
        {
            var authorization = request.Headers["Authorization"] ?? string.Empty;
            var token = authorization.StartsWith("bearer ", StringComparison.OrdinalIgnoreCase) ? authorization.Substring(7) : request.QueryString["access_token"];
            Account account;
            lock (Lock)
            {
                return token != null && AccessTokens.TryGetValue(token, out account) ? account : null;
            }
        }

        private static Reply Manager(Call call)
        {
            if (call.Is("POST", "/token"))
            {
                var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(call.Body));
                Account account = null;
                switch (form["grant_type"])
                {
                    case "password":
                        // A student's login name carries its site: "name@code".
                        var login = form["username"] ?? string.Empty;
                        var at = login.LastIndexOf('@');
                        var site = at < 0 ? null : _data.Sites.FirstOrDefault(s => string.Equals(s.Code, login.Substring(at + 1), StringComparison.OrdinalIgnoreCase));
                        var user = site == null ? null : site.Users.FirstOrDefault(u => u.Name == login.Substring(0, at) && u.Password == form["password"]);
                        account = user == null ? null : AccountOf(site, user);
                        break;
                    case "refresh_token":
                        RefreshTokens.TryGetValue(form["refresh_token"] ?? string.Empty, out account);
                        break;
                }
                if (account == null)
                {
                    Console.WriteLine("LOGIN refused: {0} ({1})", form["username"], form["grant_type"]);
                    return Reply.Status(400, new JsonObject { ["error"] = "invalid_grant", ["error_description"] = "The user name or password is incorrect." });
                }
                var access = Guid.NewGuid().ToString("N");
                var refresh = Guid.NewGuid().ToString("N");
                // Tokens issued here are never removed and never time out, even though the reply
                // gives expires_in, which under OAuth 2.0 is the access token's lifetime in
                // seconds. A refresh token also stays usable after it has been exchanged.
                AccessTokens[access] = account;
                RefreshTokens[refresh] = account;
                Console.WriteLine("LOGIN {0} {1} at {2}", account.User.Role, account.User.Name, account.Site.Code);
                return Reply.Ok(new JsonObject
                {
                    ["access_token"] = access,
                    ["refresh_token"] = refresh,
                    ["token_type"] = "bearer",
                    ["expires_in"] = _data.TokenLifetimeSeconds,
                    ["username"] = account.User.Name,
                    ["role"] = account.User.Role,
                    ["displayName"] = account.User.DisplayName,
                    ["id"] = account.Id
                });
            }
            if (call.Is("GET", "/v0.9/authenticationSiteCodes/"))
            {
                var code = call.Tail("/v0.9/authenticationSiteCodes/");
                return _data.Sites.Any(s => string.Equals(s.Code, code, StringComparison.OrdinalIgnoreCase))
                    ? Reply.Ok(new JsonObject { ["SiteCode"] = code })
                    : Reply.Status(404);
            }
            if (call.Is("GET", "/v0.9/students/"))
            {
                if (call.Account == null || call.Tail("/v0.9/students/") != call.Account.Id.ToString())
                {
                    return Reply.Status(call.Account == null ? 401 : 403);
                }
                return Reply.Ok(new JsonObject
                {
                    ["firstLanguage"] = call.Account.User.FirstLanguage,
                    ["writtenLanguage"] = call.Account.User.WrittenLanguage,
                    ["sessionTime"] = call.Account.User.SessionTime
                });
            }
            if (call.Is("GET", "/v1.0/settings"))
            {
                Account account = null;
                var token = call.Query["token"];
                var site = token != null && AccessTokens.TryGetValue(token, out account)
                    ? account.Site
                    : _data.Sites.FirstOrDefault(s => string.Equals(s.Code, call.Query["sitecode"], StringComparison.OrdinalIgnoreCase));
                return site == null ? Reply.Status(404) : Reply.Ok(JsonNode.Parse(site.Settings.GetRawText()));
            }
            return Reply.Status(404);
        }

        private static Reply Sequencer(Call call)
        {
            var account = call.Account;
            if (call.Is("GET", "/v0.2/activities") && call.Path == "/v0.2/activities")
            {
                JsonArray supported;
                int hash;
                if (!int.TryParse(call.Query["clientActivitySupport"], out hash) || !SupportLists.TryGetValue(hash, out supported))
                {
                    return Reply.Status(404);
                }
                // The student's next step that the client can play.
                var sequence = account.Site.Sequence;
                for (var i = 0; i < sequence.Count; i++)
                {
                    var step = sequence[(account.Position + i) % sequence.Count];
                    if (supported.Any(a => (string)a["Activity"] == step.Activity && a["SupportedDataSetNums"].AsArray().Any(d => (long)d == step.DataSetNum)))
                    {
                        account.Position = (account.Position + i) % sequence.Count;
                        account.HandedOut = step;
                        Console.WriteLine("NEXT {0} {1} {2} (product {3})", account.User.Name, step.Activity, step.DataSetNum, call.Query["product"]);
                        return Reply.Ok(new JsonObject
                        {
                            ["SelectedContent"] = new JsonObject
                            {
                                ["Activity"] = step.Activity,
                                ["DataSetNum"] = step.DataSetNum,
                                ["TimesPlayed"] = account.Completed.Count(c => c == step.Activity),
                                ["ActivitySpecificDatas"] = new JsonArray()
                            },
                            ["RecordingDatas"] = new JsonArray(Recordings.Values
                                .Where(r => r.Account == account && r.Activity == step.Activity && r.Bytes > 0)
                                .Select(r => (JsonNode)new JsonObject { ["Name"] = r.Name }).ToArray())
                        });
                    }
                }
                return Reply.Status(404);
            }
            if (call.Is("POST", "/v0.2/activities/support"))
            {
                var support = JsonNode.Parse(call.Body);
                SupportLists[(int)support["ClientActivitySupport"]] = support["SupportedActivities"].AsArray();
                Console.WriteLine("SUPPORT {0}: {1} activities", (int)support["ClientActivitySupport"], support["SupportedActivities"].AsArray().Count);
                return Reply.Ok(new JsonObject());
            }
            if (call.Is("PUT", "/v0.2/activities") && call.Path == "/v0.2/activities")
            {
                var completed = JsonNode.Parse(call.Body)["CompletedActivityData"];
                var activity = (string)completed["Activity"];
                account.Completed.Add(activity);
                // The step handed out is done: the sequence moves on.
                if (account.HandedOut != null && account.HandedOut.Activity == activity)
                {
                    account.Position++;
                    account.HandedOut = null;
                }
                var scores = completed["Scores"] as JsonArray ?? new JsonArray();
                Console.WriteLine("COMPLETED {0} {1} {2} in {3}, scores: {4}", account.User.Name, activity, completed["DataSetNum"], completed["ElapsedTime"],
                    string.Join(", ", scores.Select(s => s["Skill"] + (s["Mastered"] != null ? (((bool?)s["Mastered"]) == true ? " mastered" : " not mastered") : " " + s["NumCorrect"] + "/" + s["NumPossible"]))));
                return Reply.Ok(new JsonObject());
            }
            if (call.Is("POST", "/v0.2/activities") && call.Path == "/v0.2/activities")
            {
                var progress = JsonNode.Parse(call.Body);
                var saved = progress["ActivitySavedDataCollection"] as JsonArray ?? new JsonArray();
                Console.WriteLine("PROGRESS {0} {1}: {2}", account.User.Name, progress["Activity"], string.Join(", ", saved.Select(d => d["Key"] + "=" + d["Value"])));
                return Reply.Ok(new JsonObject());
            }
            if (call.Is("POST", "/v0.2/activities/recordings") && call.Path == "/v0.2/activities/recordings")
            {
                var metadata = JsonNode.Parse(call.Body);
                var ids = new JsonArray();
                foreach (var recording in metadata["RecordingDatas"].AsArray())
                {
                    var id = Guid.NewGuid().ToString("N");
                    Recordings[id] = new Recording { Account = account, Activity = (string)metadata["Activity"], Name = (string)recording["Name"] };
                    ids.Add(id);
                }
                return Reply.Ok(new JsonObject { ["RecordingIds"] = ids });
            }
            if (call.Is("PUT", "/v0.2/activities/recordings/"))
            {
                Recording recording;
                if (!Recordings.TryGetValue(call.Tail("/v0.2/activities/recordings/"), out recording) || recording.Account != account)
                {
                    return Reply.Status(404);
                }
                recording.Bytes = call.Body.Length;
                Console.WriteLine("RECORDING {0} {1} {2}: {3} bytes", account.User.Name, recording.Activity, recording.Name, recording.Bytes);
                return Reply.Ok(new JsonObject());
            }
            if (call.Is("GET", "/v0.2/studentData/"))
            {
                // A key never stored has no value yet: an empty answer.
                string value;
                account.StudentData.TryGetValue(call.Tail("/v0.2/studentData/"), out value);
                return new Reply { Code = 200, Json = value };
            }
            if (call.Is("PUT", "/v0.2/studentData/"))
            {
                account.StudentData[call.Tail("/v0.2/studentData/")] = Encoding.UTF8.GetString(call.Body);
                Console.WriteLine("STUDENTDATA {0} {1}", account.User.Name, call.Tail("/v0.2/studentData/"));
                return Reply.Ok(new JsonObject());
            }
            return Reply.Status(404);
        }

        private static Reply Logger(Call call)
        {
            if (!call.Is("POST", "/v0.2/logs"))
            {
                return Reply.Status(404);
            }
            foreach (var entry in JsonNode.Parse(call.Body).AsArray())
            {
                Console.WriteLine("LOG {0} {1}: {2}", entry["Username"], entry["Severity"], entry["Message"]);
            }
            return Reply.Ok(new JsonObject());
        }

        private static Account AccountOf(Site site, User user)
        {
            var account = Accounts.FirstOrDefault(a => a.User == user);
            if (account == null)
            {
                account = new Account { Id = Accounts.Count + 1, Site = site, User = user };
                Accounts.Add(account);
            }
            return account;
        }

        private class Call
        {
            public Call(string method, string path, System.Collections.Specialized.NameValueCollection query, byte[] body, Account account)
            {
                Method = method;
                Path = path;
                Query = query;
                Body = body;
                Account = account;
            }

            public string Method { get; }
            public string Path { get; }
            public System.Collections.Specialized.NameValueCollection Query { get; }
            public byte[] Body { get; }
            public Account Account { get; }

            public bool Is(string method, string pathStart)
            {
                return Method == method && Path.StartsWith(pathStart, StringComparison.Ordinal);
            }

            public string Tail(string pathStart)
            {
                return Uri.UnescapeDataString(Path.Substring(pathStart.Length));
            }
        }

        private class Reply
        {
            public int Code { get; set; }
            public string Json { get; set; }

            public static Reply Ok(JsonNode json)
            {
                return new Reply { Code = 200, Json = json.ToJsonString() };
            }

            public static Reply Status(int code, JsonNode json = null)
            {
                return new Reply { Code = code, Json = json == null ? null : json.ToJsonString() };
            }
        }

        private class Data
        {
            public int TokenLifetimeSeconds { get; set; }
            public List<Site> Sites { get; set; }
        }

        private class Site
        {
            public string Code { get; set; }
            public JsonElement Settings { get; set; }
            public List<Step> Sequence { get; set; }
            public List<User> Users { get; set; }
        }

        private class Step
        {
            public string Activity { get; set; }
            public long DataSetNum { get; set; }
        }

        private class User
        {
            public string Name { get; set; }
            public string Password { get; set; }
            public string Role { get; set; }
            public string DisplayName { get; set; }
            public string FirstLanguage { get; set; }
            public string WrittenLanguage { get; set; }
            public int SessionTime { get; set; }
        }

        private class Account
        {
            public int Id { get; set; }
            public Site Site { get; set; }
            public User User { get; set; }
            public int Position { get; set; }
            public Step HandedOut { get; set; }
            public List<string> Completed { get; } = new List<string>();
            public Dictionary<string, string> StudentData { get; } = new Dictionary<string, string>();
        }

        private class Recording
        {
            public Account Account { get; set; }
            public string Activity { get; set; }
            public string Name { get; set; }
            public int Bytes { get; set; }
        }
    }
}
