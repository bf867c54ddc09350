// Stands in for the two servers' shared database: accounts, server locations, rooms and tables,
// all held in memory for the life of the process. Every answer of MasterWeb and of the game
// server commands is computed from what is here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GameServer
{
    /// <summary>One player account. Field numbers are the keys of the LACC item the client reads
    /// (008 common/data/UserPublicInfoSubscription.cs, common/model/MyProfile.cs).</summary>
    public sealed class Account
    {
        public string Code, Name, Email, LocationCode;
        /// <summary>The password as the client sends it: Extensions.GetSimpleHash(password), 6 chars.</summary>
        public string PwHash;
        public long Chips;                  // 1012 total chips
        public long LockedChips;            // chips held at a seat (MatchEngine.SeatBlinds x small blind); 1013 = Chips - LockedChips
        public int Level = 1;               // 1017 LP level (shown as the level)
        public long MaxBlood = 1500;        // 1018 LP max: the player's blood, as in the offline match
        public long Exp;                    // 1045
        public long MatchCount, MatchWin;   // 1046, 1047
        public long Avatar = 10000;         // 504 (and 503): 10000/10001/10002 (CharacterManager)
        public readonly HashSet<long> Avatars = new HashSet<long> { 10000 };
        /// <summary>506: time of the last ad bonus; MinValue = never, so the first claim is open.</summary>
        public DateTime TimeBonus = DateTime.MinValue;
        public DateTime LastServerChange = DateTime.MinValue;
        public DateTime Created;
        public int LoginCount;
        /// <summary>555 "tableNo|seatNo|smallBlind|option|pass" while seated (MatchEngine sets it).</summary>
        public string TableMe;
        public readonly HashSet<string> CreditTransactions = new HashSet<string>();
        /// <summary>Update sequence of the item LACC&lt;Code&gt;.</summary>
        public int Seq = 1;
        internal CoreSession Session;

        public string ItemCode { get { return "LACC" + Code; } }
        public long AvailableChips { get { return Chips - LockedChips; } }
    }

    /// <summary>One row of the master server's location list (ML_GF "Result").</summary>
    public sealed class Location
    {
        public int No;
        public string Code, Name, Group;
    }

    public sealed class Room
    {
        public byte Id;
        public string Name;
        public int MaxTables = 50;
        public readonly SortedDictionary<byte, Table> Tables = new SortedDictionary<byte, Table>();
    }

    /// <summary>A taken seat: the account and the session that took it (the seat goes with the session).</summary>
    public sealed class Seat
    {
        public Account Account;
        internal CoreSession Session;
    }

    public sealed class Table
    {
        public Room Room;
        public byte Id;
        public string Name, Options = "F", Password;
        public byte TurnTime = 15;
        public int SmallBlind, MaxPlayers = 4;
        /// <summary>System tables stay when empty; a player's table goes with its last member.</summary>
        public bool IsSystem;
        public Account Owner;
        /// <summary>Sessions that joined the table (200 A) and have not left.</summary>
        public readonly List<CoreSession> Members = new List<CoreSession>();
        /// <summary>Taken seats by seat number (200 B), null = free.</summary>
        public readonly Seat[] Seats = new Seat[4];
        /// <summary>Sessions that joined with auto take seat (the creator of the table): seated when they subscribe to it.</summary>
        internal readonly HashSet<CoreSession> AutoSeat = new HashSet<CoreSession>();
        /// <summary>The running match, or null; MatchStart is its start.</summary>
        public Match Match;
        public DateTime? MatchStart;
        /// <summary>The table's item (its TableNo) holds in key 500 the actions of the running match so far,
        /// each a list: code, id, match number, caused seat, time, then that code's fields
        /// (008 play/PolySubscriptionDataProcessor). With no match running the item holds the seats instead
        /// (MatchEngine.ItemActions). Seq is the item's update sequence.</summary>
        public readonly List<object> Actions = new List<object>();
        public int Seq = 1;

        public string TableNo { get { return "LTGY." + Room.Id + "." + Id; } }
        public int SeatedCount { get { return Seats.Count(a => a != null); } }
        public int SeatOf(Account a) { return a == null ? -1 : Array.FindIndex(Seats, x => x != null && x.Account == a); }
        internal int SeatOf(CoreSession s) { return Array.FindIndex(Seats, x => x != null && x.Session == s); }
        public bool HasPassword { get { return !string.IsNullOrEmpty(Password); } }
    }

    public sealed class World
    {
        /// <summary>One lock for all state; handlers hold it while they read or change anything.</summary>
        public readonly object Sync = new object();
        /// <summary>The server clock (local time, as the handshake's ticks); tests may replace it.</summary>
        public Func<DateTime> Clock = () => DateTime.Now;
        public Action<string> Log;

        /// <summary>Minimum client version (ML_GF CmData); the client ("922") compares with String.Compare.</summary>
        public string MinClientVersion = "900";
        public long StartChips = 60000;
        public const string GameType = "GY";
        public const long ChangeServerCost = 25000;

        public readonly List<Account> Accounts = new List<Account>();
        public readonly List<Location> Locations = new List<Location>();
        public readonly SortedDictionary<byte, Room> Rooms = new SortedDictionary<byte, Room>();
        internal readonly List<CoreSession> Sessions = new List<CoreSession>();
        /// <summary>While a command of 200 runs: pushes to send after its reply (Games.Handle), else null.</summary>
        internal List<Action> Deferred;

        /// <summary>The auth bytes the client sends after the handshake (the conn string's Password=).</summary>
        public string CorePassword = "LocalCore1";
        public int HttpPort, TcpPort;
        public string MasterUrl { get { return "http://127.0.0.1:" + HttpPort + "/MyWF.aspx"; } }
        public string CoreAddr
        {
            get { return "Type=TCP:IP:P;Address=127.0.0.1:" + TcpPort + ";TimeOut=3000;Password=" + CorePassword; }
        }

        private int _nextAccount = 1001;

        public World()
        {
            // Two locations, both this program, so that the server list has one to change to.
            // Group id as in the client's own sample location (LoginView.cs MyTest99).
            Locations.Add(new Location { No = 1, Code = "LH.0", Name = "Localhost 0", Group = "ASIAPACIFIC" });
            Locations.Add(new Location { No = 2, Code = "LH.1", Name = "Localhost 1", Group = "ASIAPACIFIC" });
            AddRoom(1, "Beginners", 10, 20);
            AddRoom(2, "Players", 50, 100);
            AddRoom(3, "Masters", 200, 500);
        }

        private void AddRoom(byte id, string name, params int[] systemBlinds)
        {
            var room = new Room { Id = id, Name = name };
            Rooms[id] = room;
            byte tableId = 1;
            foreach (int blind in systemBlinds)
            {
                room.Tables[tableId] = new Table { Room = room, Id = tableId, Name = "Table " + tableId, SmallBlind = blind, IsSystem = true };
                tableId++;
            }
        }

        internal void Write(string line)
        {
            var log = Log;
            if (log != null) log(DateTime.Now.ToString("HH:mm:ss.fff") + " " + line);
        }

        #region accounts
        public Account FindByName(string name)
        {
            return string.IsNullOrEmpty(name) ? null
                : Accounts.FirstOrDefault(a => string.Equals(a.Name, name.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        public Account FindByCode(string code)
        {
            return string.IsNullOrEmpty(code) ? null
                : Accounts.FirstOrDefault(a => string.Equals(a.Code, code.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        public Account FindByEmail(string email)
        {
            return string.IsNullOrEmpty(email) ? null
                : Accounts.FirstOrDefault(a => string.Equals(a.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        public Location FindLocation(string code)
        {
            return Locations.FirstOrDefault(l => string.Equals(l.Code, code, StringComparison.OrdinalIgnoreCase));
        }

        public Location LocationOf(Account a)
        {
            return FindLocation(a.LocationCode) ?? Locations[0];
        }

        public Account CreateAccount(string name, string pwHash, string email)
        {
            var a = new Account
            {
                Code = "U" + _nextAccount++,
                Name = name.Trim(),
                PwHash = pwHash,
                Email = string.IsNullOrWhiteSpace(email) ? null : email.Trim(),
                Chips = StartChips,
                LocationCode = Locations[0].Code,
                Created = Clock(),
            };
            Accounts.Add(a);
            return a;
        }

        /// <summary>Cuts the account's game-server link without a word, as a lost connection or a
        /// restarted server would; false when it has none.</summary>
        public bool DropLink(Account a)
        {
            var s = a == null ? null : a.Session;
            if (s == null) return false;
            Write("core#" + s.Id + ": link of " + a.Name + " dropped");
            s.Abort();
            return true;
        }

        /// <summary>Accounts by experience, then chips (the top-rank order; rank = index + 1).</summary>
        public List<Account> Ranking()
        {
            return Accounts.OrderByDescending(a => a.Exp).ThenByDescending(a => a.Chips)
                .ThenBy(a => a.Code, StringComparer.Ordinal).ToList();
        }

        /// <summary>The LACC item's data fields (keys ≥ 500).</summary>
        public Dictionary<short, object> AccountFields(Account a)
        {
            var d = new Dictionary<short, object>
            {
                [500] = a.Code,
                [501] = a.Name,
                [503] = a.Avatar.ToString(),
                [504] = a.Avatar,
                [506] = a.TimeBonus,
                [1012] = a.Chips,
                [1013] = a.AvailableChips,
                [1017] = a.Level,
                [1018] = a.MaxBlood,
                [1045] = a.Exp,
                [1046] = a.MatchCount,
                [1047] = a.MatchWin,
            };
            if (!string.IsNullOrEmpty(a.TableMe)) d[555] = a.TableMe;
            // 550/551: the tables where the account holds a seat / has joined without one, "LTGY.r.t|…".
            var tables = Rooms.Values.SelectMany(r => r.Tables.Values).ToList();
            string playing = string.Join("|", tables.Where(t => t.SeatOf(a) >= 0).Select(t => t.TableNo));
            string viewing = string.Join("|", tables.Where(t => t.SeatOf(a) < 0 && t.Members.Any(x => x.Account == a)).Select(t => t.TableNo));
            if (playing.Length > 0) d[550] = playing;
            if (viewing.Length > 0) d[551] = viewing;
            return d;
        }

        /// <summary>Pushes the named fields of an account that changed to every session that holds its item.</summary>
        public void AccountChanged(Account a, params short[] keys)
        {
            a.Seq++;
            var all = AccountFields(a);
            var delta = new Dictionary<short, object>();
            foreach (short k in keys)
            {
                object v;
                delta[k] = all.TryGetValue(k, out v) ? v : null;
            }
            Publish(a.ItemCode, a.Seq, false, delta);
        }
        #endregion

        #region items (subscriptions, code 53 pushes)
        /// <summary>The current data and sequence of an item, or null if there is no such item.</summary>
        internal Dictionary<short, object> ItemFields(string itemCode, out int seq)
        {
            seq = 0;
            string code = (itemCode ?? "").Trim().ToUpperInvariant();
            if (code.StartsWith("LACC", StringComparison.Ordinal))
            {
                var a = FindByCode(code.Substring(4));
                if (a == null) return null;
                seq = a.Seq;
                return AccountFields(a);
            }
            return Games.TableItemFields(this, code, out seq);
        }

        internal static Dictionary<short, object> Push(string itemCode, int seq, bool snapshot, Dictionary<short, object> fields)
        {
            var d = new Dictionary<short, object>
            {
                [10] = (short)53,
                [40] = itemCode,
                [41] = seq,
                [42] = (byte)(snapshot ? 1 : 0),
            };
            foreach (var kv in fields) d[kv.Key] = kv.Value;
            return d;
        }

        internal bool SendSnapshot(CoreSession s, string itemCode)
        {
            int seq;
            var fields = ItemFields(itemCode, out seq);
            if (fields == null) return false;
            s.Send(Push(itemCode.Trim().ToUpperInvariant(), seq, true, fields));
            return true;
        }

        public void Publish(string itemCode, int seq, bool snapshot, Dictionary<short, object> fields)
        {
            string code = itemCode.Trim().ToUpperInvariant();
            var msg = Push(code, seq, snapshot, fields);
            foreach (var s in Sessions)
            {
                if (s.Items.Contains(code)) s.Send(msg);
            }
        }
        #endregion

        #region checks the client makes too
        /// <summary>CMyUtils.MyCk_InvalidGameObjName: 5..19 chars of A-Z0-9_-@!#. (any case), no SYS/ADMIN/POLYLINE.</summary>
        public static bool IsValidName(string name)
        {
            if (string.IsNullOrEmpty(name) || name.Length < 5 || name.Length >= 20) return false;
            string up = name.ToUpperInvariant();
            if (up.Contains("SYS") || up.Contains("ADMIN") || up.Contains("POLYLINE")) return false;
            const string valid = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_-@!#.";
            return up.All(c => valid.IndexOf(c) >= 0);
        }

        /// <summary>What the client sends for a password: 6 chars of 0-9A-Z.</summary>
        public static bool IsPasswordHash(string hash)
        {
            return hash != null && hash.Length == 6 && hash.All(c => (c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z'));
        }
        #endregion
    }
}
