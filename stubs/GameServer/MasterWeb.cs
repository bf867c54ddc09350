// Stands in for the master web server ("XWeb", …/MyWF.aspx): a minimal HTTP server on 127.0.0.1
// that answers GET ?GwUC=…&CI=<6-char hash><Base64 of "time|OP|args"> with the Base64 of a CmLib
// serializer blob, the shape CMyWSData.MyDeSerialize reads (008 common/CMyWSData.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DraviNex.ClientUnity.CmLib;

namespace GameServer
{
    /// <summary>
    /// Runs a loopback TCP listener whose background accept loop hands each connection to a
    /// thread-pool worker that reads the request head, writes one response with Connection: close
    /// and closes the link. Only paths ending in MyWF.aspx with GET or POST reach Handle, which
    /// checks the CI value's first six characters against GetSimpleHash of the rest, Base64-decodes
    /// the rest and splits it on '|', taking the second field as the operation. Operations run
    /// under World.Sync, and every Handle answer, refusals included, is a Blob with an increasing
    /// Tid and the error code, "0" meaning success. Stop sets the flag first so the accept loop's
    /// exception ends it.
    /// </summary>
    public sealed class MasterWeb
    {
        // Error codes the client compares against (LoginPresenter.cs).
        public const string ErrAccNameNotExist = "XWeb_1620_GetAccLocation_AccNameNotExist";
        public const string ErrAddNameExisting = "Err.MstWeb_Acc_Location_Add_AccNameExisting";
        public const string ErrAddNameInvalid = "Err.MstWeb_Acc_Location_Add_AccNameInvalid";
        public const string ErrAddPwInvalid = "Err.MstWeb_Acc_Location_Add_AccPwInvalid";
        public const string ErrAddEmailExisting = "Err.MstWeb_Acc_Location_Add_UEmailExisting";
        // Codes of this stand-in (the client only tests them against "0").
        public const string ErrEmailNotExist = "Err.MstWeb_Acc_ResetPw_UEmailNotExist";
        public const string ErrBadRequest = "Err.MstWeb_InvalidCI";
        public const string ErrUnknownOp = "Err.MstWeb_UnknownOperation";
        public const string ErrVersion = "Err.MstWeb_VerifyVersion_TooOld";

        private readonly World _w;
        private TcpListener _listener;
        private Thread _thread;
        private volatile bool _stop;
        private int _tid;

        public MasterWeb(World w) { _w = w; }

        public int Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            _thread = new Thread(AcceptLoop) { IsBackground = true, Name = "MasterWeb" };
            _thread.Start();
            return ((IPEndPoint)_listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            _stop = true;
            try { _listener?.Stop(); } catch { }
            _thread?.Join(2000);
        }

        private void AcceptLoop()
        {
            while (!_stop)
            {
                TcpClient c;
                try { c = _listener.AcceptTcpClient(); }
                catch { if (_stop) return; continue; }
                ThreadPool.QueueUserWorkItem(_ => Serve(c));
            }
        }

        private void Serve(TcpClient c)
        {
            using (c)
            {
                try
                {
                    c.ReceiveTimeout = 5000;
                    c.SendTimeout = 5000;
                    var stream = c.GetStream();
                    string head = ReadHead(stream);
                    if (head == null) return;
                    string[] line = head.Split(new[] { "\r\n" }, StringSplitOptions.None)[0].Split(' ');
                    if (line.Length < 2) { Respond(stream, 400, "Bad Request", ""); return; }
                    string target = line[1];
                    int q = target.IndexOf('?');
                    string path = q < 0 ? target : target.Substring(0, q);
                    string query = q < 0 ? "" : target.Substring(q + 1);
                    if (!path.EndsWith("MyWF.aspx", StringComparison.OrdinalIgnoreCase))
                    {
                        Respond(stream, 404, "Not Found", "");
                        return;
                    }
                    if (line[0] != "GET" && line[0] != "POST")
                    {
                        Respond(stream, 405, "Method Not Allowed", "");
                        return;
                    }
                    Respond(stream, 200, "OK", Handle(query));
                }
                catch (Exception e)
                {
                    _w.Write("web: " + e.Message);
                }
            }
        }

        private static string ReadHead(NetworkStream s)
        {
            var buf = new List<byte>(1024);
            int b;
            while ((b = s.ReadByte()) >= 0)
            {
                buf.Add((byte)b);
                int n = buf.Count;
                if (n >= 4 && buf[n - 4] == '\r' && buf[n - 3] == '\n' && buf[n - 2] == '\r' && buf[n - 1] == '\n')
                    return Encoding.ASCII.GetString(buf.ToArray());
                if (n > 64 * 1024) return null;
            }
            return null;
        }

        private static void Respond(Stream s, int code, string reason, string body)
        {
            byte[] b = Encoding.UTF8.GetBytes(body);
            string head = "HTTP/1.1 " + code + " " + reason + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: "
                + b.Length + "\r\nConnection: close\r\n\r\n";
            byte[] h = Encoding.ASCII.GetBytes(head);
            s.Write(h, 0, h.Length);
            s.Write(b, 0, b.Length);
            s.Flush();
        }

        /// <summary>Answers one request from its raw query string (everything after '?').</summary>
        public string Handle(string rawQuery)
        {
            string tid = Interlocked.Increment(ref _tid).ToString();
            string ci = QueryValue(rawQuery, "CI");
            string[] parts = null;
            if (ci != null && ci.Length > 6)
            {
                string hash = ci.Substring(0, 6), b64 = ci.Substring(6);
                try
                {
                    if (CMyEncryptBase.GetSimpleHash(b64) == hash)
                        parts = Encoding.UTF8.GetString(Convert.FromBase64String(b64)).Split('|');
                }
                catch (Exception) { }
            }
            if (parts == null || parts.Length < 2)
            {
                _w.Write("web: bad request " + rawQuery);
                return Blob(tid, ErrBadRequest, null, null);
            }
            string op = parts[1];
            string Arg(int i) { return parts.Length > i ? parts[i] : null; }
            lock (_w.Sync)
            {
                string err, cm = null;
                List<object> tables = null;
                switch (op)
                {
                    case "ML_GF":
                        err = "0";
                        cm = _w.MinClientVersion;
                        tables = new List<object> { LocationTable() };
                        break;
                    case "AL_GET":
                        {
                            var a = _w.FindByName(Arg(2));
                            err = a == null ? ErrAccNameNotExist : "0";
                            if (a != null) cm = LocationData(a);
                            break;
                        }
                    case "AL_ADD":
                        {
                            string name = Arg(2), pw = Arg(3), email = Arg(4);
                            if (!World.IsValidName(name)) err = ErrAddNameInvalid;
                            else if (!World.IsPasswordHash(pw)) err = ErrAddPwInvalid;
                            else if (_w.FindByName(name) != null) err = ErrAddNameExisting;
                            else if (_w.FindByEmail(email) != null) err = ErrAddEmailExisting;
                            else
                            {
                                var a = _w.CreateAccount(name, pw, email);
                                err = "0";
                                cm = LocationData(a);
                            }
                            break;
                        }
                    case "AA_RP":
                        {
                            // No mail leaves this machine: the request is only checked and logged.
                            var a = _w.FindByEmail(Arg(2));
                            err = a == null ? ErrEmailNotExist : "0";
                            break;
                        }
                    case "S_VV":
                        err = (long.TryParse(Arg(2), out long v) && long.TryParse(_w.MinClientVersion, out long m) ? v.CompareTo(m)
                            : string.Compare(Arg(2) ?? "", _w.MinClientVersion)) < 0 ? ErrVersion : "0";
                        break;
                    default:
                        err = ErrUnknownOp;
                        break;
                }
                _w.Write("web: " + op + " " + string.Join("|", parts.Skip(2).Take(1)) + " -> " + err);
                return Blob(tid, err, cm, tables);
            }
        }

        /// <summary>AL_GET / AL_ADD CmData: AccCode|AccName|LocationCode|LocationName|Group|CoreAddr|PingAddr|XSysAddr|WSUrl.</summary>
        private string LocationData(Account a)
        {
            var l = _w.LocationOf(a);
            return string.Join("|", a.Code, a.Name, l.Code, l.Name, l.Group, _w.CoreAddr, "127.0.0.1", "", _w.MasterUrl);
        }

        /// <summary>The "Result" table SeverPresenter reads; one row per location of this program.</summary>
        private List<object> LocationTable()
        {
            var cols = new List<string> { "LocationCode", "LocationName", "GroupLocationCode", "CoreAddr", "PingAddr", "XSysAddr", "WSUrl", "FlagActive" };
            var types = new List<string> { "String", "String", "String", "String", "String", "String", "String", "Int32" };
            var rows = _w.Locations
                .Select(l => (object)new List<object> { l.Code, l.Name, l.Group, _w.CoreAddr, "127.0.0.1", "", _w.MasterUrl, 1 })
                .ToList();
            return new List<object> { "Result", cols, types, rows };
        }

        /// <summary>[Tid, ErrCode, ErrParams, CmData, Tables] as a ListObject, serialized and Base64-encoded.</summary>
        public static string Blob(string tid, string errCode, string cmData, List<object> tables)
        {
            var top = new List<object> { tid, errCode, null, cmData, tables };
            var bytes = new List<byte>(1024);
            CMySerialize.SerializeObject(ref bytes, top);
            return Convert.ToBase64String(bytes.ToArray());
        }

        /// <summary>The raw value of a query key: the client does not URL-escape its Base64, so '+' stays '+'.</summary>
        private static string QueryValue(string rawQuery, string key)
        {
            foreach (string pair in (rawQuery ?? "").Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq <= 0 || !string.Equals(pair.Substring(0, eq), key, StringComparison.OrdinalIgnoreCase)) continue;
                string v = pair.Substring(eq + 1);
                if (v.Contains('%')) v = Uri.UnescapeDataString(v);
                return v.Replace(' ', '+');
            }
            return null;
        }
    }
}
