// Stands in for the TCP game server's account commands: 41 login (and the LACC snapshot push),
// 45 change password, 40 change server, 48 ping, 71 chip credit, 72 buy avatar, 92 ad bonus,
// 50/51/52 subscriptions; 200 goes to Games. Keys as set by BELRINIANetworkManager.InitGlobal:
// 10 command, 20 client sequence, 19 result code, payload from 300.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DraviNex.ClientUnity.CmLib;

namespace GameServer
{
    public sealed class Commands
    {
        // Gold of each store item (ShopView.BuildItem, AppPresenter.GetItemGold).
        public static readonly Dictionary<string, long> GoldItems = new Dictionary<string, long>
        {
            ["iap.usd.1"] = 40000, ["iap.usd.2"] = 85000, ["iap.usd.5"] = 240000, ["iap.usd.10"] = 500000,
        };
        // Price of each avatar (ShopView.BuildItem).
        public static readonly Dictionary<long, long> AvatarPrices = new Dictionary<long, long>
        {
            [10000] = 10000, [10001] = 50000, [10002] = 50000,
        };
        /// <summary>CMyGgAdmob.RewardVideo_nMaxBonus; the client claims only from 100 up.</summary>
        public const long AdBonusMax = 25000, AdBonusMin = 100;
        /// <summary>The client refuses a claim within 2.2 minutes of the last one (RoomPresenter.GetGift).</summary>
        public const double AdBonusWaitMinutes = 2.2;

        private readonly World _w;
        private readonly Games _games;

        public Commands(World w)
        {
            _w = w;
            _games = new Games(w);
        }

        internal void Handle(CoreSession s, IDictionary<short, object> m)
        {
            short cmd = Short(m, 10, -1);
            lock (_w.Sync)
            {
                string who = s.Account != null ? s.Account.Name : "-";
                switch (cmd)
                {
                    case 41: Login(s, m); break;
                    case 45: ChangePassword(s, m); break;
                    case 40: ChangeServer(s, m); break;
                    case 48: s.Send(Reply(m, "0")); break;
                    case 71: ChipCredit(s, m); break;
                    case 72: BuyAvatar(s, m); break;
                    case 92: AdBonus(s, m); break;
                    case 50: case 51: case 52: Subscription(s, m, cmd); break;
                    case 200: _games.Handle(s, m); break;
                    default: s.Send(Reply(m, "PrcCmd_" + cmd + "00_NotSupported")); break;
                }
                if (cmd != 48) _w.Write("core#" + s.Id + " " + who + ": " + cmd + (cmd == 200 ? " " + Str(m, 11) : "")
                    + (cmd == 41 ? " " + Str(m, 305) : ""));
            }
        }

        #region 41 login
        private void Login(CoreSession s, IDictionary<short, object> m)
        {
            string serverType = Str(m, 301), code = Str(m, 304), name = Str(m, 305), pw = Str(m, 306);
            var a = _w.FindByCode(code);
            string err = null;
            if (serverType != "C") err = "PrcCmd_4145_AccLogin_InvalidInputServerType";
            else if (a == null)
                err = _w.FindByName(name) == null ? "PrcCmd_4115_AccLogin_AccNameNotExist" : "PrcCmd_4112_AccLogin_AccCodeNotExist";
            else if (!string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase)) err = "PrcCmd_4116_AccLogin_AccNameNotMatch";
            else if (a.PwHash != pw) err = "PrcCmd_4120_AccLogin_InvalidPassword";
            if (err != null)
            {
                s.Send(Reply(m, err));
                return;
            }

            // One session per account: the earlier one leaves its table, is told why and cut.
            if (a.Session != null && a.Session != s)
            {
                Games.LeaveTable(_w, a.Session, MatchEngine.LeaveServerKick);
                a.Session.Kick(1);
            }
            if (s.Account != null && s.Account != a)
            {
                Games.LeaveTable(_w, s);
                s.Items.Remove(s.Account.ItemCode.ToUpperInvariant());
                if (s.Account.Session == s) s.Account.Session = null;
            }
            a.Session = s;
            s.Account = a;
            bool isNew = a.LoginCount == 0;
            a.LoginCount++;

            var r = Reply(m, "0");
            r[300] = _w.LocationOf(a).No;
            r[301] = a.Code;
            r[302] = a.Name;
            r[303] = isNew ? "1" : "0";
            r[304] = a.Chips;
            r[305] = a.Level;
            r[306] = _w.Ranking().IndexOf(a) + 1;
            r[307] = a.Exp;
            r[308] = a.Avatar;
            r[309] = World.GameType;
            s.Send(r);

            // The client builds its LACC subscription without a Subscribe (MyProfile.Init(…, false))
            // and waits for this snapshot.
            s.Items.Add(a.ItemCode.ToUpperInvariant());
            _w.SendSnapshot(s, a.ItemCode);
        }
        #endregion

        private void ChangePassword(CoreSession s, IDictionary<short, object> m)
        {
            var a = s.Account;
            string oldHash = Str(m, 300), newHash = Str(m, 301);
            string err;
            if (a == null) err = "PrcCmd_4515_AccChangePw_AccCodeNotExist";
            else if (a.PwHash != oldHash) err = "PrcCmd_4520_AccChangePw_InvalidPasswordOld";
            else if (!World.IsPasswordHash(newHash)) err = "PrcCmd_4510_AccChangePw";
            else
            {
                a.PwHash = newHash;
                err = "0";
            }
            s.Send(Reply(m, err));
        }

        /// <summary>40: moves the account to another location of the list for 25K chips
        /// (SS03 "Cost for changing server is 25K Gold"); the client then quits.</summary>
        private void ChangeServer(CoreSession s, IDictionary<short, object> m)
        {
            var a = s.Account;
            var loc = _w.FindLocation(Str(m, 300));
            DateTime now = _w.Clock();
            string err;
            // SeverPresenter.GetErr maps the short codes 4010-4030 to names.
            if (a == null) err = "4015";
            else if (loc == null) err = "4010";
            else if (string.Equals(loc.Code, a.LocationCode, StringComparison.OrdinalIgnoreCase)) err = "PrcCmd_4035_AccChangeServer_SameLocation";
            else if ((now - a.LastServerChange).TotalMinutes < 2) err = "PrcCmd_4040_AccChangeServer_TooQuick";
            else if (a.AvailableChips < World.ChangeServerCost) err = "4020";
            else
            {
                a.Chips -= World.ChangeServerCost;
                a.LocationCode = loc.Code;
                a.LastServerChange = now;
                _w.AccountChanged(a, 1012, 1013);
                err = "0";
            }
            s.Send(Reply(m, err));
        }

        /// <summary>71: credits a store item's gold once per transaction code. 300 "yyyyMMdd.HHmmss|AccCode|AccName",
        /// 301 item, 302 audit = Base64 of "tx|item" enciphered with the seconds from 2010-01-01 of tx's time
        /// (Definition.GetIAPAuditInfo), 303 the store's receipt (no store here to ask).</summary>
        private void ChipCredit(CoreSession s, IDictionary<short, object> m)
        {
            var a = s.Account;
            string tx = Str(m, 300), item = Str(m, 301), audit = Str(m, 302);
            long gold;
            string err;
            if (a == null) err = "PrcCmd_7110_ChipCredit";
            else if (item == null || !GoldItems.TryGetValue(item, out gold)) err = "PrcCmd_7115_ChipCredit_InvalidChipCreditCode";
            else if (!AuditOk(a, tx, item, audit)) err = "PrcCmd_7120_ChipCredit_InvalidAuditInfo";
            else if (a.CreditTransactions.Contains(tx)) err = "PrcCmd_7125_ChipCredit_DuplicateTransactionCode";
            else
            {
                a.CreditTransactions.Add(tx);
                a.Chips += gold;
                _w.AccountChanged(a, 1012, 1013);   // before the reply: the shop shows the total on success
                var r = Reply(m, "0");
                r[300] = gold;
                s.Send(r);
                return;
            }
            s.Send(Reply(m, err));
        }

        private static bool AuditOk(Account a, string tx, string item, string audit)
        {
            try
            {
                string[] p = tx.Split('|');
                if (p.Length < 3 || !string.Equals(p[1], a.Code, StringComparison.OrdinalIgnoreCase)) return false;
                DateTime t = CMyCommonBaseExtension.MyParseDateTime(p[0], "yyyyMMdd.HHmmss");
                int key = (int)(t - CMyDateTime.DateRoot).TotalSeconds;
                byte[] body = Convert.FromBase64String(audit);
                CMyEncryptBase.DecryptData(key, body, 0, body.Length);
                return Encoding.UTF8.GetString(body) == tx + "|" + item;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>72: 300 avatar id. An owned avatar is put on again for nothing.</summary>
        private void BuyAvatar(CoreSession s, IDictionary<short, object> m)
        {
            var a = s.Account;
            long id;
            long price = 0;
            string err;
            if (a == null) err = "PrcCmd_7210_BuyAsset";
            else if (!long.TryParse(Str(m, 300), out id) || !AvatarPrices.TryGetValue(id, out price)) err = "PrcCmd_7215_BuyAsset_InvalidAssetCode";
            else if (a.Avatars.Contains(id))
            {
                a.Avatar = id;
                _w.AccountChanged(a, 503, 504);
                err = "0";
            }
            else if (a.AvailableChips < price) err = "PrcCmd_7220_BuyAsset_NotEnoughChip";
            else
            {
                a.Chips -= price;
                a.Avatars.Add(id);
                a.Avatar = id;
                _w.AccountChanged(a, 503, 504, 1012, 1013);
                err = "0";
            }
            s.Send(Reply(m, err));
        }

        /// <summary>92: 300 "yyyy-MM-dd HH:mm:ss|accum" in server time (BizUtils), 301 its hash; pays accum.</summary>
        private void AdBonus(CoreSession s, IDictionary<short, object> m)
        {
            var a = s.Account;
            string info = Str(m, 300), hash = Str(m, 301);
            DateTime now = _w.Clock();
            string err = null;
            long amount = 0;
            if (a == null) err = "PrcCmd_9210_GetAdBonus";
            else if (info == null || CMyEncryptBase.GetSimpleHash(info) != hash || info.Split('|').Length != 2
                || !long.TryParse(info.Split('|')[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out amount))
                err = "PrcCmd_9215_GetAdBonus_InvalidHash";
            else
            {
                DateTime at;
                try { at = CMyCommonBaseExtension.MyParseDateTime(info.Split('|')[0], "yyyy-MM-dd HH:mm:ss"); }
                catch (Exception) { at = DateTime.MinValue; }
                if (Math.Abs((now - at).TotalMinutes) > 10) err = "PrcCmd_9230_GetAdBonus_InvalidTime";
                else if (amount < AdBonusMin || amount > AdBonusMax) err = "PrcCmd_9220_GetAdBonus_InvalidAmount";
                else if ((now - a.TimeBonus).TotalMinutes < AdBonusWaitMinutes) err = "PrcCmd_9225_GetAdBonus_NotEnoughDuration";
            }
            if (err != null)
            {
                s.Send(Reply(m, err));
                return;
            }
            a.Chips += amount;
            a.TimeBonus = now;
            _w.AccountChanged(a, 506, 1012, 1013);
            var r = Reply(m, "0");
            r[300] = amount;
            s.Send(r);
        }

        /// <summary>50 subscribe / 51 unsubscribe / 52 sync: 300 item code. The reply carries 300 = the item
        /// (SubscriptionManager.OnServerEventResponse); 50 and 52 are followed by a snapshot of the item.</summary>
        private void Subscription(CoreSession s, IDictionary<short, object> m, short cmd)
        {
            string item = Str(m, 300) ?? "";
            string code = item.Trim().ToUpperInvariant();
            var r = Reply(m, "0");
            r[300] = item;
            if (cmd == 51)
            {
                s.Items.Remove(code);
                s.Send(r);
                return;
            }
            int seq;
            if (s.Account == null) r[19] = "PrcCmd_5010_Subscribe_NotLoggedIn";
            else if (_w.ItemFields(code, out seq) == null) r[19] = "PrcCmd_5015_Subscribe_ItemNotExist";
            s.Send(r);
            if (!"0".Equals(r[19])) return;
            s.Items.Add(code);
            _w.SendSnapshot(s, code);
            if (cmd == 50) _games.OnSubscribed(s, code);
        }

        #region message helpers
        /// <summary>A response: echoes 10 (command) and 20 (client sequence), 19 = result ("0" = ok).</summary>
        internal static Dictionary<short, object> Reply(IDictionary<short, object> req, string result)
        {
            var r = new Dictionary<short, object>();
            r[10] = Short(req, 10, -1);
            object seq;
            if (req.TryGetValue(20, out seq)) r[20] = seq;
            r[19] = result;
            return r;
        }

        internal static string Str(IDictionary<short, object> m, short key)
        {
            object v;
            return m.TryGetValue(key, out v) && v != null ? Convert.ToString(v, CultureInfo.InvariantCulture) : null;
        }

        internal static short Short(IDictionary<short, object> m, short key, short def)
        {
            return (short)Long(m, key, def);
        }

        internal static long Long(IDictionary<short, object> m, short key, long def)
        {
            object v;
            if (!m.TryGetValue(key, out v) || v == null) return def;
            try { return Convert.ToInt64(v, CultureInfo.InvariantCulture); }
            catch (Exception) { return def; }
        }
        #endregion
    }
}
