using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using com.melnezo.garvibex.core.client.unity;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.unity.app;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.play;
using com.melnezo.garvibex.unity.room;
using com.melnezo.garvibex.unity.sever;
using com.melnezo.garvibex.unity.shop;
using com.melnezo.garvibex.unity.table;
using com.melnezo.garvibex.unity.top;
using UnityEngine;
using UnityPlayer;
using Xunit;

namespace Tests
{
    /// <summary>The lobby and shop jobs from the player's
    /// start against the stand-in server on free local ports. The account is made on the server and
    /// logged in through the Login scene; then the handlers a scene wires are clicked and the inputs
    /// typed into, and what the screen shows and what the server holds are checked.</summary>
    [Collection("UnityEngine stand-in")]
    public class LobbyJobTests : PlayerTestBase
    {
        private readonly Stopwatch _sinceClick = Stopwatch.StartNew();

        public LobbyJobTests() : base(true)
        {
            CMyGlobalData.Server_strMinClientVersionCode = null;
            _player = StartPlayer(_host.MasterUrl);
            // A player who has won the first offline stage may go online (HomeView's help check).
            LocalStorage.SetInt32("LS_HOME_OS", 0, true);
        }

        // ---- the player's hands and eyes ----

        /// <summary>Clicks a handler, first waiting out the game's 500 ms click guard (AppView.HasClick).</summary>
        private void Click(string handler)
        {
            _player.Wait(Math.Max(0, 0.55 - _sinceClick.Elapsed.TotalSeconds));
            Assert.StartsWith("clicked", _player.Click(handler));
            _sinceClick.Restart();
        }

        /// <summary>Clicks the cell of type T that matches (a row of a list, a shop cell).</summary>
        private void ClickCell<T>(Func<T, bool> which, string handler = "OnClicked") where T : Component
        {
            var cell = _player.List().Single(c => c.Target is T t && which(t) && c.Method.Name == handler);
            Click(cell.Number.ToString());
        }

        private void WaitFor(Func<bool> condition, double seconds = 5)
        {
            Assert.True(_player.WaitUntil(condition, seconds), _player.Screen() + ServerLog());
        }

        /// <summary>Waits for the message box with that text and closes it.</summary>
        private void Answer(string text)
        {
            WaitFor(() => BoxShows(text));
            Click("MyShowBox.OnOkButtonClicked");
            WaitFor(() => !BoxShows(text));
        }

        /// <summary>The texts of the visible labels of that name, the scene's and then the dialogs'.</summary>
        private List<string> Shown(string label)
        {
            return _player.Labels().Concat(_player.Dialogs().SelectMany(d => _player.Labels(d))).Where(l => l.StartsWith(label + ": ")).Select(l => l.Substring(label.Length + 2)).ToList();
        }

        private string ServerLog()
        {
            lock (_serverLog) return string.Join(Environment.NewLine, _serverLog.Skip(Math.Max(0, _serverLog.Count - 8)));
        }

        private GameServer.Account Account(string name)
        {
            lock (_host.World.Sync) return _host.World.CreateAccount(name, "secret1".GetSimpleHash(), null);
        }

        /// <summary>Changes the account on the server and pushes the changed fields, as the game server
        /// does when chips or the time bonus change.</summary>
        private void OnServer(GameServer.Account a, Action change, params short[] fields)
        {
            lock (_host.World.Sync)
            {
                change();
                _host.World.AccountChanged(a, fields);
            }
        }

        /// <summary>Home → Login → Room as a player does it, with an account made on the server.</summary>
        private GameServer.Account ToRoom(string name)
        {
            var a = Account(name);
            WaitFor(() => _player.CurrentScene == "Home" && Box() != null);
            Click("MyShowBox.OnOkButtonClicked");   // the welcome box (M120)
            Click("HomeView.OnlineButtonClicked");
            WaitFor(() => _player.CurrentScene == "Login");
            Type("txtLoginAccountName", name);
            Type("txtLoginPassword", "secret1");
            Click("LoginView.OnLoginButtonClicked");
            WaitFor(() => _player.CurrentScene == "Room" && BoxShows("(M121)") && Shown("RoomName").Count > 0);
            Click("MyShowBox.OnOkButtonClicked");
            return a;
        }

        private void ToScene(string scene)
        {
            WaitFor(() => _player.CurrentScene == scene && SceneManagerUtils.CurrentSceneName == scene);
        }

        private void ToTable(string roomName)
        {
            WaitFor(() => Shown("RoomName").Contains(roomName));
            ClickCell<RoomItemTemplate>(r => r.RoomName.text == roomName);
            ToScene("Table");
            WaitFor(() => Shown("TableName").Count > 0);
        }

        /// <summary>Clicks the region's button until its servers show: the list (ML_GF) is fetched
        /// when the Sever scene opens, and a click before it has come finds none.</summary>
        private void ShowServers()
        {
            WaitFor(() => _player.List().Any(c => c.Name == "ASIAPACIFIC UIEventTrigger.OnClick"));
            for (int i = 0; i < 6 && Shown("lbSeverCode").Count == 0; i++)
            {
                Click("ASIAPACIFIC UIEventTrigger.OnClick");
                _player.WaitUntil(() => Shown("lbSeverCode").Count > 0, 0.5);
            }
            Assert.Equal(2, Shown("lbSeverCode").Count);
        }

        // ---- C. Lobby ----

        [Fact]
        public void BackButtonsTakeTableToRoomAndTheServerListToItsMapFirst()
        {
            ToRoom("BACKER01");
            ToTable("Players");
            Click("TableView.OnSeverButtonClicked");
            ToScene("Sever");
            var sever = UnityEngine.Object.FindObjectOfType<SeverView>();
            ShowServers();
            Assert.True(sever.BodyListSever.activeSelf);

            // Back from the list shows the map; back from the map leaves for the Table it came from.
            Click("SeverView.OnBackButtonClicked");
            Assert.Equal("Sever", _player.CurrentScene);
            Assert.True(sever.BodyMap.activeSelf);
            Assert.False(sever.BodyListSever.activeSelf);
            Click("SeverView.OnBackButtonClicked");
            ToScene("Table");
            WaitFor(() => Shown("TableName").Count == 2);
            Assert.Contains("Title: Room 2", _player.Labels());

            Click("TableView.OnBackButtonClicked");
            ToScene("Room");
            WaitFor(() => Shown("RoomName").Count == 3);
        }

        [Fact]
        public void ShopTopAndServerListOpenFromRoomAndTableAndGoBackThere()
        {
            ToRoom("OPENER01");
            // Within 500 ms of the last click a second one is refused (AppView.HasClick).
            Click("RoomView.OnGetGiftButtonClicked");
            Assert.StartsWith("clicked", _player.Click("RoomView.OnBuyMoreButtonClicked"));
            _player.Wait(0.1);
            Assert.Equal("Room", _player.CurrentScene);
            Answer("(M123)");

            foreach (var from in new[] { "Room", "Table" })
            {
                if (from == "Table") ToTable("Beginners");
                var view = from == "Room" ? "RoomView" : "TableView";
                var back = from == "Room" ? null : SceneManagerUtils.GetSceneData("Table");

                Click(view + ".OnBuyMoreButtonClicked");
                ToScene("Shop");
                var shop = (ShopData)SceneManagerUtils.GetSceneData("Shop");
                Assert.Equal((from, back), (shop.PreviousScens, shop.Obj));
                Assert.Contains("GoldLabel: 60K", _player.Labels());
                Click("ShopView.OnBackButtonClicked");
                ToScene(from);

                Click(view + ".OnTopRankButtonClicked");
                ToScene("Top");
                var top = (TopData)SceneManagerUtils.GetSceneData("Top");
                Assert.Equal((from, back), (top.PreviousScens, top.Obj));
                WaitFor(() => ServerCount(": 200 V") == (from == "Room" ? 1 : 2));
                Click("TopView.OnBackButtonClicked");
                ToScene(from);

                Click(view + ".OnSeverButtonClicked");
                ToScene("Sever");
                var sever = (SeverData)SceneManagerUtils.GetSceneData("Sever");
                Assert.Equal((from, back), (sever.PreviousScens, sever.Obj));
                WaitFor(() => ServerCount("web: ML_GF") == (from == "Room" ? 2 : 3));
                Click("SeverView.OnBackButtonClicked");
                ToScene(from);
                if (from == "Table") Assert.Contains("Title: Room 1", _player.Labels());
            }
        }

        [Fact]
        public void ServerListPingsTheRegionsServersAndAChangeCostsGoldThenQuits()
        {
            var a = ToRoom("MOVER001");
            Click("RoomView.OnSeverButtonClicked");
            ToScene("Sever");
            ShowServers();
            Assert.Equal(new[] { "LH.0", "LH.1" }, Shown("lbSeverCode"));
            Assert.Equal(new[] { "Localhost 0", "Localhost 1" }, Shown("lbSeverName"));
            // Each server was pinged (a reply in time, or 9999 ms).
            Assert.All(Shown("lbDelayTime"), d => Assert.Matches("^[0-9]+ ms$", d));
            // The server logged in to (LH.0) cannot be picked: one change button, on LH.1's row.
            var buttons = _player.List().Where(c => c.Name == "buttonChaneSever UIEventTrigger.OnClick").ToList();
            Assert.Equal("LH.1", Assert.Single(buttons).Target.transform.parent.GetComponent<SeverItemTemplate>().lbSeverCode.text);

            // Under 25K gold the change is refused on the client.
            OnServer(a, () => a.Chips = 20000, 1012, 1013);
            _player.Wait(0.3);
            Click("buttonChaneSever UIEventTrigger.OnClick");
            Answer("(SS03)");
            Answer("(M201)");
            Assert.Equal(0, ServerCount(": 40"));

            OnServer(a, () => a.Chips = 60000, 1012, 1013);
            _player.Wait(0.3);
            Click("buttonChaneSever UIEventTrigger.OnClick");
            WaitFor(() => BoxShows("(SS03)"));
            Click("MyShowBox.OnOkButtonClicked");
            WaitFor(() => _player.QuitRequested);
            lock (_host.World.Sync) Assert.Equal(("LH.1", 35000L), (a.LocationCode, a.Chips));
        }

        [Fact]
        public void RoomListsTheServersRoomsWithTheirTableCounts()
        {
            lock (_host.World.Sync) _host.World.Rooms[4] = new GameServer.Room { Id = 4, Name = "Experts", MaxTables = 20 };
            ToRoom("ROOMER01");
            Assert.Equal(new[] { "Beginners", "Players", "Masters", "Experts" }, Shown("RoomName"));
            Assert.Equal(new[] { "1", "2", "3", "4" }, Shown("RoomID"));
            Assert.Equal(new[] { "2/50", "2/50", "2/50", "0/20" }, Shown("TableCount"));
            Assert.Equal(4, _player.List().Count(c => c.Name.EndsWith("RoomItemTemplate.OnClicked")));
            Assert.Contains("AccountNameLabel: ROOMER01", _player.Labels());
            Assert.Contains("Title: Server: Localhost 0", _player.Labels());
        }

        [Fact]
        public void ARoomShowsItsTablesAndRefreshShowsOneAddedSince()
        {
            ToRoom("TABLER01");
            ToTable("Players");
            Assert.Contains("Title: Room 2", _player.Labels());
            Assert.Equal(new[] { "Table 1", "Table 2" }, Shown("TableName"));
            Assert.Equal(new[] { "5000", "10K" }, Shown("TableGold"));
            Assert.Equal(new[] { "0/4", "0/4" }, Shown("TableSeatCount"));

            lock (_host.World.Sync)
            {
                var room = _host.World.Rooms[2];
                room.Tables[3] = new GameServer.Table { Room = room, Id = 3, Name = "Evening", SmallBlind = 100 };
            }
            Click("TableView.OnRefreshButtonClick");
            WaitFor(() => Shown("TableName").Count == 3);
            Assert.Equal(new[] { "Table 1", "Table 2", "Evening" }, Shown("TableName"));
            Assert.Equal(3, _player.List().Count(c => c.Name.EndsWith("TableItemTemplate.OnClicked")));
            Assert.Equal(2, ServerCount(": 200 T"));
        }

        [Fact]
        public void JoiningATableOpensPlayAndALockedOneAsksItsPasswordFirst()
        {
            lock (_host.World.Sync)
            {
                var room = _host.World.Rooms[1];
                room.Tables[3] = new GameServer.Table { Room = room, Id = 3, Name = "Locked", SmallBlind = 10, Password = "pw123" };
            }
            ToRoom("JOINER01");
            ToTable("Beginners");

            ClickCell<TableItemTemplate>(t => t.TableID.text == "1");
            ToScene("Play");
            Assert.Equal("LTGY.1.1", ((PolyMatchData)SceneManagerUtils.GetSceneData("Play")).TableNo);
            lock (_host.World.Sync) Assert.Single(_host.World.Rooms[1].Tables[1].Members);
            Click("PolyMatchView.OnBackButtonClicked");
            ToScene("Table");
            WaitFor(() => Shown("TableName").Count == 3);

            // The locked table asks first; an empty answer joins nothing.
            ClickCell<TableItemTemplate>(t => t.TableID.text == "3");
            WaitFor(() => Dialog<InputPassword>() != null);
            Click("InputPassword.OnOkButtonClick");
            _player.Wait(0.3);
            Assert.Equal(1, ServerCount(": 200 A"));

            ClickCell<TableItemTemplate>(t => t.TableID.text == "3");
            WaitFor(() => Dialog<InputPassword>() != null);
            Type("TxtPassword", "wrong1");
            Click("InputPassword.OnOkButtonClick");
            Answer("(ST09)");
            Assert.Equal("Table", _player.CurrentScene);

            ClickCell<TableItemTemplate>(t => t.TableID.text == "3");
            WaitFor(() => Dialog<InputPassword>() != null);
            Type("TxtPassword", "pw123");
            Click("InputPassword.OnOkButtonClick");
            ToScene("Play");
            var data = (PolyMatchData)SceneManagerUtils.GetSceneData("Play");
            Assert.Equal(("LTGY.1.3", "pw123"), (data.TableNo, data.TablePassword));
            lock (_host.World.Sync) Assert.Single(_host.World.Rooms[1].Tables[3].Members);
        }

        [Fact]
        public void CreatingATableNeedsGoldAndSeatsTheCreatorAtIt()
        {
            var a = ToRoom("MAKER001");
            OnServer(a, () => a.Chips = 1000, 1012, 1013);
            ToTable("Beginners");
            Click("TableView.OnCreateTableButtonClick");
            Answer("(ST11)");

            OnServer(a, () => a.Chips = 60000, 1012, 1013);
            _player.Wait(0.3);
            Click("TableView.OnCreateTableButtonClick");
            WaitFor(() => Dialog<TablesCreator>() != null);
            // 60K gold: table stakes up to a twentieth, 1000 and 2000 of the steps.
            Assert.Equal(new[] { "1000", "2000", "1000" }, Shown("lblMinMoney").Concat(Shown("lblMaxMoney")).Concat(Shown("lblMoney")));
            Click("TablesCreator.OnMoneyIncreaseButtonClicked");
            Assert.Equal(new[] { "2000" }, Shown("lblMoney"));
            Type("txtPassword", "pw9");
            Click("TablesCreator.OnOkButtonClick");

            ToScene("Play");
            var data = (PolyMatchData)SceneManagerUtils.GetSceneData("Play");
            Assert.Equal(("LTGY.1.3", 20L), (data.TableNo, data.SmallBlind));
            lock (_host.World.Sync)
            {
                var table = _host.World.Rooms[1].Tables[3];
                Assert.Equal((20, "pw9", "MAKER001"), (table.SmallBlind, table.Password, table.Owner.Name));
            }
            // Joined with auto take seat: the creator is seated once it subscribes to the table.
            WaitFor(() => { lock (_host.World.Sync) return _host.World.Rooms[1].Tables[3].SeatOf(a) >= 0; });
        }

        [Fact]
        public void TopRanksAreDrawnOnlyFromTwentyRowsBestFirst()
        {
            var me = ToRoom("RANKER00");
            Click("RoomView.OnTopRankButtonClicked");
            ToScene("Top");
            WaitFor(() => ServerCount(": 200 V") == 1);
            _player.Wait(0.3);
            Assert.Empty(Shown("lbName"));

            lock (_host.World.Sync)
                for (int i = 1; i <= 20; i++) _host.World.CreateAccount("RANKER" + i.ToString("00"), "secret1".GetSimpleHash(), null).Exp = i * 10;
            Click("TopView.OnBackButtonClicked");
            ToScene("Room");
            Click("RoomView.OnTopRankButtonClicked");
            ToScene("Top");
            WaitFor(() => Shown("lbName").Count == 21);
            Assert.Equal(Enumerable.Range(1, 21).Select(i => i.ToString()), Shown("lbRank"));
            Assert.Equal(new[] { "RANKER20", "RANKER19" }, Shown("lbName").Take(2));
            Assert.Equal(new[] { "200", "190" }, Shown("lbExp").Take(2));
            Assert.Equal("RANKER00", Shown("lbName").Last());
        }

        [Fact]
        public void FreeGoldWithNoAdLoadedSaysSoAndWithinTwoMinutesOfABonusAsksToWait()
        {
            var a = ToRoom("GIFTED01");
            Click("RoomView.OnGetGiftButtonClicked");
            Answer("(M123)");

            // A bonus just taken (506, the time bonus): both lobby screens ask to wait.
            OnServer(a, () => a.TimeBonus = _host.World.Clock(), 506);
            _player.Wait(0.3);
            Click("RoomView.OnGetGiftButtonClicked");
            Answer("(SR07)");
            ToTable("Beginners");
            Click("TableView.OnGetGiftButtonClicked");
            Answer("(ST12)");
            Assert.Equal(0, ServerCount(": 92"));
        }

        // ---- F. Shop ----

        [Fact]
        public void BuyingGoldUnpaidFailsAndAPaidOneIsCreditedAndSentAgainFromTheQueue()
        {
            var a = ToRoom("BUYER001");
            Click("RoomView.OnBuyMoreButtonClicked");
            ToScene("Shop");
            Assert.Equal(new[] { "40000", "85000", "240000", "500000" }, Shown("Gold"));

            Click("iap.usd.1 GoldItemTemplate.OnClicked");
            Answer("(SS27)");
            Assert.Equal(0, ServerCount(": 71"));

            // Paid: the shop sends the credit (71), waits 4 s, then queues it for the recovery timer
            // (AppView, every 15 s of game time), which sends an entry again once it is 10 s old and
            // drops a younger one. No frame runs until it is that old, so the timer finds it so.
            UnityEngine.Purchasing.StubStore.PurchasesPaid = true;
            var bought = DateTime.Now;
            Click("iap.usd.2 GoldItemTemplate.OnClicked");
            System.Threading.Thread.Sleep(TimeSpan.FromSeconds(Math.Max(0, 10 - (DateTime.Now - bought).TotalSeconds)));
            Answer("(SS26)");
            Assert.Contains("GoldLabel: 145K", _player.Labels());

            // Sent again: the server knows the transaction (7125), and the entry goes without a
            // message or a second credit.
            _player.RunFrames(16, 1f);
            WaitFor(() => ServerCount(": 71") == 2 && Definition.GetListQueueItemGold().Count == 0);
            _player.Wait(0.3);
            Assert.Null(Box());
            lock (_host.World.Sync) Assert.Equal(145000L, a.Chips);
        }

        [Fact]
        public void BuyingAnAvatarNeedsEnoughGoldAndOneNotWorn()
        {
            var a = ToRoom("DRESSER1");
            Click("RoomView.OnBuyMoreButtonClicked");
            ToScene("Shop");
            Click("ShopView.OnShowBuyCharacter");
            Assert.Equal(new[] { "10000", "50000", "50000" }, Shown("Price"));

            Click("10000 AvatarItemTemplate.OnClicked");
            Click("ShopView.OnBuyAvatarButtonClicked");
            Answer("(SS23)");

            Click("10001 AvatarItemTemplate.OnClicked");
            Click("ShopView.OnBuyAvatarButtonClicked");
            Answer("(SS24)");
            Assert.Contains("GoldLabel: 10K", _player.Labels());
            lock (_host.World.Sync) Assert.Equal((10001L, 10000L), (a.Avatar, a.Chips));

            Click("10002 AvatarItemTemplate.OnClicked");
            Click("ShopView.OnBuyAvatarButtonClicked");
            Answer("(SS22)");
            Assert.Equal(1, ServerCount(": 72"));
        }
    }
}
