// Stands in for the game server's "Games" command (200): sub-code in key 11, room in 70, table in
// 72. R rooms, T tables, Z create table, A join table, J leave it, V top ranks; the match's sub-codes
// B take seat, C start, PA/PC attack, PR reshuffle, PI item go to MatchEngine (Match.cs). The reply
// goes first, then the pushes the command caused.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed class Games
    {
        // Join codes the client maps (TablePresenter.OnJoinedTable): C550/C555 count as success.
        public const string AlreadyAtTable = "C550", BadPassword = "C535", Unqualified = "C620", PlayingElsewhere = "C630";
        // Codes of this stand-in (the client shows them as a generic failure).
        public const string NotLoggedIn = "C501", WrongGame = "C502", NoRoom = "C510", NoTable = "C515",
            NotAtTable = "C520", BadBlind = "C610", RoomFull = "C640", NotSupported = "C599";
        public const int TopRows = 50;

        private readonly World _w;
        private readonly MatchEngine _match;

        public Games(World w)
        {
            _w = w;
            _match = new MatchEngine(w);
        }

        /// <summary>Runs under World.Sync.</summary>
        internal void Handle(CoreSession s, IDictionary<short, object> m)
        {
            string sub = Commands.Str(m, 11) ?? "";
            var r = Reply(m, "0");
            string game = Commands.Str(m, 60);
            var later = _w.Deferred = new List<Action>();
            try
            {
                if (s.Account == null) r[19] = NotLoggedIn;
                else if (game != null && game != World.GameType) r[19] = WrongGame;
                else
                {
                    switch (sub)
                    {
                        case "R": Rooms(r); break;
                        case "T": Tables(m, r); break;
                        case "Z": CreateTable(s, m, r); break;
                        case "A": JoinTable(s, m, r); break;
                        case "J": Leave(s, r); break;
                        case "V": Top(r); break;
                        default: Match(s, m, sub, r); break;
                    }
                }
            }
            finally
            {
                _w.Deferred = null;
            }
            s.Send(r);
            foreach (var push in later) push();
        }

        /// <summary>After a subscription (50) by this session: a table's creator is seated when it reaches the table.</summary>
        internal void OnSubscribed(CoreSession s, string itemCode)
        {
            _match.OnSubscribed(s, itemCode);
        }

        private void Rooms(Dictionary<short, object> r)
        {
            r[300] = _w.Rooms.Values.Select(x => x.Id + "|" + x.Name + "|" + x.Tables.Count + "|" + x.MaxTables).ToList();
        }

        /// <summary>300 the room ("id|name|tables|max", read and ignored by the client),
        /// 301 "tableID|name|turnTime|options|smallBlind|pass|curPlayers|maxPlayers|hasHumanWaiter|happeningSec".</summary>
        private void Tables(IDictionary<short, object> m, Dictionary<short, object> r)
        {
            Room room;
            if (!_w.Rooms.TryGetValue((byte)Commands.Long(m, 70, 0), out room))
            {
                r[19] = NoRoom;
                return;
            }
            DateTime now = _w.Clock();
            r[300] = room.Id + "|" + room.Name + "|" + room.Tables.Count + "|" + room.MaxTables;
            r[301] = room.Tables.Values.Select(t => string.Join("|",
                t.Id, t.Name, t.TurnTime, t.Options, t.SmallBlind,
                t.HasPassword ? "*" : "",          // the client only tests it for emptiness (lock icon, asks for it)
                t.SeatedCount, t.MaxPlayers,
                t.Members.Any(x => x.Account != null && t.SeatOf(x.Account) < 0) ? 1 : 0,
                t.MatchStart.HasValue ? (long)(now - t.MatchStart.Value).TotalSeconds : 0)).ToList();
        }

        /// <summary>Z: 300 Int32 small blind, 301 password, 302 Byte max players (0 = the most), 303 Byte turn time,
        /// 304 options. The answer names the new table in keys 70 (room) and 72 (table), which the client joins.</summary>
        private void CreateTable(CoreSession s, IDictionary<short, object> m, Dictionary<short, object> r)
        {
            var a = s.Account;
            Room room;
            int blind = (int)Commands.Long(m, 300, 0);
            if (!_w.Rooms.TryGetValue((byte)Commands.Long(m, 70, 0), out room)) { r[19] = NoRoom; return; }
            if (blind < 10) { r[19] = BadBlind; return; }
            // The client's own limit (Definition.GetMaxTableSmallBlind, TableView): the table's stake
            // (blind x 100) at most a twentieth of the available chips.
            if (blind > (a.AvailableChips / 20 + 2) / 100) { r[19] = Unqualified; return; }
            if (room.Tables.Count >= room.MaxTables) { r[19] = RoomFull; return; }
            byte id = 1;
            while (room.Tables.ContainsKey(id)) id++;
            int max = (int)Commands.Long(m, 302, 0);
            string pw = Commands.Str(m, 301);
            var t = new Table
            {
                Room = room,
                Id = id,
                Name = a.Name,
                Owner = a,
                SmallBlind = blind,
                Password = string.IsNullOrWhiteSpace(pw) ? null : pw,
                MaxPlayers = max < 2 || max > 4 ? 4 : max,
                TurnTime = (byte)Commands.Long(m, 303, 15),
                Options = Commands.Str(m, 304) ?? "F",
            };
            room.Tables[id] = t;
            r[70] = room.Id;
            r[72] = id;
            r[300] = t.TableNo;
        }

        /// <summary>A: 300 password, 301 Byte auto take seat, 302 Int64 buy-in, 303 Byte auto buy-in.</summary>
        private void JoinTable(CoreSession s, IDictionary<short, object> m, Dictionary<short, object> r)
        {
            var a = s.Account;
            var t = FindTable(m);
            if (t == null) { r[19] = NoTable; return; }
            string pw = Commands.Str(m, 300);
            if (t.HasPassword && pw != t.Password) { r[19] = BadPassword; return; }
            if (a.AvailableChips < (long)t.SmallBlind * 100) { r[19] = Unqualified; return; }
            r[300] = t.TableNo;
            r[301] = (long)t.SmallBlind;
            r[302] = t.Options;
            if (s.Table == t) { r[19] = AlreadyAtTable; return; }
            if (_w.Rooms.Values.SelectMany(x => x.Tables.Values).Any(x => x != t && x.SeatOf(a) >= 0))
            {
                r[19] = PlayingElsewhere;
                return;
            }
            if (s.Table != null) LeaveTable(_w, s);
            t.Members.Add(s);
            s.Table = t;
            // The creator joins its new table with auto take seat: it is seated once it subscribes to the table.
            if (Commands.Long(m, 301, 0) != 0) t.AutoSeat.Add(s);
            _w.Deferred.Add(() => _w.AccountChanged(a, 551));
        }

        /// <summary>J: leaves the table (LeaveSeatCommand; the client then goes back to the table list).</summary>
        private void Leave(CoreSession s, Dictionary<short, object> r)
        {
            if (s.Table == null) { r[19] = NotAtTable; return; }
            LeaveTable(_w, s);
        }

        /// <summary>V: "accCode|rank|accName|avatarIdx|level|exp|matchCount|matchWin", best first, the rank
        /// counted from 0 (TopItemTemplate shows it plus 1). The client draws the list only when it has 20
        /// rows or more (TopView.OnGetTopSuccess).</summary>
        private void Top(Dictionary<short, object> r)
        {
            r[300] = _w.Ranking().Take(TopRows).Select((a, i) => string.Join("|",
                a.Code, i, a.Name, a.Avatar, a.Level, a.Exp, a.MatchCount, a.MatchWin)).ToList();
        }

        private Table FindTable(IDictionary<short, object> m)
        {
            Room room;
            Table t;
            if (!_w.Rooms.TryGetValue((byte)Commands.Long(m, 70, 0), out room)) return null;
            return room.Tables.TryGetValue((byte)Commands.Long(m, 72, 0), out t) ? t : null;
        }

        /// <summary>The session leaves its table; its seat frees with the reason given (a leave during a match is a loss).</summary>
        internal static void LeaveTable(World w, CoreSession s, byte reason = MatchEngine.LeaveLeave)
        {
            var t = s.Table;
            if (t == null) return;
            t.Members.Remove(s);
            t.AutoSeat.Remove(s);
            s.Table = null;
            int seat = t.SeatOf(s);
            if (seat >= 0) new MatchEngine(w).Unseat(t, seat, reason);
            else if (s.Account != null)
            {
                var a = s.Account;
                if (w.Deferred != null) w.Deferred.Add(() => w.AccountChanged(a, 551));
                else w.AccountChanged(a, 551);
            }
            if (!t.IsSystem && t.Members.Count == 0 && t.SeatedCount == 0) t.Room.Tables.Remove(t.Id);
        }

        internal static void OnSessionClosed(World w, CoreSession s)
        {
            LeaveTable(w, s, MatchEngine.LeaveDisconnected);
        }

        private static Dictionary<short, object> Reply(IDictionary<short, object> m, string result)
        {
            var r = Commands.Reply(m, result);
            foreach (short k in new short[] { 11, 60, 70, 72 })
            {
                object v;
                if (m.TryGetValue(k, out v)) r[k] = v;
            }
            return r;
        }

        #region the match (MatchEngine)
        /// <summary>B take seat (301 Int16 seat; the password of 300 was checked at the join), C start, PA/PC attack
        /// (300 matchNo, 301 action id, 302 cross 0/1, 303 hash, 304 change record), PR reshuffle (300, 301, 302 hash,
        /// 303 board), PI item (300, 301, 302 "ILM"/"ILP"/"IPW"/"ICL"). Each needs the session to have joined the
        /// table named by 70/72.</summary>
        private void Match(CoreSession s, IDictionary<short, object> m, string sub, Dictionary<short, object> r)
        {
            var t = FindTable(m);
            if (t == null) { r[19] = NoTable; return; }
            if (s.Table != t) { r[19] = NotAtTable; return; }
            string matchNo = Commands.Str(m, 300);
            int id = (int)Commands.Long(m, 301, 0);
            string err;
            switch (sub)
            {
                case "B": err = _match.TakeSeat(s, t, (int)Commands.Long(m, 301, -1)); break;
                case "C": err = _match.Start(s, t); break;
                case "PA":
                case "PC":
                    err = _match.Attack(s, t, matchNo, id, sub == "PC" || Commands.Long(m, 302, 0) != 0, (int)Commands.Long(m, 303, 0), Bytes(m, 304));
                    break;
                case "PR": err = _match.Reshuffle(s, t, matchNo, id, (int)Commands.Long(m, 302, 0), Bytes(m, 303)); break;
                case "PI": err = _match.Item(s, t, matchNo, id, Commands.Str(m, 302)); break;
                default: err = NotSupported; break;
            }
            r[19] = err;
        }

        private static byte[] Bytes(IDictionary<short, object> m, short key)
        {
            object v;
            return m.TryGetValue(key, out v) ? v as byte[] : null;
        }

        /// <summary>Data of a table's item (its TableNo, "LTGY.room.table") for subscriptions; null = no such table.</summary>
        internal static Dictionary<short, object> TableItemFields(World w, string itemCode, out int seq)
        {
            seq = 0;
            string[] p = itemCode.Split('.');
            byte roomId, tableId;
            Room room;
            Table t;
            if (p.Length != 3 || p[0] != "LT" + World.GameType || !byte.TryParse(p[1], out roomId) || !byte.TryParse(p[2], out tableId)
                || !w.Rooms.TryGetValue(roomId, out room) || !room.Tables.TryGetValue(tableId, out t))
                return null;
            seq = t.Seq;
            return new Dictionary<short, object> { [500] = new MatchEngine(w).ItemActions(t) };
        }
        #endregion
    }
}
