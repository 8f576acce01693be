// Stand-in for the game's server: answers each command the game posts with the reply messages
// written for that command in a folder of reply files (see WIRE.md).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public class ReplyServer
    {
        private readonly string _replyFolder;
        private int _port;
        private HttpListener _listener;

        public ReplyServer(string replyFolder, int port)
        {
            _replyFolder = replyFolder;
            _port = port;
        }

        public int Start()
        {
            if (_port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                _port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + _port + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            return _port;
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                byte[] answer = Encoding.UTF8.GetBytes(Answer(context.Request.Url.AbsolutePath, body));
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = answer.Length;
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        private string Answer(string path, string body)
        {
            int cmd, key;
            string sub;
            if (!ReadCommand(body, out cmd, out key, out sub))
            {
                string name = path.Trim('/');
                name = name.Length == 0 ? "site" : name.Substring(name.LastIndexOf('/') + 1);
                return ReadReplyFile(name) ?? string.Empty;
            }
            Console.Error.WriteLine("request " + body);
            string replies = (sub == null ? null : ReadReplyFile(cmd + "_" + sub)) ?? ReadReplyFile(cmd.ToString()) ?? "[]";
            // A file holding an object (a server error, {"err": …, "msg": …}) is the answer as it is.
            return replies.TrimStart().StartsWith("{") ? replies : "{\"key\":" + (key + 1) + ",\"replies\":" + replies + "}";
        }

        // A command that carries a sub-command in its first data field (NetRequest.requestCommand's numbered
        // commands all go out as one command) or in a field "action" (the billing actions) may have its own file,
        // <cmd>_<that field>.json.
        private static bool ReadCommand(string body, out int cmd, out int key, out string sub)
        {
            cmd = 0;
            key = 0;
            sub = null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(body))
                {
                    JsonElement root = doc.RootElement;
                    JsonElement value;
                    if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty("cmd", out value))
                    {
                        return false;
                    }
                    cmd = value.GetInt32();
                    if (root.TryGetProperty("key", out value))
                    {
                        key = value.GetInt32();
                    }
                    JsonElement first;
                    if (root.TryGetProperty("data", out value) && value.ValueKind == JsonValueKind.Object
                        && (value.TryGetProperty("0", out first) || value.TryGetProperty("action", out first)) && first.ValueKind == JsonValueKind.Number)
                    {
                        sub = first.GetRawText();
                    }
                    return true;
                }
            }
            catch (JsonException)
            {
                return false;
            }
        }

        private string ReadReplyFile(string name)
        {
            string file = Path.Combine(_replyFolder, name + ".json");
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }
    }
}
