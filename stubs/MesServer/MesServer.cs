/*
 * Stand-in for the MES server, written from the client's calls (Torrozo.Core.MES.JC.JCFabAuto).
 * Listens on 127.0.0.1 only and is reached as an HTTP proxy (WebRequest.DefaultWebProxy), so it
 * takes absolute request URIs whatever their host and answers by path: the lot lookup from the lots
 * it keeps, check-in of known lots with a new batch ID it records, check-out of a recorded batch.
 * Unknown lots and batches get a failure reply. A TcpListener with a minimal HTTP/1.1 handler,
 * since HttpListener refuses foreign hosts unless bound to all interfaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace MesStandIn
{
    public class MesLot
    {
        public string Lot { get; set; }

        public string Recipe { get; set; }

        public string Tag { get; set; }

        public List<string> Components { get; set; }
    }

    public class MesCheckIn
    {
        public string BatchId { get; set; }

        public string EquipmentName { get; set; }

        public string Lots { get; set; }

        public string Components { get; set; }

        public string LotTags { get; set; }

        public string UserId { get; set; }

        public string Recipe { get; set; }

        public string LoadTime { get; set; }

        // user of the check-out, null while the batch is checked in
        public string CheckOutUserId { get; set; }
    }

    public class MesServer : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly Dictionary<string, MesLot> _lots = new Dictionary<string, MesLot>();
        private readonly List<MesCheckIn> _checkIns = new List<MesCheckIn>();
        private Thread _acceptThread;

        // port 0 takes a free port; Port tells which
        public MesServer(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        // "http://127.0.0.1:<port>", for new WebProxy(...)
        public string ProxyAddress
        {
            get { return "http://127.0.0.1:" + Port; }
        }

        public List<MesCheckIn> CheckIns
        {
            get { lock (_checkIns) return _checkIns.ToList(); }
        }

        public void AddLot(string lot, string recipe, string tag, params string[] components)
        {
            lock (_lots)
                _lots[lot] = new MesLot { Lot = lot, Recipe = recipe, Tag = tag, Components = components.ToList() };
        }

        public void Start()
        {
            _listener.Start();
            _acceptThread = new Thread(Accept) { IsBackground = true, Name = "MesServer" };
            _acceptThread.Start();
        }

        public void Stop()
        {
            _listener.Stop();
        }

        public void Dispose()
        {
            Stop();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        // One request per connection: request line, headers, Content-Length body; the reply closes it.
        private void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                string[] head = ReadHead(stream).Split(new[] { "\r\n" }, StringSplitOptions.None);
                string[] requestLine = head[0].Split(' ');
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string line in head.Skip(1))
                {
                    int colon = line.IndexOf(':');
                    if (colon > 0)
                        headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
                if (headers.ContainsKey("Expect") && headers["Expect"].Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                    Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");

                // Only a Content-Length body is read here; a request sent with Transfer-Encoding:
                // chunked and no Content-Length gets a length of 0, so its form reaches Answer
                // empty, whereas an HTTP/1.1 server decodes chunked bodies.
                int length = headers.ContainsKey("Content-Length") ? int.Parse(headers["Content-Length"]) : 0;
                byte[] body = new byte[length];
                int read = 0;
                while (read < length)
                {
                    int n = stream.Read(body, read, length - read);
                    if (n == 0)
                        return;
                    read += n;
                }

                // an absolute URI (proxy form) or a plain path
                string target = requestLine[1];
                string path = target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ? new Uri(target).AbsolutePath : target;
                string reply = requestLine[0] == "POST" ? Answer(path, ParseForm(Encoding.UTF8.GetString(body))) : null;

                byte[] content = Encoding.UTF8.GetBytes(reply ?? "");
                Write(stream, (reply == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") + "\r\n"
                    + "Content-Type: application/json; charset=utf-8\r\n"
                    + "Content-Length: " + content.Length + "\r\n"
                    + "Connection: close\r\n\r\n");
                stream.Write(content, 0, content.Length);
            }
        }

        private static string ReadHead(NetworkStream stream)
        {
            var bytes = new List<byte>();
            while (bytes.Count < 4 || bytes[bytes.Count - 4] != '\r' || bytes[bytes.Count - 3] != '\n'
                || bytes[bytes.Count - 2] != '\r' || bytes[bytes.Count - 1] != '\n')
            {
                int b = stream.ReadByte();
                if (b < 0)
                    break;
                bytes.Add((byte)b);
            }
            return Encoding.ASCII.GetString(bytes.ToArray());
        }

        private static void Write(NetworkStream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        private static Dictionary<string, string> ParseForm(string body)
        {
            var form = new Dictionary<string, string>();
            foreach (string pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq < 0)
                    form[WebUtility.UrlDecode(pair)] = "";
                else
                    form[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }

        private static string Field(Dictionary<string, string> form, string name)
        {
            string value;
            return form.TryGetValue(name, out value) ? value : null;
        }

        // JSON reply for a request, null for an unknown path
        private string Answer(string path, Dictionary<string, string> form)
        {
            switch (path)
            {
                case "/WIP/GetLotByLot":
                    return GetLotByLot(Field(form, "lot"));
                case "/API/WIP/CheckIn":
                    return CheckIn(form);
                case "/API/WIP/CheckOut":
                    return CheckOut(Field(form, "batchID"), Field(form, "userId"));
                default:
                    return null;
            }
        }

        private string GetLotByLot(string lotName)
        {
            MesLot lot;
            lock (_lots)
                _lots.TryGetValue(lotName ?? "", out lot);
            if (lot == null)
                return Envelope(false, "Data", null, "Lot " + lotName + " not found");

            var data = new
            {
                Lot = new { Lot = lot.Lot, RuncardRecipe = lot.Recipe, TAG = lot.Tag, Quantity = lot.Components.Count },
                Components = lot.Components.Select(c => new { ComponentID = c, ComponentQuantity = 1, CreateLot = lot.Lot }),
            };
            return Envelope(true, "Data", data, "");
        }

        private string CheckIn(Dictionary<string, string> form)
        {
            string unknown;
            lock (_lots)
                unknown = (Field(form, "sLots") ?? "").Split(',').FirstOrDefault(l => !_lots.ContainsKey(l));
            if (unknown != null)
                return Envelope(false, "data", null, "Lot " + unknown + " not found");

            MesCheckIn checkIn;
            lock (_checkIns)
            {
                checkIn = new MesCheckIn
                {
                    BatchId = "B" + (_checkIns.Count + 1).ToString("D6"),
                    EquipmentName = Field(form, "equipmentName"),
                    Lots = Field(form, "sLots"),
                    Components = Field(form, "sComponents"),
                    LotTags = Field(form, "sLotTags"),
                    UserId = Field(form, "userID"),
                    Recipe = Field(form, "recipe"),
                    LoadTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                };
                _checkIns.Add(checkIn);
            }
            var data = new { BATCHID = checkIn.BatchId, LOTS = checkIn.Lots, COMPONENTS = checkIn.Components, LOAD_TIME = checkIn.LoadTime };
            return Envelope(true, "data", data, null);
        }

        private string CheckOut(string batchId, string userId)
        {
            MesCheckIn checkIn;
            lock (_checkIns)
            {
                checkIn = _checkIns.FirstOrDefault(c => c.BatchId == batchId && c.CheckOutUserId == null);
                if (checkIn != null)
                    checkIn.CheckOutUserId = userId ?? "";
            }
            if (checkIn == null)
                return Envelope("False", "data", null, null);
            return Envelope("True", "data", new { BatchID = batchId }, null);
        }

        // the common reply envelope; the check-out reply carries its flags as strings
        private static string Envelope(object success, string dataName, object data, string message)
        {
            var reply = new Dictionary<string, object>
            {
                { "Success", success },
                { "IsSuccess", success },
                { dataName, data },
            };
            if (message != null)
                reply["Message"] = message;
            return JsonConvert.SerializeObject(reply);
        }
    }
}
