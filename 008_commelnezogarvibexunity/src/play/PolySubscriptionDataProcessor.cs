using System;
using System.Collections.Generic;
using System.Linq;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.client.network.subscription;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.common.data;
using dorlavex.share;

namespace com.melnezo.garvibex.unity.play
{
    /// <summary>
    /// Subscribes to one table and turns its pushes into the game actions of this folder, which
    /// it puts on GameActionProcessor as the offline controller does. Until the first Flush the
    /// actions are held; after it they go on as they arrive. The server does not know which seat
    /// is ours: after the seat of this account is taken, a MySeat action follows.
    /// </summary>
    public class PolySubscriptionDataProcessor
    {
        private readonly string _name;
        private readonly List<AbstractGameAction> _pending = new List<AbstractGameAction>();
        private PlayTableSubscription _subscription;
        private string _tableNo;
        private string _accountCode;
        private bool _isFlushed;

        public PolySubscriptionDataProcessor(string name)
        {
            _name = name;
        }

        public void Init(AbstractNetworkManager networkManager, string tableNo, EGameType gameType, int serverID, string serverCode, byte roomID, byte tableID, string accountCode)
        {
            Destroy();
            _tableNo = tableNo;
            _accountCode = accountCode;
            _isFlushed = false;
            _subscription = new PlayTableSubscription(networkManager, tableNo);
            _subscription.OnDataChanged += OnDataChanged;
            _subscription.Subscribe(true);
        }

        /// <summary>
        /// Hands on what has arrived, and from now on each action as it arrives.
        /// </summary>
        public void Flush()
        {
            List<AbstractGameAction> actions;
            lock (_pending)
            {
                actions = _pending.ToList();
                _pending.Clear();
                _isFlushed = true;
            }
            actions.ForEach(GameActionProcessor.INSTANCE.Put);
        }

        public void Destroy()
        {
            if (_subscription == null) return;
            _subscription.Unsubscribe();
            _subscription = null;
        }

        private void OnDataChanged(Subscription subscription, short key, object oldValue, object newValue, bool isInitialData)
        {
            try
            {
                if (key != PlayTableSubscription.TABLE_ACTIONS) return;
                List<AbstractGameAction> actions = Parse(newValue as List<object>);
                lock (_pending)
                {
                    if (!_isFlushed)
                    {
                        _pending.AddRange(actions);
                        return;
                    }
                }
                actions.ForEach(GameActionProcessor.INSTANCE.Put);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex, _name);
            }
        }

        public List<AbstractGameAction> Parse(List<object> items)
        {
            var actions = new List<AbstractGameAction>();
            if (items == null) return actions;
            foreach (List<object> item in items.OfType<List<object>>())
            {
                AbstractGameAction action = ParseAction(item);
                if (action == null) continue;
                actions.Add(action);
                var takeSeat = action as TakeSeatGameAction;
                if (takeSeat != null && takeSeat.Data.AccountCode == _accountCode)
                {
                    actions.Add(new MySeatGameAction(AbstractGameAction.GenerateID(takeSeat.SeatNo), false, _tableNo, action.MatchNo, -1, action.ActionTime, takeSeat.SeatNo));
                }
            }
            return actions;
        }

        /// <summary>
        /// Fields after the common five, by code (numbers are Int32 unless said; ratios Double):
        /// B seat, status byte, account code, name, total, available and current money, max and
        /// current blood, experience (Int64 each), avatar Int64, level, item counts (list of four:
        /// BALLP, BLOOD, POWER, CROSS), state · C server id, server name, room byte, room name,
        /// table byte, small blind Int64, start time, seconds Int64, match type byte · P0/PR seat,
        /// offset, hash, board byte[], map type · PA/PC seat, row1, col1, row2, col2, damage,
        /// damage ratio, special ratio, hash, change byte[] · PI seat, item byte, cost Int64, remain,
        /// added blood Int64, damage ratio, current and max blood Int64, end time · PT seat, reason
        /// byte · P8/P9 seat, money Int64, reason byte · PX results (lists of seat, account code,
        /// name, experience score, experience Int64, level, war fee and prize Int64), next start time
        /// · J seat, account code, leave reason byte · CI seat, account code, character Int64.
        /// </summary>
        private AbstractGameAction ParseAction(List<object> a)
        {
            string code = Convert.ToString(a[0]);
            int id = Convert.ToInt32(a[1]);
            string matchNo = Convert.ToString(a[2]);
            int causedSeatNo = Convert.ToInt32(a[3]);
            DateTime time = Convert.ToDateTime(a[4]);
            Func<int, int> i = n => Convert.ToInt32(a[5 + n]);
            Func<int, long> l = n => Convert.ToInt64(a[5 + n]);
            Func<int, float> f = n => Convert.ToSingle(a[5 + n]);
            Func<int, string> s = n => Convert.ToString(a[5 + n]);
            switch (code)
            {
                case "__00":
                    return new BeginProcessGameAction(id, false, _tableNo, matchNo, causedSeatNo, time);
                case "__99":
                    return new EndProcessGameAction(id, false, _tableNo, matchNo, causedSeatNo, time);
                case "F":
                    return new FixSeatGameAction(id, false, _tableNo, matchNo, causedSeatNo, time);
                case "B":
                    SeatData seat = new SeatData().Set(i(0), (ESeatStatus)i(1), s(2), s(3), l(4), l(5), l(6), l(7), l(8), l(9), l(10), i(11));
                    var counts = (List<object>)a[5 + 12];
                    EMagicItemType[] types = { EMagicItemType.BALLP_SINGLE, EMagicItemType.BLOOD_SINGLE, EMagicItemType.POWER_SINGLE, EMagicItemType.CROSS_SINGLE };
                    for (int n = 0; n < types.Length; n++)
                    {
                        seat.MagicItems[types[n]] = new MagicItemData { MagicItemType = types[n], RemainCount = Convert.ToInt32(counts[n]), IsInEffect = false, EndEffectTime = DateTime.MaxValue };
                    }
                    return new TakeSeatGameAction(id, false, _tableNo, matchNo, causedSeatNo, time, seat.SeatNo, seat, i(13));
                case "C":
                    return new StartMatchGameAction(id, false, _tableNo, matchNo, causedSeatNo, time, i(0), s(1), (byte)i(2), s(3), (byte)i(4), l(5), Convert.ToDateTime(a[5 + 6]), l(7), (EMatchType)i(8));
                case "P0":
                    return new ShuffleGameAction(id, false, _tableNo, matchNo, causedSeatNo, time, i(0), i(1), i(2), (byte[])a[5 + 3], i(4));
                case "PR":
                    return new ReshuffleGameAction(id, false, _tableNo, matchNo, causedSeatNo, time, i(0), i(1), i(2), (byte[])a[5 + 3], i(4));
                case "PA":
                case "PC":
                    return new AttackGameAction(id, false, _tableNo, matchNo, causedSeatNo, time, code == "PC", i(0), i(1), i(2), i(3), i(4), i(5), f(6), f(7), i(8), (byte[])a[5 + 9]);
                case "PI":
                    return new MagicGameAction(id, false, _tableNo, matchNo, causedSeatNo, time, i(0), (EMagicItemType)i(1), l(2), i(3), l(4), f(5), l(6), l(7), Convert.ToDateTime(a[5 + 8]));
                case "PT":
                    return new DeadGameAction(id, false, _tableNo, matchNo, causedSeatNo, time, i(0), (EDeadReason)i(1));
                case "P8":
                    return new DecreaseMoneyGameAction(id, false, _tableNo, matchNo, causedSeatNo, time, i(0), l(1), (EDecreaseMoneyReason)i(2));
                case "P9":
                    return new IncreaseMoneyGameAction(id, false, _tableNo, matchNo, causedSeatNo, time, i(0), l(1), (EIncreaseMoneyReason)i(2));
                case "PX":
                    List<MatchResult> results = ((List<object>)a[5]).Cast<List<object>>().Select(r => new MatchResult
                    {
                        SeatNo = Convert.ToInt32(r[0]), AccCode = Convert.ToString(r[1]), AccName = Convert.ToString(r[2]),
                        ExperienceScore = Convert.ToInt64(r[3]), Experience = Convert.ToInt64(r[4]), ExperienceLevel = Convert.ToInt32(r[5]),
                        WarFee = Convert.ToInt64(r[6]), PrizeMoney = Convert.ToInt64(r[7])
                    }).ToList();
                    return new EndMatchGameAction(id, false, _tableNo, matchNo, causedSeatNo, time, results, Convert.ToDateTime(a[5 + 1]));
                case "J":
                    return new LeaveSeatGameAction(id, false, _tableNo, matchNo, causedSeatNo, time, i(0), s(1), LeaveReason.Parse((byte)i(2)));
                case "CI":
                    return new ChangeCharacterID(id, false, _tableNo, matchNo, causedSeatNo, time, i(0), s(1), l(2));
            }
            LogManager.LogWarning("{0}: no game action for code {1}", _name, code);
            return null;
        }
    }
}
