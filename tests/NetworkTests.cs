/*
 * Exercises the client's TCP layer against a hand-written server thread on a loopback port. Accept
 * opens each connection with a ServerInfo packet, ReadFrame and ReadExactly parse the client's
 * length-prefixed frames, and Send writes serialized dictionaries back. The first case checks the
 * handshake, the password bytes, a plain and an encrypted command, an ack and a response. The
 * other two let Push deliver frames to a NetworkManager and check what its Subscription objects
 * end up holding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DraviNex.ClientUnity.CmLib;
using DraviNex.ClientUnity.HSocket;
using com.melnezo.garvibex.core.client.network.subscription;
using com.melnezo.garvibex.core.client.unity.network;
using Xunit;

namespace Tests
{
    [Collection("UnityEngine stand-in")]
    public class NetworkTests
    {
        /// <summary>
        /// Socket.Receive may return fewer bytes than asked for, so this loops with an advancing
        /// offset until all n bytes have arrived.
        /// </summary>
        static byte[] ReadExactly(Socket s, int n)
        {
            var buf = new byte[n];
            int got = 0;
            while (got < n) got += s.Receive(buf, got, n - got, SocketFlags.None);
            return buf;
        }

        /// <summary>
        /// A frame is one type byte, a two-byte length read in BitConverter's byte order, then that
        /// many body bytes; single heartbeat bytes in front of it are skipped. The three parts are
        /// joined again because the deserializer reads the whole frame from index 0.
        /// </summary>
        static Dictionary<short, object> ReadFrame(Socket s, out byte type, int encKey)
        {
            byte[] head = ReadExactly(s, 1);
            while (head[0] == (byte)CMyEnumTypeMsg.HeartBeat) head = ReadExactly(s, 1);
            type = head[0];
            byte[] len = ReadExactly(s, 2);
            byte[] body = ReadExactly(s, BitConverter.ToUInt16(len, 0));
            byte[] frame = new byte[] { type }.Concat(len).Concat(body).ToArray();
            // An encrypted body is decrypted in place after the three header bytes, then the type
            // byte is relabelled MsgCache so the deserializer reads it as a plain frame.
            if (type == (byte)CMyEnumTypeMsg.MsgEncrypt)
            {
                CMyEncryptBase.DecryptData(encKey, frame, 3, body.Length);
                frame[0] = (byte)CMyEnumTypeMsg.MsgCache;
            }
            int idx = 0;
            IDictionary<short, object> dic = new Dictionary<short, object>();
            CMySerialize.DeSerializeDictionary(ref frame, ref idx, ref dic);
            // The cast relies on the deserializer leaving dic as a Dictionary instance.
            return (Dictionary<short, object>)dic;
        }

        /// <summary>
        /// The key and the id are each sent as a 4-byte int with 123456 added, followed by the
        /// 8-byte tick count. With key 5 and id 1 the client gets 123461 and 123457, and the first
        /// test's Id assert shows it recovers 1.
        /// </summary>
        static Socket Accept(TcpListener listener, int encKey, int id)
        {
            Socket s = listener.AcceptSocket();
            var info = new List<byte> { (byte)CMyEnumTypeMsg.ServerInfo };
            info.AddRange(BitConverter.GetBytes(encKey + 123456));
            info.AddRange(BitConverter.GetBytes(id + 123456));
            info.AddRange(BitConverter.GetBytes(DateTime.Now.Ticks));
            s.Send(info.ToArray());
            return s;
        }

        static void Send(Socket s, Dictionary<short, object> dic)
        {
            var buff = CMySerialize.GetNewBufferDefault();
            CMySerialize.SerializeObject(ref buff, dic);
            s.Send(buff.ToArray());
        }

        /// <summary>A server that takes the client on listener and, once it has had time to act,
        /// pushes frames in order, then holds the connection until delivered is set.</summary>
        static Thread Push(TcpListener listener, ManualResetEventSlim delivered, params Dictionary<short, object>[] frames)
        {
            // The 500 ms pause gives the client time to subscribe before any frame arrives.
            // Waiting on delivered keeps the socket open until the test has seen its change, and
            // the using declaration closes the socket afterwards.
            var server = new Thread(() =>
            {
                using Socket s = Accept(listener, 3, 9);
                Thread.Sleep(500);
                foreach (var frame in frames) Send(s, frame);
                delivered.Wait(10000);
            });
            server.Start();
            return server;
        }

        [Fact]
        public void ClientShakesHandsSendsFramedCommandsAndReceivesAResponse()
        {
            // These values flow into Accept and into the auth decryption, which uses their sum, 6.
            const int encKey = 5, id = 1;
            // Port 0 lets the operating system pick a free port, which is read back from
            // LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var received = new List<IDictionary<short, object>>();
            var gotResponse = new ManualResetEventSlim();
            byte[] auth = null;
            byte plainType = 0, encryptedType = 0;
            Dictionary<short, object> plain = null, encrypted = null;

            var server = new Thread(() =>
            {
                using Socket s = Accept(listener, encKey, id);
                // Exactly two bytes are read because the password pw set in the config is two
                // UTF-8 bytes.
                auth = ReadExactly(s, 2);
                CMyEncryptBase.DecryptData(encKey + id, auth, 0, auth.Length);

                // Frames are read in the order the client sends them: the plain SendData call
                // first, then the encrypted one.
                plain = ReadFrame(s, out plainType, encKey);
                encrypted = ReadFrame(s, out encryptedType, encKey);
                // The ack echoes the short under key -1 of the plain frame, a key the client added
                // itself.
                var ack = new List<byte> { (byte)CMyEnumTypeMsg.MsgAck };
                ack.AddRange(BitConverter.GetBytes((short)plain[-1]));
                s.Send(ack.ToArray());

                // Key 20 of the request, 777, is copied into the reply, and the final asserts
                // check that it comes back as 777.
                Send(s, new Dictionary<short, object> { { 10, (short)200 }, { 20, plain[20] }, { 19, "0" }, { 300, "pong" } });
                gotResponse.Wait(10000);
            });
            server.Start();

            var client = new CMyClientTcp();
            // Of the four callbacks only the second, which receives incoming dictionaries, does
            // anything: it records each one and releases the wait.
            client.InitConfig($"Type=TCP:IP:P;Address=127.0.0.1:{port};TimeOut=3000;Password=pw",
                (c, ex) => { }, (c, dic) => { lock (received) received.Add(dic); gotResponse.Set(); }, (c, errs) => { }, (c, dic) => { });
            client.MyConnect();
            // The handshake is complete once MyConnect returns, since the connection state, the id
            // from ServerInfo and the server time are asserted straight away.
            Assert.True(client.IsConnected);
            Assert.Equal(1, client.Id);
            Assert.NotNull(client.GetServerTime());

            client.SendData(false, new Dictionary<short, object> { { 10, (short)200 }, { 20, 777 }, { 11, "R" } });
            client.SendData(true, new Dictionary<short, object> { { 10, (short)41 }, { 20, 778 }, { 305, "player1" } });
            Assert.True(gotResponse.Wait(10000));
            client.MyClose(null);
            server.Join(10000);
            listener.Stop();

            Assert.Equal("pw", Encoding.UTF8.GetString(auth));
            Assert.Equal((byte)CMyEnumTypeMsg.MsgCache, plainType);
            Assert.Equal("R", plain[11]);
            Assert.True(plain.ContainsKey(-1));
            Assert.Equal((byte)CMyEnumTypeMsg.MsgEncrypt, encryptedType);
            Assert.Equal("player1", encrypted[305]);
            lock (received)
            {
                // Only the response reaches the data callback; the ack does not.
                Assert.Single(received);
                Assert.Equal("pong", received[0][300]);
                Assert.Equal(777, received[0][20]);
            }
        }

        [Fact]
        public void AccountSnapshotThenDeltaReachTheSubscription()
        {
            // InitGlobal is called before any NetworkManager is built, in each test that makes
            // one.
            NetworkManager.InitGlobal();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var delivered = new ManualResetEventSlim();
            // The client subscribes once connected.
            var server = Push(listener, delivered,
                new Dictionary<short, object> { { 10, (short)53 }, { 40, "LACCU7" }, { 41, 1 }, { 42, (byte)1 }, { 500, "U7" }, { 1012, 5000L }, { 1013, 4000L } },
                new Dictionary<short, object> { { 10, (short)53 }, { 40, "LACCU7" }, { 41, 2 }, { 42, (byte)0 }, { 1012, 4500L } });

            var manager = new NetworkManager(77);
            // The name differs from the pushed LACCU7 in case and by a trailing space, yet the
            // frames still reach this subscription.
            var subscription = new Subscription(manager, "laccU7 ", SubscriptionMode.LISTENING_AND_POLLING);
            var changes = new List<string>();
            subscription.OnDataChanged += (sub, key, oldValue, newValue, initial) =>
            {
                lock (changes) changes.Add($"{key}:{oldValue}>{newValue}:{initial}");
                // Only the delta's 1012 value of 4500 ends the wait, so the snapshot has already
                // been applied.
                if (key == 1012 && Equals(newValue, 4500L)) delivered.Set();
            };
            manager.Connect("NT01", "", "922", "test", "C", $"Type=TCP:IP:P;Address=127.0.0.1:{port};TimeOut=3000;Password=", "", "");
            // Subscribing follows Connect, and the server's 500 ms pause gives it time before the
            // snapshot is pushed.
            subscription.Subscribe(false);
            Assert.True(delivered.Wait(10000));
            Assert.Equal("U7", subscription.GetValueString(500));
            Assert.Equal(4500L, subscription.GetValueInt64(1012));
            Assert.Equal(4000L, subscription.GetValueInt64(1013));
            // The old value comes from the snapshot, and the flag is false because the change came
            // from the second frame. Field 1013 keeps the snapshot's 4000 because the delta leaves
            // it out.
            lock (changes) Assert.Contains("1012:5000>4500:False", changes);
            // Once delivered is set, the server thread stops waiting, so the join does not run out
            // its full ten seconds.
            manager.Destroy();
            server.Join(10000);
            listener.Stop();
        }

        [Fact]
        public void AnUnsubscribeReplyLeavesTheItemSubscribedAgainMeanwhile()
        {
            NetworkManager.InitGlobal();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var delivered = new ManualResetEventSlim();
            // The client leaves the table and comes back once connected.
            var server = Push(listener, delivered,
                new Dictionary<short, object> { { 10, (short)51 }, { 19, "0" }, { 300, "T1" } },
                new Dictionary<short, object> { { 10, (short)53 }, { 40, "T1" }, { 41, 1 }, { 42, (byte)1 }, { 500, "x" } });

            var manager = new NetworkManager(78);
            manager.Connect("NT02", "", "922", "test", "C", $"Type=TCP:IP:P;Address=127.0.0.1:{port};TimeOut=3000;Password=", "", "");
            // The leave and the return are made back to back while the server is still pausing, so
            // the first pushed frame, the reply for T1, arrives after T1 is subscribed again.
            var left = new Subscription(manager, "T1", SubscriptionMode.LISTENING_AND_POLLING);
            left.Subscribe(false);
            left.Unsubscribe();
            var back = new Subscription(manager, "T1", SubscriptionMode.LISTENING_AND_POLLING);
            back.OnDataChanged += (sub, key, oldValue, newValue, initial) => { if (key == 500) delivered.Set(); };
            back.Subscribe(false);
            // The snapshot's field 500 reaching back shows that the earlier reply did not drop the
            // renewed subscription.
            Assert.True(delivered.Wait(5000));
            Assert.Equal("x", back.GetValueString(500));
            manager.Destroy();
            server.Join(10000);
            listener.Stop();
        }
    }
}
