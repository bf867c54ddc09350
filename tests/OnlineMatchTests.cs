using System;
using System.Collections.Generic;
using System.Linq;
using com.melnezo.garvibex.unity.play;
using Xunit;

namespace Tests
{
    public class OnlineMatchTests
    {
        static List<object> Act(string code, int id, params object[] fields)
        {
            var a = new List<object> { code, id, "M1", -1, new DateTime(2026, 12, 14) };
            a.AddRange(fields);
            return a;
        }

        static List<object> Seat(int seat, string acc) =>
            Act("B", 10 + seat, seat, (byte)ESeatStatus.PLAYING, acc, acc + "name", 60000L, 54000L, 0L, 1500L, 1500L, 0L, 10000L, 1,
                new List<object> { 1, 1, 1, 1 }, 1);

        [Fact]
        public void TableSnapshotAndDeltaBecomeGameActionsInOrder()
        {
            var processor = new PolySubscriptionDataProcessor("feed");
            processor.Init(null, "LTGY.1.2", dorlavex.share.EGameType.POLYLINE, 0, "LH.0", 1, 2, "U2");
            byte[] board = Enumerable.Range(6, 48).Concat(Enumerable.Range(100, 80)).Select(i => (byte)i).ToArray();
            var snapshot = new List<object>
            {
                Act("__00", 1), Act("F", 2), Seat(0, "U1"), Seat(1, "U2"),
                Act("C", 3, 0, "Local", (byte)1, "Room1", (byte)2, 20L, new DateTime(2026, 12, 14), 480L, (byte)EMatchType.FREE_FOR_ALL),
                Act("P0", 4, 0, 7, 12345, board, 1), Act("__99", 5),
            };
            List<AbstractGameAction> actions = processor.Parse(snapshot);

            Assert.Equal(new[] { "__00", "F", "B", "B", "__98", "C", "P0", "__99" }, actions.Select(a => a.ActionCode));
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

            var delta = new List<object> { Act("PC", 2000007, 0, 1, 1, 8, 16, 43, 2.0, 1.0, 777, new byte[] { 3, 19, 160, 45, 0 }) };
            var attack = (AttackGameAction)processor.Parse(delta).Single();
            Assert.True(attack.IsCrossAttack);
            Assert.Equal(2000007, attack.ID);
            Assert.Equal((8, 16, 43, 2f, 777), (attack.Row2, attack.Col2, attack.DamageScore, attack.DamageRatio, attack.HashCheck));
        }
    }
}
