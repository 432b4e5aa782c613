// Stand-in for the game's HTTP server: answers the Api's form posts on 127.0.0.1 and records them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
    public sealed class GameServerStandIn : IDisposable
    {
        readonly HttpListener listener;
        readonly List<(string path, Dictionary<string, string> form)> requests = new List<(string path, Dictionary<string, string> form)>();
        int lastUserID;

        GameServerStandIn(HttpListener listener, string baseUrl)
        {
            this.listener = listener;
            BaseUrl = baseUrl;
            Task.Run(Serve);
        }

        /// <summary>"http://127.0.0.1:PORT/".</summary>
        public string BaseUrl { get; }

        /// <summary>Requests so far: the URL path (e.g. "/api/user/hit") and the form fields.</summary>
        public IReadOnlyList<(string path, Dictionary<string, string> form)> Requests
        {
            get { lock (requests) { return requests.ToArray(); } }
        }

        /// <summary>Starts listening on a free loopback port.</summary>
        public static GameServerStandIn Start()
        {
            for (int attempt = 0; ; attempt++)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                string url = "http://127.0.0.1:" + port + "/";
                HttpListener http = new HttpListener();
                http.Prefixes.Add(url);
                try
                {
                    http.Start();
                    return new GameServerStandIn(http, url);
                }
                catch (HttpListenerException) when (attempt < 5)
                {
                    http.Close();
                }
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("[GameServer] " + e.Message);
                }
            }
        }

        void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            Dictionary<string, string> form = ParseForm(request.ContentType, body);
            string path = request.Url.AbsolutePath;
            string reply = "{\"success\":true}";
            if (path.EndsWith("/user/hit"))
            {
                string userID, hash;
                form.TryGetValue("userID", out userID);
                form.TryGetValue("hash", out hash);
                if (string.IsNullOrEmpty(userID))
                {
                    userID = (1000 + ++lastUserID).ToString();
                    hash = Guid.NewGuid().ToString("N");
                }
                reply = "{\"success\":true,\"hash\":\"" + Escape(hash) + "\",\"userID\":\"" + Escape(userID) + "\"}";
            }
            Console.WriteLine("[GameServer] " + request.HttpMethod + " " + path + " " + string.Join(" ", form.Select(f => f.Key + "=" + f.Value)));
            lock (requests)
            {
                requests.Add((path, form));
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>Fields of an application/x-www-form-urlencoded or multipart/form-data body.</summary>
        static Dictionary<string, string> ParseForm(string contentType, string body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            contentType = contentType ?? "";
            int b = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && b >= 0)
            {
                string boundary = "--" + contentType.Substring(b + 9).Trim('"');
                foreach (string part in body.Split(boundary))
                {
                    int split = part.IndexOf("\r\n\r\n");
                    int name = part.IndexOf("name=");
                    if (split < 0 || name < 0 || name > split)
                    {
                        continue;
                    }
                    string key = part.Substring(name + 5, split - name - 5).Split(';', '\r')[0].Trim().Trim('"');
                    string value = part.Substring(split + 4);
                    form[key] = value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value;
                }
                return form;
            }
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                form[WebUtility.UrlDecode(key)] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }

        static string Escape(string text)
        {
            return (text ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }
}
