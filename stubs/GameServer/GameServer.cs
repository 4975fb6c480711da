// Stand-in for the game server, not a game server: one loopback port (127.0.0.1) that answers
// the balancer login, the game session (HSServer framing: 06, 00, plugin, plugin, big-endian int32
// length, UTF-8 JSON payload) and plain http GETs for main.json, the files list and the bundles
// (zip archives of named files, as the engine stand-in's AssetBundle reads them).
// Replies are built from a state (JSON) and actions change it; see Handlers.cs for the commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace ServerStandIn
{
    public partial class GameServer : IDisposable
    {
        public const string Host = "127.0.0.1";
        public const string FilesUrl = "files.unity3d";
        public const string SharedDataUrl = "resources/buildings/shared_data.unity3d";
        public const string DictionaryUrl = "configs/game.dictionary.export.unity3d";

        private readonly object _lock = new object();
        private readonly List<Session> _sessions = new List<Session>();
        private readonly string _initialState;
        private TcpListener _listener;
        private Timer _timer;
        private volatile bool _stopped;
        private JsonNode _dictionary;
        private int _keys;

        /// <summary>The state: read it (under lock) to see what the actions changed.</summary>
        public JsonObject State { get; private set; }
        public int Port { get; private set; }
        public string DataDir { get; set; }
        public string HttpRoot { get { return "http://" + Host + ":" + Port + "/"; } }
        private readonly List<string> _requested = new List<string>();
        private readonly List<string> _received = new List<string>();

        /// <summary>Every http path asked for, in order (a copy).</summary>
        public string[] Requested { get { lock (_lock) return _requested.ToArray(); } }

        /// <summary>Every command received, by its "e", in order (a copy).</summary>
        public string[] Received { get { lock (_lock) return _received.ToArray(); } }
        public event Action<string> Log;

        /// <param name="state">a state file's path or the state's JSON text</param>
        /// <param name="port">0 takes a free port (read Port after Start)</param>
        public GameServer(string state, int port = 0, string dataDir = null)
        {
            _initialState = state.TrimStart().StartsWith("{") ? state : File.ReadAllText(state);
            State = JsonNode.Parse(_initialState).AsObject();
            Port = port;
            DataDir = dataDir ?? FindDataDir();
        }

        public GameServer Start()
        {
            _listener = new TcpListener(IPAddress.Loopback, Port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer" }.Start();
            _timer = new Timer(_ => { lock (_lock) CompleteTimers(); }, null, 1000, 1000);
            return this;
        }

        public void Stop()
        {
            _stopped = true;
            if (_timer != null) _timer.Dispose();
            if (_listener != null) _listener.Stop();
            lock (_lock)
            {
                foreach (var s in _sessions.ToList()) s.Close();
                _sessions.Clear();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>Changes the state under the server's lock (e.g. set "errors" between two steps).</summary>
        public void Change(Action<JsonObject> change)
        {
            lock (_lock) change(State);
        }

        /// <summary>Sends an event of the server's own (a new mail, another player's chat row...) to every signed-in session.</summary>
        public void Push(string e, JsonObject body)
        {
            lock (_lock) Broadcast(e, body);
        }

        /// <summary>Closes every connection, as a lost network would.</summary>
        public void DropConnections()
        {
            lock (_lock)
                foreach (var s in _sessions.ToList()) s.Close();
        }

        private static string FindDataDir()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, "data");
                    if (File.Exists(Path.Combine(candidate, "dictionary.json")))
                        return candidate;
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "data");
        }

        private void Write(string line)
        {
            var log = Log;
            if (log != null) log(line);
        }

        private void AcceptLoop()
        {
            while (!_stopped)
            {
                TcpClient client;
                try { client = _listener.AcceptTcpClient(); }
                catch { break; }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    var stream = client.GetStream();
                    int first = stream.ReadByte();
                    if (first == 6)
                        new Session(this, client, stream).Run();
                    else if (first >= 0)
                        ServeHttp(stream, (byte)first);
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }

        // ---- http ----

        private void ServeHttp(NetworkStream stream, byte first)
        {
            var head = new List<byte> { first };
            while (head.Count < 65536 && !(head.Count >= 4 && head[head.Count - 1] == '\n' && head[head.Count - 2] == '\r'
                                            && head[head.Count - 3] == '\n' && head[head.Count - 4] == '\r'))
            {
                int b = stream.ReadByte();
                if (b < 0) break;
                head.Add((byte)b);
            }
            string[] request = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n")[0].Split(' ');
            string path = request.Length > 1 ? Uri.UnescapeDataString(request[1].Split('?')[0]) : "/";
            byte[] body;
            lock (_lock)
            {
                _requested.Add(path);
                body = GetHttp(path);
            }
            Write("http GET " + path + (body == null ? " 404" : ""));
            string status = body == null ? "404 Not Found" : "200 OK";
            body = body ?? Encoding.UTF8.GetBytes("not found");
            byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/octet-stream\r\nContent-Length: "
                                                    + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(header, 0, header.Length);
            if (request[0] != "HEAD") stream.Write(body, 0, body.Length);
            stream.Flush();
        }

        /// <summary>The body served at an http path, or null (404). A bundle (.unity3d) is a zip archive of
        /// named asset files, the engine stand-in's form: the files list is files.json in files.unity3d,
        /// the dictionary dictionary.json in its bundle.</summary>
        public byte[] GetHttp(string path)
        {
            if (path.EndsWith("/main.json")) return Utf8(MainJson());
            if (path.StartsWith("/cdn/"))
            {
                string rel = path.Substring(5);
                if (rel.StartsWith("v/")) rel = rel.Substring(rel.IndexOf('/', 2) + 1);
                if (rel == FilesUrl) return Zip("files.json", Utf8(FilesList()));
                return Bundle(rel) ?? (rel.EndsWith(".unity3d") ? Placeholder(rel) : null);
            }
            if (path.StartsWith("/data/")) return ReadData(path.Substring(6));
            return null;
        }

        /// <summary>A bundle from data/: the file at its url, the dictionary's bundle, or a config bundle
        /// holding the json file named as the url without ".unity3d" (city/map/s.json); else null.</summary>
        private byte[] Bundle(string url)
        {
            if (url == DictionaryUrl)
            {
                byte[] dictionary = ReadData("dictionary.json");
                return dictionary == null ? null : Zip("dictionary.json", dictionary);
            }
            string json = Path.ChangeExtension(url, ".json");
            byte[] config = ReadData(json);
            return ReadData(url) ?? (config == null ? null : Zip(Path.GetFileName(json), config));
        }

        /// <summary>Missing art: a bundle whose main asset is an empty prefab, which the engine stand-in
        /// makes a blank placeholder of any kind (a GameObject, a sprite, a sound) and no text.</summary>
        private static byte[] Placeholder(string url)
        {
            return Zip(Path.GetFileNameWithoutExtension(url) + ".prefab", new byte[0]);
        }

        /// <summary>A zip archive holding one named file, the same bytes each time.</summary>
        private static byte[] Zip(string name, byte[] content)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                ZipArchiveEntry entry = zip.CreateEntry(name);
                entry.LastWriteTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
                using (var stream = entry.Open())
                    stream.Write(content, 0, content.Length);
            }
            return ms.ToArray();
        }

        private byte[] ReadData(string rel)
        {
            string root = Path.GetFullPath(DataDir);
            string file = Path.GetFullPath(Path.Combine(root, rel));
            if (!file.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(file)) return null;
            return File.ReadAllBytes(file);
        }

        private static string Hash(byte[] data)
        {
            return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(data)).Substring(0, 8);
        }

        private static byte[] Utf8(JsonNode node)
        {
            return Encoding.UTF8.GetBytes(node.ToJsonString());
        }

        private static byte[] Utf8(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        /// <summary>main.json: cdn, files and server point at this stand-in; the state's "main" object
        /// is laid over it (maintenance {enabled,time}, update {enabled,url,required}...).</summary>
        public JsonObject MainJson()
        {
            var main = new JsonObject
            {
                ["cdn"] = HttpRoot + "cdn/",
                ["files"] = "v/" + Hash(Utf8(FilesList())) + "/" + FilesUrl,
                ["server"] = new JsonObject { ["ip"] = Host, ["port"] = Port },
                ["maintenance"] = new JsonObject { ["enabled"] = false },
                ["update"] = new JsonObject { ["enabled"] = false },
            };
            if (State["main"] is JsonObject extra)
                foreach (var pair in extra) main[pair.Key] = Clone(pair.Value);
            return main;
        }

        /// <summary>The files list: the state's "files" array, or shared data and the dictionary.</summary>
        public JsonArray FilesList()
        {
            if (State["files"] is JsonArray files) return (JsonArray)Clone(files);
            var list = new JsonArray();
            foreach (var url in new[] { SharedDataUrl, DictionaryUrl })
            {
                // The url holds the content's hash, v/<hash>/<file> (so does main.json's files url): the
                // client's bundle cache takes a changed file anew.
                byte[] data = Bundle(url) ?? Placeholder(url);
                list.Add(new JsonObject { ["file"] = url, ["url"] = "v/" + Hash(data) + "/" + url, ["size"] = data.Length, ["required"] = true });
            }
            return list;
        }

        // ---- game protocol ----

        internal void Dispatch(Session session, byte plugin, JsonObject command)
        {
            string e = Str(command, "e");
            if (string.IsNullOrEmpty(e)) return;
            lock (_lock)
            {
                _received.Add(e);
                if (e != "usr.png") Write("recv " + command.ToJsonString());
                CompleteTimers();
                if (State["errors"] is JsonObject errors && errors[e] != null)
                {
                    session.Push("act.err", new JsonObject { ["eid"] = Clone(errors[e]), ["cmd"] = e }, plugin);
                    return;
                }
                JsonObject reply = AckOnly;
                Func<Session, JsonObject, JsonObject> handler;
                try
                {
                    if (Handlers.TryGetValue(e, out handler))
                        reply = handler(session, command);
                }
                catch (Exception ex)
                {
                    Write("error in " + e + ": " + ex);
                    session.Push("act.err", new JsonObject { ["eid"] = 1, ["cmd"] = e }, plugin);
                    return;
                }
                if (State["replies"] is JsonObject canned && canned[e] is JsonArray events)
                    foreach (var ev in events)
                        session.Push(Str(ev, "e"), (JsonObject)Clone(ev), plugin);
                if (reply != null)
                    session.Push(e, reply == AckOnly ? new JsonObject() : reply, plugin);
            }
        }

        internal void Closed(Session session)
        {
            lock (_lock) _sessions.Remove(session);
        }

        /// <summary>Sends an event to every session signed in to the game.</summary>
        private void Broadcast(string e, JsonObject body)
        {
            foreach (var s in _sessions.Where(x => x.InGame))
                s.Push(e, (JsonObject)Clone(body));
        }

        internal sealed class Session
        {
            private readonly GameServer _server;
            private readonly TcpClient _client;
            private readonly NetworkStream _stream;
            private readonly object _write = new object();
            public bool InGame;
            public byte Plugin = 1;

            public Session(GameServer server, TcpClient client, NetworkStream stream)
            {
                _server = server;
                _client = client;
                _stream = stream;
                lock (server._lock) server._sessions.Add(this);
            }

            public void Run()
            {
                try
                {
                    bool first = true;
                    while (true)
                    {
                        byte[] head = ReadExactly(first ? 7 : 8);
                        if (head == null) break;
                        int o = first ? 0 : 1;
                        first = false;
                        byte plugin = head[o + 2];
                        int length = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(head, o + 3));
                        byte[] payload = ReadExactly(length);
                        if (payload == null) break;
                        foreach (var command in ParseCommands(Encoding.UTF8.GetString(payload)))
                            _server.Dispatch(this, plugin, command);
                    }
                }
                finally
                {
                    _server.Closed(this);
                }
            }

            private byte[] ReadExactly(int count)
            {
                var buffer = new byte[count];
                int read = 0;
                while (read < count)
                {
                    int n = _stream.Read(buffer, read, count - read);
                    if (n <= 0) return null;
                    read += n;
                }
                return buffer;
            }

            public void Push(string e, JsonObject body, byte plugin = 255)
            {
                var ev = new JsonObject { ["e"] = e };
                foreach (var pair in body)
                    if (pair.Key != "e") ev[pair.Key] = Clone(pair.Value);
                _server.Write("send " + ev.ToJsonString());
                byte[] data = Encoding.UTF8.GetBytes("[" + ev.ToJsonString() + "]");
                var ms = new MemoryStream();
                ms.WriteByte(6);
                ms.WriteByte(0);
                ms.WriteByte(plugin == 255 ? Plugin : plugin);
                ms.WriteByte(plugin == 255 ? Plugin : plugin);
                ms.Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(data.Length)), 0, 4);
                ms.Write(data, 0, data.Length);
                try
                {
                    lock (_write) _stream.Write(ms.ToArray(), 0, (int)ms.Length);
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            }

            public void Close()
            {
                _client.Close();
            }
        }

        /// <summary>A payload is a JSON array of commands (the ping uses single quotes).</summary>
        internal static List<JsonObject> ParseCommands(string text)
        {
            JsonNode node;
            try { node = JsonNode.Parse(text); }
            catch (System.Text.Json.JsonException) { node = JsonNode.Parse(text.Replace('\'', '"')); }
            var list = new List<JsonObject>();
            if (node is JsonArray array) list.AddRange(array.OfType<JsonObject>());
            else if (node is JsonObject single) list.Add(single);
            return list;
        }

        // ---- helpers ----

        private static readonly JsonObject AckOnly = new JsonObject();

        internal static JsonNode Clone(JsonNode node)
        {
            return node == null ? null : JsonNode.Parse(node.ToJsonString());
        }

        internal static string Str(JsonNode node, string key)
        {
            var v = node is JsonObject o ? o[key] : null;
            if (v == null) return null;
            return v.GetValueKind() == System.Text.Json.JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();
        }

        internal static long Num(JsonNode node, string key, long fallback = 0)
        {
            var v = node is JsonObject o ? o[key] : null;
            if (v == null) return fallback;
            switch (v.GetValueKind())
            {
                case System.Text.Json.JsonValueKind.Number: return (long)double.Parse(v.ToJsonString(), System.Globalization.CultureInfo.InvariantCulture);
                case System.Text.Json.JsonValueKind.True: return 1;
                case System.Text.Json.JsonValueKind.String:
                    long n;
                    string s = v.GetValue<string>();
                    if (s == "true") return 1;
                    return long.TryParse(s, out n) ? n : fallback;
                default: return fallback;
            }
        }

        internal static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        private string NewKey(string prefix)
        {
            return prefix + Now() + "_" + Interlocked.Increment(ref _keys);
        }

        /// <summary>The state's array under a key, created when missing.</summary>
        private JsonArray List(JsonObject owner, string key)
        {
            if (!(owner[key] is JsonArray array))
            {
                array = new JsonArray();
                owner[key] = array;
            }
            return array;
        }

        private JsonObject Obj(JsonObject owner, string key)
        {
            if (!(owner[key] is JsonObject obj))
            {
                obj = new JsonObject();
                owner[key] = obj;
            }
            return obj;
        }

        private static JsonArray Arr(IEnumerable<JsonNode> nodes)
        {
            return new JsonArray(nodes.Select(Clone).ToArray());
        }

        private static JsonObject Find(JsonArray list, string key, string value)
        {
            return list.OfType<JsonObject>().FirstOrDefault(x => Str(x, key) == value);
        }
    }
}
