/*
 * Checks how table actions travel from rows to game actions, first by handing hand-built rows to
 * the subscription processor, then end to end with two clients against a GameServer host in the
 * same process. Every row is a list whose first five elements are the action code, the action id,
 * a match code, a fourth value and a time, followed by the code's own fields. The Client helper
 * runs connect, login and join in that order, then subscribes to the table item. It keeps each row
 * it receives as a short string that the test polls for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.client.network.subscription;
using com.melnezo.garvibex.core.client.unity.network;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.unity.common.data;
using com.melnezo.garvibex.unity.login.command;
using com.melnezo.garvibex.unity.table.command;
using dorlavex.share;
using com.melnezo.garvibex.unity.play;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Sharing this collection name with the player tests makes xunit run them one after another
    /// instead of in parallel.
    /// </summary>
    [Collection("UnityEngine stand-in")]
    public class OnlineMatchTests
    {
        /// <summary>
        /// The caller's fields go after the fixed five, so the first field lands at index 5. For
        /// Seat that is the seat number, which the Client feed prints.
        /// </summary>
        static List<object> Act(string code, int id, params object[] fields)
        {
            var a = new List<object> { code, id, "M1", -1, new DateTime(2026, 12, 14) };
            a.AddRange(fields);
            return a;
        }

        /// <summary>
        /// The parser takes the second long, 54000, as AvailableMoney and the four-item list as the
        /// magic item counts, as the first test asserts.
        /// </summary>
        static List<object> Seat(int seat, string acc) =>
            Act("B", 10 + seat, seat, (byte)ESeatStatus.PLAYING, acc, acc + "name", 60000L, 54000L, 0L, 1500L, 1500L, 0L, 10000L, 1,
                new List<object> { 1, 1, 1, 1 }, 1);

        [Fact]
        public void TableSnapshotAndDeltaBecomeGameActionsInOrder()
        {
            var processor = new PolySubscriptionDataProcessor("feed");
            // The last argument fixes the own seat: U2 sits at seat 1, so the parser adds a __98
            // action with MySeatNo 1.
            processor.Init(null, "LTGY.1.2", dorlavex.share.EGameType.POLYLINE, 0, "LH.0", 1, 2, "U2");
            // 48 values from 6 plus 80 values from 100 make a 128-byte board, and the shuffle
            // action must hand back these contents.
            byte[] board = Enumerable.Range(6, 48).Concat(Enumerable.Range(100, 80)).Select(i => (byte)i).ToArray();
            var snapshot = new List<object>
            {
                Act("__00", 1), Act("F", 2), Seat(0, "U1"), Seat(1, "U2"),
                Act("C", 3, 0, "Local", (byte)1, "Room1", (byte)2, 20L, new DateTime(2026, 12, 14), 480L, (byte)EMatchType.FREE_FOR_ALL),
                Act("P0", 4, 0, 7, 12345, board, 1), Act("__99", 5),
            };
            List<AbstractGameAction> actions = processor.Parse(snapshot);

            // __98 is not among the rows; the processor inserts it after the last B and before C.
            Assert.Equal(new[] { "__00", "F", "B", "B", "__98", "C", "P0", "__99" }, actions.Select(a => a.ActionCode));
            // The table number comes from Init, not from the rows, which carry only the match code
            // M1.
            Assert.All(actions, a => Assert.Equal("LTGY.1.2", a.TableNo));
            Assert.Equal(1, ((MySeatGameAction)actions[4]).MySeatNo);
            var seat = (TakeSeatGameAction)actions[3];
            Assert.Equal("U2", seat.Data.AccountCode);
            Assert.Equal(54000L, seat.Data.AvailableMoney);
            Assert.Equal(1, seat.Data.MagicItems[EMagicItemType.CROSS_SINGLE].RemainCount);
            var start = (StartMatchGameAction)actions[5];
            Assert.Equal(EMatchType.FREE_FOR_ALL, start.MatchType);
            Assert.Equal(20L, start.SmallBlind);
            Assert.Equal(board, ((ShuffleGameAction)actions[6]).Map);

            // A delta has no __00/__99 framing and goes through the same processor after the
            // snapshot. The double 2.0 comes back as the float DamageRatio 2.
            var delta = new List<object> { Act("PC", 2000007, 0, 1, 1, 8, 16, 43, 2.0, 1.0, 777, new byte[] { 3, 19, 160, 45, 0 }) };
            var attack = (AttackGameAction)processor.Parse(delta).Single();
            Assert.True(attack.IsCrossAttack);
            Assert.Equal(2000007, attack.ID);
            Assert.Equal((8, 16, 43, 2f, 777), (attack.Row2, attack.Col2, attack.DamageScore, attack.DamageRatio, attack.HashCheck));
        }

        // One client as the program joins it: the core network, the login, the join, the table's
        // own item, a seat.
        sealed class Client
        {
            public readonly NetworkManager Net;
            public readonly List<string> Feed = new List<string>();
            public string Code;

            public Client(int processId, GameServer.ServerHost host, string name)
            {
                // The account is made directly in the host's world under its Sync lock, with the
                // hash of the same password that LoginCommand sends later.
                lock (host.World.Sync) Code = host.World.CreateAccount(name, "secret1".GetSimpleHash(), null).Code;
                Net = new NetworkManager(processId);
                Net.Init();
                // Connect comes before login, and Call blocks on each command in turn, so the join
                // is sent only after the login has answered.
                Net.Connect("NT01", "", "922", "test", "C", host.CoreAddr, "", "");
                Call(new LoginCommand("922", "C", "test", 1, host.CoreAddr, Code, name, "secret1", "d0", "d1", "d2", false));
                Call(new JoinTableCommand(EGameType.POLYLINE, 1, 1, "", "F", -1, 10, false, false));
                var table = new PlayTableSubscription(Net, "LTGY.1.1");
                table.OnDataChanged += (sub, key, oldValue, newValue, initial) =>
                {
                    // Each row becomes "code:fourth:sixth", with the sixth left empty when the row
                    // has five or fewer elements. A server F row is therefore kept as "F:-1:",
                    // which the table test searches for.
                    lock (Feed) Feed.AddRange(((List<object>)newValue).Cast<List<object>>().Select(a => a[0] + ":" + a[3] + ":" + (a.Count > 5 ? a[5] : "")));
                };
                table.Subscribe(true);
            }

            public string Call(CommandBase command)
            {
                var done = new ManualResetEventSlim();
                string error = null;
                // Result 0 means success and yields null; anything else yields the errorCode, and
                // the tests assert null.
                Net.Execute(command, (result, errorCode, original, data) => { error = result == 0 ? null : errorCode; done.Set(); });
                // The test fails if no answer arrives within 10000 ms.
                Assert.True(done.Wait(10000));
                return error;
            }

            public bool Saw(string entry)
            {
                // Polls up to 100 times with 100 ms sleeps, about ten seconds, matching by prefix
                // under the same lock the subscription callback takes.
                for (int i = 0; i < 100; i++, Thread.Sleep(100)) lock (Feed) if (Feed.Any(e => e.StartsWith(entry))) return true;
                return false;
            }
        }

        [Fact]
        public void TwoClientsTakeSeatsStartAndOneLeaves()
        {
            // Global network setup must run before any NetworkManager is created.
            NetworkManager.InitGlobal();
            using var host = new GameServer.ServerHost();
            host.Start(0, 0);
            var a = new Client(31, host, "alice01");
            var b = new Client(32, host, "bobby02");

            Assert.Null(a.Call(new com.melnezo.garvibex.unity.play.TakeSeatCommand(EGameType.POLYLINE, 1, 1, "", 0, -1, true)));
            Assert.Null(b.Call(new com.melnezo.garvibex.unity.play.TakeSeatCommand(EGameType.POLYLINE, 1, 1, "", 1, -1, true)));
            // The start is sent by a, the client on seat 0, and both clients must then receive the
            // same snapshot.
            Assert.Null(a.Call(new BatDauVanCommand(EGameType.POLYLINE, 1, 1, 0, false)));

            foreach (var c in new[] { a, b })
            {
                // Waits for seat 1's P0 row, the last one the snapshot needs, before reading the
                // feed.
                Assert.True(c.Saw("P0:-1:1"));
                lock (c.Feed)
                {
                    // Starting from the last F row skips any rows that arrived before the latest
                    // snapshot.
                    int start = c.Feed.LastIndexOf("F:-1:");
                    // B and P0 keep their seat field, so the order seat 0 then seat 1 is checked;
                    // the other rows are compared by code only.
                    Assert.Equal(new[] { "F", "B:-1:0", "B:-1:1", "C", "P0:-1:0", "P0:-1:1", "__99" },
                        c.Feed.Skip(start).Take(7).Select(e => e.StartsWith("B") || e.StartsWith("P0") ? e : e.Split(':')[0]));
                }
            }

            Assert.Null(b.Call(new LeaveSeatCommand(EGameType.POLYLINE, 1, 1)));
            // After b leaves seat 1, a must see a J row whose fourth and sixth values are 1,
            // followed by a PX row.
            Assert.True(a.Saw("J:1:1"));
            Assert.True(a.Saw("PX:"));
            // Each network manager is destroyed here; the host is disposed by its using
            // declaration.
            a.Net.Destroy();
            b.Net.Destroy();
        }
    }
}
