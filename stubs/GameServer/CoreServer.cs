// Stands in for the TCP game server's socket layer, the far end of 007 CMyClientTcp: the 17-byte
// ServerInfo handshake and the encrypted auth bytes, the 0x66/0x70 frames of CmLib's serializer,
// an ACK (0x87) for every message, and a heartbeat (0x83) every 3 s.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DraviNex.ClientUnity.CmLib;

namespace GameServer
{
    public sealed class CoreServer
    {
        internal const byte HeartBeat = 131, ServerInfo = 132, MsgAck = 135, MsgCache = 102, MsgEncrypt = 112;
        public const int HeartBeatMs = 3000;
        /// <summary>A client sends a heartbeat after ~4.4 s idle; a silent link is dropped after this.</summary>
        public const int ReceiveTimeoutMs = 30000;

        private readonly World _w;
        private readonly Commands _commands;
        private TcpListener _listener;
        private Thread _accept, _beat;
        private volatile bool _stop;
        private readonly ManualResetEventSlim _stopped = new ManualResetEventSlim();
        private int _nextId;

        public CoreServer(World w)
        {
            _w = w;
            _commands = new Commands(w);
        }

        public int Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            _accept = new Thread(AcceptLoop) { IsBackground = true, Name = "CoreAccept" };
            _accept.Start();
            _beat = new Thread(BeatLoop) { IsBackground = true, Name = "CoreHeartBeat" };
            _beat.Start();
            return ((IPEndPoint)_listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            _stop = true;
            _stopped.Set();
            try { _listener?.Stop(); } catch { }
            CoreSession[] all;
            lock (_w.Sync) all = _w.Sessions.ToArray();
            foreach (var s in all) s.Abort();
            _accept?.Join(2000);
            _beat?.Join(2000);
        }

        private void AcceptLoop()
        {
            while (!_stop)
            {
                Socket sock;
                try { sock = _listener.AcceptSocket(); }
                catch { if (_stop) return; continue; }
                var s = new CoreSession(_w, _commands, sock, Interlocked.Increment(ref _nextId));
                new Thread(s.Run) { IsBackground = true, Name = "CoreSession" + s.Id }.Start();
            }
        }

        private void BeatLoop()
        {
            var beat = new[] { HeartBeat };
            while (!_stopped.Wait(HeartBeatMs))
            {
                CoreSession[] all;
                lock (_w.Sync) all = _w.Sessions.ToArray();
                foreach (var s in all) s.SendRaw(beat);
            }
        }

        internal static byte[] Ack(short msgId)
        {
            return new[] { MsgAck, (byte)msgId, (byte)(msgId >> 8) };
        }

    }

    /// <summary>One client connection: handshake, then a read loop on its own thread.</summary>
    public sealed class CoreSession
    {
        private readonly World _w;
        private readonly Commands _commands;
        private readonly Socket _sock;
        private readonly object _sendLock = new object();
        private bool _closed;
        private volatile bool _aborted;

        public readonly int Id;
        /// <summary>The cipher key of 0x70 frames; the auth bytes use EncKey + Id.</summary>
        public readonly int EncKey;
        /// <summary>The logged-in account (41), or null.</summary>
        public Account Account { get; internal set; }
        /// <summary>The table this session joined (200 A), or null.</summary>
        public Table Table { get; internal set; }
        /// <summary>Item codes (upper case) whose pushes (53) this session gets.</summary>
        public readonly HashSet<string> Items = new HashSet<string>();

        internal CoreSession(World w, Commands commands, Socket sock, int id)
        {
            _w = w;
            _commands = commands;
            _sock = sock;
            Id = id;
            EncKey = Random.Shared.Next(1, 1000);
        }

        internal void Run()
        {
            try
            {
                _sock.NoDelay = true;
                _sock.SendTimeout = 5000;
                Handshake();
                lock (_w.Sync) _w.Sessions.Add(this);
                _w.Write("core#" + Id + ": connected " + _sock.RemoteEndPoint);
                ReadLoop();
            }
            catch (Exception e)
            {
                if (!_closed && !_aborted) _w.Write("core#" + Id + ": " + e.GetType().Name + ": " + e.Message);
            }
            finally
            {
                Close();
            }
        }

        /// <summary>17 bytes: [0x84][int32 EncKey+123456][int32 Id+123456][int64 server ticks];
        /// then the client's password bytes, encrypted with EncKey + Id (CmyClientTcp.MyConnect).</summary>
        private void Handshake()
        {
            var info = new byte[17];
            info[0] = CoreServer.ServerInfo;
            BitConverter.GetBytes(EncKey + 123456).CopyTo(info, 1);
            BitConverter.GetBytes(Id + 123456).CopyTo(info, 5);
            BitConverter.GetBytes(_w.Clock().Ticks).CopyTo(info, 9);
            _sock.Send(info);

            byte[] pw = Encoding.UTF8.GetBytes(_w.CorePassword ?? "");
            if (pw.Length > 0)
            {
                _sock.ReceiveTimeout = 5000;
                var got = new byte[pw.Length];
                int n = 0;
                while (n < got.Length)
                {
                    int r = _sock.Receive(got, n, got.Length - n, SocketFlags.None);
                    if (r <= 0) throw new IOException("closed during auth");
                    n += r;
                }
                CMyEncryptBase.DecryptData(EncKey + Id, got, 0, got.Length);
                if (!got.SequenceEqual(pw)) throw new IOException("wrong core password");
            }
            _sock.ReceiveTimeout = CoreServer.ReceiveTimeoutMs;
        }

        private void ReadLoop()
        {
            var buf = new byte[3 + 65535 + 1024];
            int len = 0;
            while (true)
            {
                int n = _sock.Receive(buf, len, buf.Length - len, SocketFlags.None);
                if (n <= 0) return;
                len += n;
                int pos = 0;
                while (pos < len)
                {
                    byte t = buf[pos];
                    if (t == CoreServer.HeartBeat) { pos++; continue; }
                    if (t != CoreServer.MsgCache && t != CoreServer.MsgEncrypt) throw new InvalidDataException("unknown message type " + t);
                    if (pos + 3 > len) break;
                    int size = BitConverter.ToUInt16(buf, pos + 1);
                    if (pos + 3 + size > len) break;
                    var frame = new byte[3 + size];
                    Buffer.BlockCopy(buf, pos, frame, 0, frame.Length);
                    pos += frame.Length;
                    if (t == CoreServer.MsgEncrypt)
                    {
                        frame[0] = CoreServer.MsgCache;
                        CMyEncryptBase.DecryptData(EncKey, frame, 3, size);
                    }
                    IDictionary<short, object> msg = new Dictionary<short, object>();
                    int idx = 0;
                    CMySerialize.DeSerializeDictionary(ref frame, ref idx, ref msg);
                    OnMessage(msg);
                }
                Buffer.BlockCopy(buf, pos, buf, 0, len - pos);
                len -= pos;
            }
        }

        private void OnMessage(IDictionary<short, object> msg)
        {
            object id;
            if (msg.TryGetValue(-1, out id) && id is short)
                SendRaw(CoreServer.Ack((short)id));
            try
            {
                _commands.Handle(this, msg);
            }
            catch (Exception e)
            {
                _w.Write("core#" + Id + ": command failed: " + e);
                short cmd = Commands.Short(msg, 10, -1);
                Send(Commands.Reply(msg, "PrcCmd_" + cmd + "99_ServerError"));
            }
        }

        /// <summary>Sends one message as a plain (0x66) frame.</summary>
        public void Send(Dictionary<short, object> msg)
        {
            var bytes = new List<byte>(256);
            CMySerialize.SerializeObject(ref bytes, msg);
            if (bytes.Count > 58000)
            {
                _w.Write("core#" + Id + ": message too big for the client (" + bytes.Count + " bytes), dropped");
                return;
            }
            SendRaw(bytes.ToArray());
        }

        public void SendRaw(byte[] data)
        {
            lock (_sendLock)
            {
                if (_closed) return;
                try { _sock.Send(data); }
                catch (Exception)
                {
                    // The read loop sees the shut socket and closes the session.
                    _closed = true;
                    try { _sock.Shutdown(SocketShutdown.Both); } catch { }
                }
            }
        }

        /// <summary>Server control 11 (disconnect) with a reason (1 = kicked by another session), then the link is cut.</summary>
        internal void Kick(byte reason)
        {
            Send(new Dictionary<short, object> { [10] = (short)11, [300] = (byte)11, [301] = reason });
            var acc = Account;
            if (acc != null && acc.Session == this) acc.Session = null;
            Account = null;
            Items.Clear();
            Task.Delay(1000).ContinueWith(_ => Abort());
        }

        internal void Abort()
        {
            _aborted = true;
            try { _sock.Shutdown(SocketShutdown.Both); } catch { }
            try { _sock.Close(); } catch { }
        }

        private void Close()
        {
            lock (_w.Sync)
            {
                _w.Sessions.Remove(this);
                Games.OnSessionClosed(_w, this);
                if (Account != null && Account.Session == this) Account.Session = null;
            }
            lock (_sendLock) _closed = true;
            Abort();
            _w.Write("core#" + Id + ": closed");
        }
    }
}
