// Stand-in for the company's web API: the HTTP loop, routing, Basic auth, the Result envelope and
// the data kept in a folder (copied from the seed.json that ships with it, saved back on changes).
// Handlers are methods named Controller_Action(Call) in the *Handlers.cs files.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public static class Program
    {
        /// <summary>
        /// mono Server.exe --port 5080 --data DIR; runs until Ctrl+C or the process is ended.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = 5080;
            string dataDir = "server-data";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--data") dataDir = args[i + 1];
            }

            var server = new ApiServer();
            server.Start(port, dataDir);
            Console.WriteLine("Stand-in API on http://127.0.0.1:" + port + "/, data in " + Path.GetFullPath(dataDir)
                + "; point the app at it with FIELDAPP_BASE_URI=http://127.0.0.1:" + port + "/{0}/");
            var quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            quit.WaitOne();
            server.Stop();
        }
    }

    /// <summary>
    /// One request: its query (decoded, repeated names kept), body and the user of its Basic auth
    /// (null when the request sent no credentials).
    /// </summary>
    public class Call
    {
        public string Method;
        public NameValueCollection Query = new NameValueCollection();
        public byte[] Bytes;
        public JObject User;

        public string Body => Encoding.UTF8.GetString(Bytes);
        public JToken Json => Bytes.Length == 0 ? null : JToken.Parse(Body);
        public string Str(string name) => Query[name];
        public int Int(string name) => int.TryParse(Query[name], out var v) ? v : 0;
        public bool Bool(string name) => bool.TryParse(Query[name], out var v) && v;

        /// <summary>
        /// Values of name[]= or name= repeated; empty values are left out.
        /// </summary>
        public List<int> Ints(string name) => (Query.GetValues(name + "[]") ?? Query.GetValues(name) ?? new string[0])
            .Where(x => int.TryParse(x, out _)).Select(int.Parse).ToList();
    }

    public partial class ApiServer
    {
        /// <summary>
        /// Calls made before login, under /api/ instead of the api key and without credentials.
        /// </summary>
        private static readonly HashSet<string> OpenRoutes = new HashSet<string> { "login_login", "password_sendonetimepassword", "debug_databases_login_db", "debug_databases_data_db" };

        private HttpListener _listener;
        private Thread _thread;
        private string _file;

        public string DataDir { get; private set; }
        public JObject Data { get; private set; }
        public JObject Company => (JObject)Data["Company"];

        public void Start(int port, string dataDir)
        {
            DataDir = dataDir;
            Directory.CreateDirectory(dataDir);
            _file = Path.Combine(dataDir, "data.json");
            if (!File.Exists(_file))
            {
                // seed.json, then each area's seed.AREA.json merged into it (lists are joined).
                var asm = typeof(ApiServer).Assembly;
                JObject seed = null;
                foreach (var name in asm.GetManifestResourceNames().Where(n => n.StartsWith("seed") && n.EndsWith(".json")).OrderBy(n => n.Length))
                    using (var reader = new StreamReader(asm.GetManifestResourceStream(name)))
                    {
                        var part = JObject.Parse(reader.ReadToEnd());
                        if (seed == null) seed = part;
                        else seed.Merge(part, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Concat });
                    }
                File.WriteAllText(_file, seed.ToString());
            }
            Data = JObject.Parse(File.ReadAllText(_file));

            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            _thread = new Thread(Loop) { IsBackground = true };
            _thread.Start();
        }

        public void Stop()
        {
            _listener.Close();
            _thread.Join();
        }

        public void Save()
        {
            File.WriteAllText(_file, Data.ToString());
        }

        private void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = _listener.GetContext();
                }
                catch
                {
                    return;
                }
                try
                {
                    Handle(ctx);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            string raw = req.RawUrl;
            int q = raw.IndexOf('?');
            string[] path = (q < 0 ? raw : raw.Substring(0, q)).Replace("//", "/").Split('/');
            var call = new Call { Method = req.HttpMethod };
            if (q >= 0)
            {
                foreach (var pair in raw.Substring(q + 1).Split('&').Where(x => x.Length > 0))
                {
                    var kv = pair.Split(new[] { '=' }, 2);
                    call.Query.Add(Decode(kv[0]), kv.Length > 1 ? Decode(kv[1]) : "");
                }
            }
            using (var body = new MemoryStream())
            {
                req.InputStream.CopyTo(body);
                call.Bytes = body.ToArray();
            }

            string key = path.Length > 1 ? path[1] : "";
            string route = path.Length > 3 ? (path[2] + "_" + path[3]).Replace('.', '_') : null;
            bool open = key == "api" || key == "app-versions";
            MethodInfo handler = route == null ? null : GetType().GetMethod(route, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
            int status = 200;
            object reply;
            if (route == null)
            {
                reply = Env(null, true, "Field app stand-in API");
            }
            else if (!open && key != (string)Company["ApiKey"])
            {
                status = 404;
                reply = Env(null, false, "Unknown api key");
            }
            else if (handler == null || handler.GetParameters().Length != 1 || handler.GetParameters()[0].ParameterType != typeof(Call)
                || open != OpenRoutes.Contains(route.ToLowerInvariant()))
            {
                status = 404;
                reply = Env(null, false, "Unknown call " + route.Replace('_', '/'));
            }
            else if (!open && !Authenticate(req.Headers["Authorization"], call))
            {
                status = 401;
                reply = Env(null, false, "Wrong user name or password");
            }
            else
            {
                try
                {
                    reply = handler.Invoke(this, new object[] { call });
                }
                catch (TargetInvocationException ex)
                {
                    Console.WriteLine(ex.InnerException);
                    status = 500;
                    reply = Env(null, false, ex.InnerException.Message);
                }
            }

            byte[] bytes = reply as byte[] ?? Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
            var res = ctx.Response;
            res.StatusCode = status;
            res.ContentType = reply is byte[] ? "application/octet-stream" : "application/json; charset=utf-8";
            res.ContentLength64 = bytes.Length;
            res.OutputStream.Write(bytes, 0, bytes.Length);
            res.Close();
            Console.WriteLine(req.HttpMethod + " " + raw + " -> " + status);
        }

        private static string Decode(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

        /// <summary>
        /// No credentials (downloads send only the api key) pass without a user; credentials that
        /// match no user are refused.
        /// </summary>
        private bool Authenticate(string header, Call call)
        {
            string token = header != null && header.StartsWith("Basic", StringComparison.OrdinalIgnoreCase) ? header.Substring(5).Trim() : "";
            if (token.Length == 0)
            {
                return true;
            }
            string credentials;
            try
            {
                credentials = Encoding.UTF8.GetString(Convert.FromBase64String(token));
            }
            catch (FormatException)
            {
                return false;
            }
            int i = credentials.IndexOf(':');
            call.User = i < 0 ? null : FindUser(credentials.Substring(0, i));
            return call.User != null && (string)call.User["Password"] == credentials.Substring(i + 1);
        }

        /// <summary>
        /// The Result envelope {Success, Message, MessageId, Data}.
        /// </summary>
        public static JObject Env(object data, bool success = true, string message = null, int messageId = 0)
        {
            return new JObject
            {
                ["Success"] = success,
                ["Message"] = message,
                ["MessageId"] = messageId,
                ["Data"] = data == null ? JValue.CreateNull() : JToken.FromObject(data)
            };
        }

        /// <summary>
        /// A list of the data; an empty one (not stored) when the data has none.
        /// </summary>
        public JArray List(string name) => Data[name] as JArray ?? new JArray();
        public IEnumerable<JObject> Items(string name) => List(name).OfType<JObject>();
        public JObject Find(string name, int id) => Items(name).FirstOrDefault(x => (int?)x["Id"] == id);
        public static List<int> Ids(JToken item, string name) => (item?[name] as JArray)?.Values<int>().ToList() ?? new List<int>();

        public JObject FindUser(string username) => Items("Users").FirstOrDefault(u => u["Username"] != null && string.Equals((string)u["Username"], username, StringComparison.OrdinalIgnoreCase));
    }
}
