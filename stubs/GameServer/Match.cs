// Stands in for the game server's match engine: seats, the deal, each seat's board kept in
// step by replaying its change records, damage and blood, magic items, the end and the chips paid.
// Every change goes to the table's item (its TableNo) as actions in the wire form that 008
// play/PolySubscriptionDataProcessor reads: [code, id Int32, matchNo, causedSeat Int32, time, fields…].
// Boards go through CMyMapManager's imports only (Map_ImportForInit/ForShuffle/ForConnect), never its
// path search, which the CmLib expiry check holds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DraviNex.ClientUnity.GamePolyline;

namespace GameServer
{
    /// <summary>One seat's player in a running match.</summary>
    public sealed class Player
    {
        public int SeatNo;
        public Account Account;
        public CMyMapManager Board;
        public int MapOffset;
        public long Blood, MaxBlood;
        public bool Dead, Left;
        /// <summary>Items left, in the feed's order: BALLP, BLOOD, POWER, CROSS.</summary>
        public readonly int[] Items = new int[4];
        public DateTime PowerEnd = DateTime.MinValue;
        public bool Cross;
        public double Special = 1;
        public DateTime LastLink = DateTime.MinValue;
        /// <summary>Settled: stake lost (≥0), war fee paid, experience gained.</summary>
        public long Lost, Fee, ExpScore;
        public bool Settled;
        public bool Alive { get { return !Dead && !Left; } }
    }

    public sealed class Match
    {
        public string No;
        public DateTime Start, End;
        public int MapType;
        public readonly List<Player> Players = new List<Player>();
        internal Timer Timer;

        public Player Get(int seatNo) { return Players.FirstOrDefault(p => p.SeatNo == seatNo); }
    }

    public sealed class MatchEngine
    {
        // Values of the client's enums (008 play/E*.cs, LeaveReason.cs) as sent on the feed.
        public const byte SeatViewing = 0, SeatPlaying = 1, SeatDead = 2, FreeForAll = 1, DeadBloodEmpty = 0;
        public const byte LeaveServerKick = 1, LeaveUnqualified = 2, LeaveLeave = 3, LeaveDisconnected = 6;
        /// <summary>The offline match's length (MatchOfflineController) and the map type the client's online
        /// PolyMatchData carries (TableView / RoomPresenter: MapType = 1).</summary>
        public const int MatchSeconds = 480, MapType = CMyMapManager.MapType_01_UpToDown;
        /// <summary>Chips, in small blinds: held while seated (the client's own check: 100 x small blind), the stake
        /// a loser pays the winner, the war fee every player of a match pays the house.</summary>
        public const int SeatBlinds = 100, StakeBlinds = 10, FeeBlinds = 1;
        public const int ExpWin = 10, ExpLoss = 2, StartItems = 1, ResultSeconds = 10;
        /// <summary>The item codes of MagicItemCommand and their price in small blinds (PolyMatchView.SetupMagicItemScrollList).</summary>
        public static readonly string[] ItemCodes = { "ILM", "ILP", "IPW", "ICL" };
        public static readonly int[] ItemBlinds = { 70, 50, 40, 30 };
        public const long ItemBlood = 1000;
        public const int PowerSeconds = 60, ComboMs = 5000, MaxMultiplier = 10;
        /// <summary>Refusals (the client logs or ignores them).</summary>
        public const string NoMatch = "C700", WrongMatch = "C705", NotPlaying = "C710", BadMove = "C715",
            NoItem = "C720", NotEnoughChips = "C725", BadSeat = "C650", SeatTaken = "C655", AlreadySeated = "C660",
            TooFewSeats = "C670", MatchRunning = "C675";

        private static int _nextId = 900000000;
        private readonly World _w;

        public MatchEngine(World w) { _w = w; }

        #region seats
        /// <summary>200 B by a session that joined the table (its password was checked then). Runs under
        /// World.Sync; "0" or a refusal.</summary>
        internal string TakeSeat(CoreSession s, Table t, int seatNo)
        {
            var a = s.Account;
            long need = (long)t.SmallBlind * SeatBlinds;
            if (seatNo < 0 || seatNo >= Math.Min(t.MaxPlayers, t.Seats.Length)) return BadSeat;
            if (_w.Rooms.Values.SelectMany(r => r.Tables.Values).Any(x => x.SeatOf(a) >= 0)) return AlreadySeated;
            if (t.Seats[seatNo] != null) return SeatTaken;
            if (a.Chips < need || a.AvailableChips < need) return Games.Unqualified;
            Sit(s, t, seatNo);
            return "0";
        }

        /// <summary>After a subscription to a table: a session that joined with auto take seat gets the first free seat.</summary>
        internal void OnSubscribed(CoreSession s, string itemCode)
        {
            var t = s.Table;
            if (t == null || s.Account == null || t.TableNo != itemCode || !t.AutoSeat.Remove(s)) return;
            int free = Enumerable.Range(0, Math.Min(t.MaxPlayers, t.Seats.Length)).FirstOrDefault(i => t.Seats[i] == null, -1);
            if (free >= 0) TakeSeat(s, t, free);
        }

        private void Sit(CoreSession s, Table t, int seatNo)
        {
            var a = s.Account;
            t.Seats[seatNo] = new Seat { Account = a, Session = s };
            a.LockedChips = Math.Min(a.Chips, (long)t.SmallBlind * SeatBlinds);
            a.TableMe = string.Join("|", t.TableNo, seatNo, t.SmallBlind, t.Options, t.Password ?? "");
            var m = t.Match;
            Later(() =>
            {
                string no = m == null ? null : m.No;
                DateTime now = _w.Clock();
                PushTable(t, Act("__00", NextId(), no, -1, now), SeatAction(t, seatNo, no, -1), Act("__99", NextId(), no, -1, now));
                _w.AccountChanged(a, 555, 550, 551, 1013);
            });
        }

        /// <summary>A seat frees (200 J, a closed link, a kick, or no longer qualified): J with the reason; during
        /// a match its player loses at once, and the match ends if one player is left.</summary>
        internal void Unseat(Table t, int seatNo, byte reason)
        {
            var seat = t.Seats[seatNo];
            if (seat == null) return;
            var a = seat.Account;
            t.Seats[seatNo] = null;
            t.AutoSeat.Remove(seat.Session);
            a.LockedChips = 0;
            a.TableMe = null;
            var m = t.Match;
            var p = m == null ? null : m.Get(seatNo);
            DateTime now = _w.Clock();
            if (p != null)
            {
                p.Left = true;
                Settle(p, false, t.SmallBlind);
            }
            Later(() =>
            {
                PushTable(t, Act("J", NextId(), m == null ? null : m.No, seatNo, now, seatNo, a.Code, reason));
                _w.AccountChanged(a, 555, 550, 551, 1012, 1013, 1045, 1046);
            });
            if (p != null && m.Players.Count(x => x.Alive) <= 1) Finish(t, m.Players.FirstOrDefault(x => x.Alive));
        }

        /// <summary>Data of the table's item, as one batch in __00 … __99 (the client replays a first batch without
        /// animation): the running match's actions so far, else the seats (F, then B per seat).</summary>
        internal List<object> ItemActions(Table t)
        {
            DateTime now = _w.Clock();
            string no = t.Match == null ? null : t.Match.No;
            var list = new List<object> { Act("__00", NextId(), no, -1, now) };
            if (t.Match != null) list.AddRange(t.Actions.Cast<List<object>>().Where(a => (string)a[0] != "__00" && (string)a[0] != "__99"));
            else
            {
                list.Add(Act("F", NextId(), null, -1, now));
                for (int i = 0; i < t.Seats.Length; i++)
                {
                    if (t.Seats[i] != null) list.Add(SeatAction(t, i, null, -1));
                }
            }
            list.Add(Act("__99", NextId(), no, -1, now));
            return list;
        }

        /// <summary>B: seat, status, account code, name, total/available/current money, max and current blood,
        /// experience, avatar, level, item counts, state (0 waiting, 1 playing: PolyMatchItemPlayerView.SetState).</summary>
        private List<object> SeatAction(Table t, int seatNo, string matchNo, int caused)
        {
            var a = t.Seats[seatNo].Account;
            var p = t.Match == null ? null : t.Match.Get(seatNo);
            byte status = p == null ? SeatViewing : p.Dead ? SeatDead : SeatPlaying;
            var items = (p == null ? new int[4] : p.Items).Select(n => (object)n).ToList();
            return Act("B", NextId(), matchNo, caused, _w.Clock(), seatNo, status, a.Code, a.Name, a.Chips, a.AvailableChips, a.Chips,
                p == null ? a.MaxBlood : p.MaxBlood, p == null ? a.MaxBlood : p.Blood, a.Exp, a.Avatar, a.Level, items, p == null ? 0 : 1);
        }
        #endregion

        #region start
        /// <summary>200 C: a board per seat and the start actions in the offline controller's order.</summary>
        internal string Start(CoreSession s, Table t)
        {
            CheckTime(t);
            if (t.Match != null) return MatchRunning;
            if (t.SeatOf(s) < 0) return NotPlaying;
            if (t.SeatedCount < 2) return TooFewSeats;
            DateTime now = _w.Clock();
            var m = new Match { No = Guid.NewGuid().ToString("N"), Start = now, End = now.AddSeconds(MatchSeconds), MapType = MapType };
            for (int i = 0; i < t.Seats.Length; i++)
            {
                if (t.Seats[i] == null) continue;
                var a = t.Seats[i].Account;
                byte[] ids = Deal();
                var p = new Player { SeatNo = i, Account = a, Board = new CMyMapManager(m.MapType), MapOffset = Random.Shared.Next(60), Blood = a.MaxBlood, MaxBlood = a.MaxBlood };
                p.Board.Map_ImportForInit(ids, Hash(ids));
                for (int k = 0; k < p.Items.Length; k++) p.Items[k] = StartItems;
                m.Players.Add(p);
            }
            t.Match = m;
            t.MatchStart = now;
            t.Actions.Clear();
            var acts = new List<List<object>> { Act("__00", NextId(), m.No, -1, now), Act("F", NextId(), m.No, -1, now) };
            foreach (var p in m.Players) acts.Add(SeatAction(t, p.SeatNo, m.No, -1));
            var loc = _w.LocationOf(s.Account);
            acts.Add(Act("C", NextId(), m.No, -1, now, loc.No, loc.Name, t.Room.Id, t.Room.Name, t.Id, (long)t.SmallBlind, now, (long)MatchSeconds, FreeForAll));
            foreach (var p in m.Players)
            {
                byte[] ids = CMyMapManager.Map_Export(p.Board.GetMapCells());
                acts.Add(Act("P0", NextId(), m.No, -1, now, p.SeatNo, p.MapOffset, Hash(ids), ids, m.MapType));
            }
            acts.Add(Act("__99", NextId(), m.No, -1, now));
            m.Timer = new Timer(_ => { lock (_w.Sync) { if (t.Match == m) TimeUp(t); } }, null, TimeSpan.FromSeconds(MatchSeconds + 1), Timeout.InfiniteTimeSpan);
            _w.Write("table " + t.TableNo + ": match " + m.No + " starts, seats " + string.Join(",", m.Players.Select(p => p.SeatNo)));
            Later(() => PushTable(t, acts.ToArray()));
            return "0";
        }

        /// <summary>Each of 6..53 and 100..179 once, in an order of this server's own shuffle (Fisher-Yates).</summary>
        public static byte[] Deal()
        {
            byte[] ids = Enumerable.Range(6, 48).Concat(Enumerable.Range(100, 80)).Select(i => (byte)i).ToArray();
            for (int i = ids.Length - 1; i > 0; i--)
            {
                int j = Random.Shared.Next(i + 1);
                (ids[i], ids[j]) = (ids[j], ids[i]);
            }
            return ids;
        }

        /// <summary>The board hash the client checks (CMyMapManager.GetHashCheck): seed, id or 0xff, shifted by index % 26.</summary>
        public static int Hash(IList<byte> ids)
        {
            int h = 1234567890;
            for (int i = 0; i < ids.Count; i++) h += (ids[i] != 0 ? ids[i] : 0xff) << (i % 26);
            return h;
        }
        #endregion

        #region moves
        /// <summary>PA (cross flag) / PC: the change record is checked and replayed on the seat's board, then relayed
        /// with the client's action id and the server's damage; hit seats lose blood, seats at 0 die (PT).</summary>
        internal string Attack(CoreSession s, Table t, string matchNo, int actionId, bool cross, int hash, byte[] record)
        {
            string err;
            var p = Playing(s, t, matchNo, out err);
            if (p == null) return err;
            if (cross && !p.Cross) return BadMove;
            int r1, c1, r2, c2;
            int dist = PathLength(p.Board, record, cross, out r1, out c1, out r2, out c2);
            if (dist < 0) return BadMove;
            try
            {
                byte[] ids;
                List<int> path, moves;
                p.Board.Map_ImportForConnect(cross, record, hash, out ids, out path, out moves);
            }
            catch (Exception e)
            {
                _w.Write("table " + t.TableNo + ": seat " + p.SeatNo + " move refused: " + e.Message);
                return BadMove;
            }
            var m = t.Match;
            DateTime now = _w.Clock();
            p.Cross = false;
            p.Special = (now - p.LastLink).TotalMilliseconds < ComboMs ? p.Special + 1 : 1;
            p.LastLink = now;
            double ratio = now < p.PowerEnd ? 2.0 : 1.0;
            int damage = (int)Math.Round((30 + dist) * Math.Min(MaxMultiplier, (ratio >= 2 ? 2 : 0) + p.Special));
            var acts = new List<List<object>> { Act(cross ? "PC" : "PA", actionId, m.No, p.SeatNo, now,
                p.SeatNo, r1, c1, r2, c2, damage, ratio, p.Special, hash, record) };
            foreach (var o in m.Players.Where(x => x != p && x.Alive))
            {
                o.Blood = Math.Max(0, o.Blood - damage);
                if (o.Blood > 0) continue;
                o.Dead = true;
                acts.Add(Act("PT", NextId(), m.No, p.SeatNo, now, o.SeatNo, DeadBloodEmpty));
            }
            Later(() => PushTable(t, acts.ToArray()));
            if (p.Board.GetTagsCount() <= 0) Finish(t, p);
            else if (m.Players.Count(x => x.Alive) <= 1) Finish(t, m.Players.FirstOrDefault(x => x.Alive));
            return "0";
        }

        /// <summary>The Manhattan length of a change record's path, after the checks the replay leaves out: both
        /// ends tiles of one tag; a link has at most two turns, axis-aligned segments over empty cells; a cross
        /// link is its two ends. -1 = refused.</summary>
        public static int PathLength(CMyMapManager board, byte[] record, bool cross, out int r1, out int c1, out int r2, out int c2)
        {
            r1 = c1 = r2 = c2 = -1;
            if (record == null || record.Length < 4) return -1;
            int n = record[0] - 1;
            if (n < 2 || record.Length < n + 3 || (cross ? n != 2 : n > 4)) return -1;
            int rows = CMyMapManager.RowRealMax, cols = CMyMapManager.ColRealMax;
            var pts = Enumerable.Range(1, n).Select(i => (r: record[i] / cols, c: record[i] % cols)).ToArray();
            if (pts.Any(x => x.r >= rows)) return -1;
            CMyCell[][] cells = board.GetMapCells();
            (r1, c1, r2, c2) = (pts[0].r, pts[0].c, pts[n - 1].r, pts[n - 1].c);
            CMyCell a = cells[r1][c1], b = cells[r2][c2];
            if (a == null || b == null || a == b || a.TagVal != b.TagVal) return -1;
            int dist = 0;
            for (int i = 1; i < n; i++)
            {
                var (p, q) = (pts[i - 1], pts[i]);
                dist += Math.Abs(q.r - p.r) + Math.Abs(q.c - p.c);
                if (cross) continue;
                if ((p.r != q.r) == (p.c != q.c)) return -1;
                int dr = Math.Sign(q.r - p.r), dc = Math.Sign(q.c - p.c);
                for (int r = p.r + dr, c = p.c + dc; ; r += dr, c += dc)
                {
                    bool last = r == q.r && c == q.c;
                    if (last && i == n - 1) break;
                    if (cells[r][c] != null) return -1;
                    if (last) break;
                }
            }
            return dist;
        }

        /// <summary>PR: the seat's new board (the client reshuffles on a deadlock), the same tiles in other places.</summary>
        internal string Reshuffle(CoreSession s, Table t, string matchNo, int actionId, int hash, byte[] map)
        {
            string err;
            var p = Playing(s, t, matchNo, out err);
            if (p == null) return err;
            try { p.Board.Map_ImportForShuffle(map, hash); }
            catch (Exception) { return BadMove; }
            var m = t.Match;
            var act = Act("PR", actionId, m.No, p.SeatNo, _w.Clock(), p.SeatNo, p.MapOffset, hash, map, m.MapType);
            Later(() => PushTable(t, act));
            return "0";
        }

        /// <summary>PI: the item is paid in chips (k x small blind, as the client prices it) and takes effect as
        /// play/ applies it online: ball raises max blood to the table's highest, blood +1000, power doubles the
        /// ratio for 60 s, cross lets the next link skip the path rule. P8 carries the cost.</summary>
        internal string Item(CoreSession s, Table t, string matchNo, int actionId, string code)
        {
            string err;
            var p = Playing(s, t, matchNo, out err);
            if (p == null) return err;
            int k = Array.IndexOf(ItemCodes, code);
            if (k < 0 || p.Items[k] <= 0) return NoItem;
            var a = p.Account;
            long cost = (long)ItemBlinds[k] * t.SmallBlind;
            if (a.Chips < cost) return NotEnoughChips;
            var m = t.Match;
            DateTime now = _w.Clock();
            a.Chips -= cost;
            a.LockedChips = Math.Min(a.LockedChips, a.Chips);
            p.Items[k]--;
            long added = 0;
            switch (k)
            {
                case 0:
                    long top = m.Players.Where(x => !x.Left).Max(x => x.MaxBlood);
                    added = Math.Max(0, top - p.MaxBlood);
                    p.MaxBlood += added;
                    p.Blood += added;
                    break;
                case 1:
                    added = Math.Min(ItemBlood, p.MaxBlood - p.Blood);
                    p.Blood += added;
                    break;
                case 2:
                    p.PowerEnd = now.AddSeconds(PowerSeconds);
                    break;
                case 3:
                    p.Cross = true;
                    break;
            }
            double ratio = now < p.PowerEnd ? 2.0 : 1.0;
            var acts = new[]
            {
                Act("PI", actionId, m.No, p.SeatNo, now, p.SeatNo, (byte)k, cost, p.Items[k], added, ratio, p.Blood, p.MaxBlood,
                    k == 2 ? p.PowerEnd : DateTime.MinValue),
                Act("P8", NextId(), m.No, p.SeatNo, now, p.SeatNo, cost, (byte)0),
            };
            Later(() =>
            {
                _w.AccountChanged(a, 1012, 1013);
                PushTable(t, acts);
            });
            return "0";
        }

        /// <summary>The caller's live player in the running match named by matchNo, or null and why.</summary>
        private Player Playing(CoreSession s, Table t, string matchNo, out string err)
        {
            CheckTime(t);
            var m = t.Match;
            int seatNo = t.SeatOf(s);
            var p = m == null ? null : m.Get(seatNo);
            err = m == null ? NoMatch : matchNo != m.No ? WrongMatch : p == null || !p.Alive ? NotPlaying : null;
            return err == null ? p : null;
        }
        #endregion

        #region end
        /// <summary>Ends the match if its time is up by the server clock.</summary>
        internal void CheckTime(Table t)
        {
            if (t.Match != null && _w.Clock() >= t.Match.End) TimeUp(t);
        }

        /// <summary>Time out: the one live player with the most blood wins; a tie at the top is a draw.</summary>
        private void TimeUp(Table t)
        {
            var alive = t.Match.Players.Where(x => x.Alive).OrderByDescending(x => x.Blood).ToList();
            Finish(t, alive.Count == 1 || (alive.Count > 1 && alive[0].Blood > alive[1].Blood) ? alive[0] : null);
        }

        /// <summary>PX with the results: each loser pays its stake to the winner, everyone the war fee; a draw costs
        /// the fee only. Seats no longer holding 100 x small blind are then let go (J, unqualified).</summary>
        private void Finish(Table t, Player winner)
        {
            var m = t.Match;
            if (m == null) return;
            DateTime now = _w.Clock();
            foreach (var p in m.Players.Where(x => !x.Settled && x != winner)) Settle(p, winner == null, t.SmallBlind);
            if (winner != null)
            {
                winner.Account.Chips += m.Players.Sum(x => x.Lost);
                winner.Account.MatchWin++;
                Settle(winner, true, t.SmallBlind);
                winner.ExpScore = ExpWin;
                winner.Account.Exp += ExpWin - ExpLoss;
            }
            var order = m.Players.OrderByDescending(x => x == winner).ThenBy(x => x.Left).ThenByDescending(x => x.Blood);
            var results = order.Select(x => (object)new List<object>
            {
                x.SeatNo, x.Account.Code, x.Account.Name, x.ExpScore, x.Account.Exp, x.Account.Level, x.Fee,
                x == winner ? m.Players.Sum(y => y.Lost) : -x.Lost,
            }).ToList();
            var act = Act("PX", NextId(), m.No, -1, now, results, now.AddSeconds(ResultSeconds));
            m.Timer?.Dispose();
            t.Match = null;
            t.MatchStart = null;
            _w.Write("table " + t.TableNo + ": match " + m.No + " ends, winner " + (winner == null ? "none" : winner.Account.Name));
            var stayed = m.Players.Where(x => !x.Left).Select(x => x.Account).ToList();
            foreach (var a in stayed)
            {
                int seat = t.SeatOf(a);
                if (seat >= 0) a.LockedChips = Math.Min(a.Chips, (long)t.SmallBlind * SeatBlinds);
            }
            Later(() =>
            {
                PushTable(t, act);
                t.Actions.Clear();
                foreach (var a in stayed) _w.AccountChanged(a, 1012, 1013, 1045, 1046, 1047);
            });
            for (int i = 0; i < t.Seats.Length; i++)
            {
                var a = t.Seats[i] == null ? null : t.Seats[i].Account;
                if (a != null && a.Chips < (long)t.SmallBlind * SeatBlinds) Unseat(t, i, LeaveUnqualified);
            }
        }

        /// <summary>Charges one player once: a loser its stake (up to its chips), everyone the war fee.</summary>
        private static void Settle(Player p, bool keepStake, int smallBlind)
        {
            if (p.Settled) return;
            var a = p.Account;
            p.Settled = true;
            p.Lost = keepStake ? 0 : Math.Min(a.Chips, (long)smallBlind * StakeBlinds);
            a.Chips -= p.Lost;
            p.Fee = Math.Min(a.Chips, (long)smallBlind * FeeBlinds);
            a.Chips -= p.Fee;
            a.LockedChips = Math.Min(a.LockedChips, a.Chips);
            a.MatchCount++;
            p.ExpScore = p.Left ? 0 : ExpLoss;
            a.Exp += p.ExpScore;
        }
        #endregion

        #region feed
        internal static int NextId() { return Interlocked.Increment(ref _nextId); }

        internal static List<object> Act(string code, int id, string matchNo, int causedSeat, DateTime time, params object[] fields)
        {
            var a = new List<object> { code, id, matchNo, causedSeat, time };
            a.AddRange(fields);
            return a;
        }

        /// <summary>A delta of the table's item (code 53, seq + 1, key 500 = the new actions); during a match they
        /// join the actions a snapshot carries.</summary>
        private void PushTable(Table t, params List<object>[] actions)
        {
            if (t.Match != null) t.Actions.AddRange(actions);
            t.Seq++;
            _w.Publish(t.TableNo, t.Seq, false, new Dictionary<short, object> { [500] = actions.Cast<object>().ToList() });
        }

        /// <summary>Inside a command of 200 the pushes follow its reply; elsewhere (timer, closed link) they go now.</summary>
        private void Later(Action push)
        {
            if (_w.Deferred != null) _w.Deferred.Add(push);
            else push();
        }
        #endregion
    }
}
