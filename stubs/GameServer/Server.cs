// Stand-in for the game's server: a small HTTP server on the loopback that speaks the client's protocol and keeps one player
// per account in memory. Each request the client sends is a static method marked [Cgi(path)] (taking the request and its
// player) in this folder's files; each config file the client fetches from APP_ROOT or CDN_ROOT is one marked [ConfigFile(name)].
// It logs one line per request (path and ret); tests can read the requests it got and replace one path's answer.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CgiAttribute : Attribute
    {
        public readonly string Path;

        public CgiAttribute(string path)
        {
            Path = path;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ConfigFileAttribute : Attribute
    {
        public readonly string Name;

        public ConfigFileAttribute(string name)
        {
            Name = name;
        }
    }

    public sealed class Server : IDisposable
    {
        // The client's CGI root on a Tencent build (GameSettings.GetCgiUrl), and the roots of its files beside it
        public const string CgiRoot = "islandwg/m/", AppRoot = "islandwg/app/", CdnRoot = "islandwg/cdn/";

        private static readonly Dictionary<string, Func<Request, Player, JsonObject>> s_cgis = Marked<CgiAttribute, Func<Request, Player, JsonObject>>(a => a.Path);
        private static readonly Dictionary<string, Func<JsonObject>> s_files = Marked<ConfigFileAttribute, Func<JsonObject>>(a => a.Name);
        private static readonly ConcurrentDictionary<string, string> s_fileTexts = new ConcurrentDictionary<string, string>();

        private readonly HttpListener m_listener = new HttpListener();
        private readonly ConcurrentQueue<Request> m_requests = new ConcurrentQueue<Request>();
        private readonly ConcurrentDictionary<string, Func<Request, Player, object>> m_answers = new ConcurrentDictionary<string, Func<Request, Player, object>>();
        public readonly Accounts Players = new Accounts();
        public readonly string Url;
        public Action<string> Log;

        public Server(int port)
        {
            Url = "http://127.0.0.1:" + port + "/";
            m_listener.Prefixes.Add(Url);
            m_listener.Start();
            Task.Run(Serve);
        }

        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            using (Server server = new Server(port))
            {
                server.Log = Console.WriteLine;
                Console.WriteLine("The game's server stand-in serves " + server.CgiUrl + "; Ctrl+C ends it.");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }

        public string CgiUrl
        {
            get { return Url + CgiRoot; }
        }

        public Request[] Requests
        {
            get { return m_requests.ToArray(); }
        }

        // For tests: the path's answer comes from this function instead: its JSON object is sent as the reply's data,
        // a string is sent as the body itself, null fails the request with HTTP 500.
        public void Answer(string path, Func<Request, Player, object> answer)
        {
            m_answers[path] = answer;
        }

        // A config file's name as the login reply gives it: "name-<digest of its content>.json", so a changed file gets a new name
        public static string SignedName(string name)
        {
            return name + "-" + Digest(FileText(name)).Substring(0, 8) + ".json";
        }

        public static string Digest(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", string.Empty).ToLowerInvariant();
            }
        }

        private static string FileText(string name)
        {
            return s_fileTexts.GetOrAdd(name, n => s_files[n]().ToJsonString());
        }

        private static Dictionary<string, T> Marked<TAttribute, T>(Func<TAttribute, string> key) where TAttribute : Attribute where T : Delegate
        {
            Dictionary<string, T> found = new Dictionary<string, T>();
            foreach (MethodInfo method in typeof(Server).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            {
                TAttribute mark = method.GetCustomAttribute<TAttribute>();
                if (mark != null) found.Add(key(mark), (T)method.CreateDelegate(typeof(T)));
            }
            return found;
        }

        private async Task Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await m_listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                // One request at a time, so the handlers share the players without locks
                Handle(context);
            }
        }

        private void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.TrimStart('/');
            int status = 200;
            string body, note;
            try
            {
                body = path.StartsWith(CgiRoot) ? Cgi(context.Request, path.Substring(CgiRoot.Length), ref status, out note) : ConfigFile(path, ref status, out note);
            }
            catch (Exception e)
            {
                status = 500;
                body = null;
                note = "failed (500): " + e.GetType().Name + ": " + e.Message;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body ?? string.Empty);
            try
            {
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (HttpListenerException e)
            {
                note += "; the client left: " + e.Message;
            }
            if (Log != null) Log(path + " " + note);
        }

        // A request of the client's: decrypted when it carries the Syhm headers (the shared key at login, the player's key
        // after it), answered in the client's envelope under the same key
        private string Cgi(HttpListenerRequest http, string path, ref int status, out string note)
        {
            Request request = new Request { Path = path, Players = Players };
            foreach (string name in http.Headers.AllKeys) request.Headers[name] = http.Headers[name];
            string text = new StreamReader(http.InputStream, Encoding.UTF8).ReadToEnd();
            Player player = Players.Find(request.Uid);
            if (request.Headers.ContainsKey("Syhm-Uid")) text = Decrypt(request, text, player);
            request.ReadForm(text);
            m_requests.Enqueue(request);

            Func<Request, Player, object> answer;
            Func<Request, Player, JsonObject> handler;
            object reply;
            if (m_answers.TryGetValue(path, out answer)) reply = answer(request, player);
            else if (s_cgis.TryGetValue(path, out handler)) reply = handler(request, player);
            else
            {
                status = 404;
                note = "no handler (404)";
                return null;
            }
            JsonObject data = reply as JsonObject;
            if (reply == null) status = 500;
            note = reply == null ? "failed (500)" : data != null ? "ret " + data["ret"] : "answered as set";
            if (data == null) return reply as string;
            string json = new JsonObject { ["_d"] = data, ["_t"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() }.ToJsonString();
            return request.Key != null ? BodyCrypt.Encrypt(json, request.Key) : json;
        }

        // Uid 0 comes under the shared key; a player's request under its key, except those the client still sends under
        // the shared key (report/info/ before play)
        private static string Decrypt(Request request, string text, Player player)
        {
            if (player != null)
            {
                try
                {
                    request.Key = player.Secret;
                    return BodyCrypt.Decrypt(text, request.Key);
                }
                catch (CryptographicException)
                {
                }
            }
            request.Key = BodyCrypt.SharedKey;
            return BodyCrypt.Decrypt(text, request.Key);
        }

        // A config file under APP_ROOT or CDN_ROOT, by its signed name, or a bundle under APP_ROOT
        private static string ConfigFile(string path, ref int status, out string note)
        {
            string file = path.Substring(path.LastIndexOf('/') + 1);
            int dash = file.LastIndexOf('-');
            string name = dash > 0 ? file.Substring(0, dash) : file;
            if ((path.StartsWith(AppRoot) || path.StartsWith(CdnRoot)) && s_files.ContainsKey(name) && SignedName(name) == file)
            {
                note = "file";
                return FileText(name);
            }
            if (path.StartsWith(AppRoot) && Configs.IsBundle(file))
            {
                note = "bundle";
                return file;
            }
            status = 404;
            note = "no such file (404)";
            return null;
        }

        public void Dispose()
        {
            m_listener.Close();
        }
    }
}
