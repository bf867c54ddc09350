/*
 * Drives the player through its scenes. Each test gets a fresh player, started in the constructor
 * against a store folder of its own. The helpers chain ToHome, then ToPlay or InPlay, then
 * EndMatch, so a test reaches the state it checks. Offline matches are ended by dispatching the
 * same signals the game raises, and outcomes are read from labels, clickable names, LocalStorage
 * and the Play scene data. The second class builds single components on placeholder objects and
 * calls their handlers directly, with no player started.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.melnezo.garvibex.core.client.unity;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.home;
using com.melnezo.garvibex.unity.play;
using com.melnezo.garvibex.unity.play.signal;
using com.melnezo.garvibex.unity.widgets.dialog;
using UnityEngine;
using UnityPlayer;
using Xunit;

namespace Tests
{
    /// <summary>The offline jobs through the player's own start: boot to Home, a stage to the Play
    /// scene, and the answers of the win and lose dialogs. The deal, held by the expiry check in the
    /// path search, is never waited for.</summary>
    [Collection("UnityEngine stand-in")]
    public class PlayerTests : PlayerTestBase
    {
        /// <summary>
        /// base(false) starts no server host; the boot still reaches Home as Guest, as the first
        /// test asserts.
        /// </summary>
        public PlayerTests() : base(false)
        {
            _player = StartPlayer("http://127.0.0.1:1/MyWF.aspx");
        }

        private void ToHome()
        {
            // Both conditions are required, so that the OK click that follows has a welcome box to
            // hit.
            Assert.True(_player.WaitUntil(() => _player.CurrentScene == "Home" && Dialog<com.melnezo.garvibex.unity.app.MyShowBox>() != null, 5));
            // The welcome box first; then clicks wait out the game's 500 ms click guard.
            Assert.StartsWith("clicked", _player.Click("MyShowBox.OnOkButtonClicked"));
            // 0.6 s is above the 500 ms guard, so the test's next click is not swallowed.
            _player.Wait(0.6);
        }

        /// <summary>Into Play on the Start button, and on until the offline controller has started
        /// the match (its thread waits 1.2 s, then stays in the deal's path search).</summary>
        private PolyMatchData ToPlay(string button = "StageButtonStart OfflineButton.OnClicked")
        {
            // A failed click stops the test here instead of ending in InPlay's timeout.
            Assert.StartsWith("clicked", _player.Click(button));
            return InPlay();
        }

        private PolyMatchData InPlay()
        {
            // Keeping the view found before the click lets a replay, which reloads Play, be told
            // apart from the match already shown: the wait ends only once a different
            // PolyMatchView exists.
            var before = UnityEngine.Object.FindObjectOfType<PolyMatchView>();
            // On timeout the failure message holds the screen and the clickable list.
            Assert.True(_player.WaitUntil(() => _player.CurrentScene == "Play" && UnityEngine.Object.FindObjectOfType<PolyMatchView>() != before
                && _player.Labels().Contains("MatchTypeLabel: Offline"), 10), _player.Screen() + string.Join("\n", _player.List()));
            // The beginners' guide box, if the match opened one, is closed.
            _player.Wait(0.2);
            // Each OK click is followed by 0.4 s, and the loop ends only when no MyShowBox
            // remains, so boxes opened one after another are all closed.
            while (Dialog<com.melnezo.garvibex.unity.app.MyShowBox>() != null)
            {
                _player.Click("MyShowBox.OnOkButtonClicked");
                _player.Wait(0.4);
            }
            // Returns the data the scene was opened with; the cast throws if Play was entered with
            // another type.
            return (PolyMatchData)SceneManagerUtils.GetSceneData("Play");
        }

        /// <summary>
        /// Both signals carry the offline table number __Offline so that they reach this match; a
        /// win uses seat 1's blood running out.
        /// </summary>
        private void EndMatch(bool win)
        {
            // As the code ends it: the dragon's blood empty, or the match clock's timeout.
            if (win) SignalManager.GetSignal<SeatBloodEmptySignalArgs>().Dispatch(new SeatBloodEmptySignalArgs { TableNo = "__Offline", SeatNo = 1 });
            else SignalManager.GetSignal<MatchTimeoutSignalArgs>().Dispatch(new MatchTimeoutSignalArgs { TableNo = "__Offline" });
        }

        [Fact]
        public void BootGoesFromAppToHomeWithTheStageButtons()
        {
            // Before Home, the App scene shows a waiting panel.
            Assert.Equal("App", _player.CurrentScene);
            Assert.Contains(_player.Dialogs(), d => d.GetComponentsInChildren<com.melnezo.garvibex.unity.widgets.panel.WaitingPanelDialogBody>(true).Length > 0);

            ToHome();

            Assert.Equal("Home", _player.CurrentScene);
            Assert.Contains("AccountNameLabel: Guest", _player.Labels());
            var stages = Resources.FindObjectsOfTypeAll<OfflineButton>().Where(b => b.gameObject.activeInHierarchy).ToList();
            // Sixteen active buttons: the Start button plus stage buttons 0 to 14.
            Assert.Equal(16, stages.Count);
            Assert.Equal(Enumerable.Range(0, 15), stages.Where(b => !b.IsStart).Select(b => b.StageID).OrderBy(i => i));
            // Nothing won yet: only the Start button (stage 0) can be clicked.
            Assert.Equal(new[] { "StageButtonStart OfflineButton.OnClicked" }, _player.List().Where(c => c.Name.Contains("OfflineButton")).Select(c => c.Name));
        }

        [Fact]
        public void AStageClickOpensPlayWithTheOfflineMatchDataHomeBuilds()
        {
            ToHome();
            var data = ToPlay();

            // These come from the scene data Home built for the Start button's stage 0, whose free
            // gold label reads 700.
            Assert.Equal(EMatchType.OFFLINE, data.MatchType);
            Assert.Equal(0, data.MapType);
            Assert.Equal("__Offline", data.TableNo);
            Assert.Equal(10L, data.SmallBlind);
            Assert.Contains("MyGold: 700 Free", _player.Labels());
        }

        [Fact]
        public void ALaterStageAsksFirstThenPlaysIt()
        {
            // Stored before ToHome so Home already finds it; with it, the stage button named
            // ending in Clone)2 answers a click.
            LocalStorage.SetInt32("LS_HOME_OS", 3, true);
            ToHome();
            Assert.StartsWith("clicked", _player.Click("StageButtonTemplate(Clone)2 OfflineButton.OnClicked"));
            // This stage first opens OfflinePlayDialogBody instead of going straight to Play.
            Assert.True(_player.WaitUntil(() => Dialog<OfflinePlayDialogBody>() != null, 2));

            Assert.StartsWith("clicked", _player.Click("OfflinePlayDialogBody.OnPlayButtonClicked"));
            var data = InPlay();

            // MapType follows the clicked stage, 2, and the free gold differs from stage 0: 1500
            // against 700.
            Assert.Equal(2, data.MapType);
            Assert.Equal("__Offline", data.TableNo);
            Assert.Contains("MyGold: 1500 Free", _player.Labels());
        }

        [Fact]
        public void TheLoseDialogReplaysTheStageOrGoesHome()
        {
            ToHome();
            ToPlay();
            EndMatch(false);
            Assert.True(_player.WaitUntil(() => Dialog<MatchOfflineLoseDialogBody>() != null, 5));
            // Magic items are shut once the match is over.
            Assert.DoesNotContain(_player.List(), c => c.Name.EndsWith("MagicItemTemplate.myClick"));

            // Replay reloads Play on the same stage, MapType 0 again, which InPlay detects by the
            // new view.
            _player.Click("MatchOfflineLoseDialogBody.OnReplayButtonClicked");
            var again = InPlay();
            Assert.Equal(0, again.MapType);

            EndMatch(false);
            Assert.True(_player.WaitUntil(() => Dialog<MatchOfflineLoseDialogBody>() != null, 5));
            _player.Click("MatchOfflineLoseDialogBody.OnBackButtonClicked");
            Assert.True(_player.WaitUntil(() => _player.CurrentScene == "Home", 5));
            // -1 is the default given to GetInt32, so after Back the key yields no stage number.
            Assert.Equal(-1, LocalStorage.GetInt32("LS_HOME_OS", -1));
        }

        [Fact]
        public void TheWinDialogReplaysOrGoesOnEverySecondWinWithoutAds()
        {
            ToHome();
            ToPlay();
            EndMatch(true);
            Assert.True(_player.WaitUntil(() => Dialog<MatchOfflineWinDialogBody>() != null, 5));
            // After a win on stage 0 the key holds 0.
            Assert.Equal(0, LocalStorage.GetInt32("LS_HOME_OS", -1));

            _player.Click("MatchOfflineWinDialogBody.OnPlayAgainButtonClicked");
            Assert.Equal(0, InPlay().MapType);

            // Next: no ad can load here, so a win whose count of closed ads is above 0 shows M123
            // and replays the stage; the win after it goes on to the next stage.
            for (int round = 0; round < 2; round++)
            {
                EndMatch(true);
                Assert.True(_player.WaitUntil(() => Dialog<MatchOfflineWinDialogBody>() != null, 5));
                // The count is read before the click. With a count of 1, the test expects M123 and
                // stage 0 again; with 0, it expects stage 1 and returns.
                bool advances = CMyGlobalData.GgAdmob_Handler.RewardVideo_nHeuristicClosedCount <= 0;
                _player.Click("MatchOfflineWinDialogBody.OnNextButtonClicked");
                if (advances)
                {
                    Assert.Equal(1, InPlay().MapType);
                    return;
                }
                Assert.True(_player.WaitUntil(() => Dialog<com.melnezo.garvibex.unity.app.MyShowBox>() != null, 5));
                Assert.Contains(_player.Labels(_player.Dialogs().Last()), l => l.Contains("M123"));
                Assert.StartsWith("clicked", _player.Click("MyShowBox.OnOkButtonClicked"));
                Assert.Equal(0, InPlay().MapType);
            }
            // Reached only if both rounds showed M123.
            Assert.Fail("no win led to the next stage");
        }

        [Fact]
        public void AMagicItemIsPaidFromTheOfflineGoldIntoThePot()
        {
            ToHome();
            ToPlay();
            // Item0 takes the whole 700 free gold: MyGold falls to 0, MatchGold reads 1700, and no
            // item button is clickable afterwards.
            Assert.StartsWith("clicked", _player.Click("Item0 MagicItemTemplate.myClick"));

            Assert.Contains("MyGold: 0 Free", _player.Labels());
            Assert.Contains("MatchGold: 1700", _player.Labels());
            Assert.DoesNotContain(_player.List(), c => c.Name.EndsWith("MagicItemTemplate.myClick"));
        }

        [Fact]
        public void TheChatKeepsSubmittedLinesInOrderWithTheirTimesAndIgnoresAnEmptyOne()
        {
            ToHome();
            ToPlay();
            Type("TMP_ChatInput", "hello dragon");
            // The empty submission must add nothing to the output.
            Type("TMP_ChatInput", "");
            Type("TMP_ChatInput", "second line");

            // The time prefix is hh:mm:ss inside a FFFF80 colour tag, within brackets.
            var time = @"\[<#FFFF80>\d\d:\d\d:\d\d</color>\] ";
            // The pattern is anchored at both ends, so the label holds exactly the two lines in
            // typing order, each closed by " / ".
            Assert.Matches("^TMP_ChatOutput: " + time + "hello dragon / " + time + "second line / $",
                _player.Labels().Single(l => l.StartsWith("TMP_ChatOutput:")));
        }

        [Fact]
        public void WatchingOnlineHidesThePlayAreaForTheListUntilOk()
        {
            Assert.True(_player.WaitUntil(() => _player.CurrentScene == "Home", 5));
            // Play is opened directly with FREE_FOR_ALL data for table LTGY.1.1 instead of through
            // a stage button.
            SceneManagerUtils.GotoScene("Play", true, false,
                new PolyMatchData { MatchType = EMatchType.FREE_FOR_ALL, TableNo = "LTGY.1.1", RoomID = 1, TableID = 1, SmallBlind = 10L });
            Assert.True(_player.WaitUntil(() => _player.CurrentScene == "Play", 5));
            // Waits out the click guard before the first click.
            _player.Wait(0.6);
            var view = UnityEngine.Object.FindObjectOfType<PolyMatchView>();

            _player.Click("PolyMatchView.OnviewButtonClicked");
            // The view button hides the play area by its alpha, not by deactivating it, and shows
            // the list.
            Assert.Equal(0f, view.WgScenPlay.alpha);
            Assert.True(view.WglistView.gameObject.activeSelf);
            _player.Click("PolyMatchView.OnOKButtonClicked");
            Assert.Equal(1f, view.WgScenPlay.alpha);
            Assert.False(view.WglistView.gameObject.activeSelf);
        }

        [Fact]
        public void HelpOpensTheHelpVideosAddress()
        {
            ToHome();
            // Printed catches the console line the click writes, which names OpenURL and the help
            // video address.
            Assert.Contains("[OpenURL] https://youtu.be/", Printed(() => Assert.StartsWith("clicked", _player.Click("HomeView.OnHelpButtonClicked"))));
        }

        [Fact]
        public void SettingsShowTheTogglesAndKeepMusicAndSoundOff()
        {
            ToHome();
            // The toggles are not clickable until the settings button opens them.
            Assert.DoesNotContain(_player.List(), c => c.Name.StartsWith("TogleMusic"));
            _player.Click("SettingController.OnbuttonSetingClicked");

            Assert.StartsWith("clicked", _player.Click("TogleMusic (toggle)"));
            Assert.StartsWith("clicked", _player.Click("TogleSound (toggle)"));
            // The default passed is 1, so reading 0 proves each click stored 0.
            Assert.Equal(0, LocalStorage.GetInt32("LSO_BGMusic", 1));
            Assert.Equal(0, LocalStorage.GetInt32("LSO_SSound", 1));

            // A second click on the settings button hides the toggles again.
            _player.Click("SettingController.OnbuttonSetingClicked");
            Assert.DoesNotContain(_player.List(), c => c.Name.StartsWith("TogleMusic"));
        }

        [Fact]
        public void OnThePlaySceneEachSeatPanelAsksForItsOwnSeatAndAClickHoldsThePointer()
        {
            var asked = new List<int>();
            Assert.True(_player.WaitUntil(() => _player.CurrentScene == "Home", 5));
            SceneManagerUtils.GotoScene("Play", true, false,
                new PolyMatchData { MatchType = EMatchType.FREE_FOR_ALL, TableNo = "LTGY.1.1", RoomID = 1, TableID = 1, SmallBlind = 10L });
            Assert.True(_player.WaitUntil(() => _player.CurrentScene == "Play", 5));
            // Added after Play has loaded; it records the seat number from the first argument of
            // each dispatch.
            SignalManager.GetSignal<TakeseatEventSignalArgs>().AddListener(args => asked.Add(args[0].nSeatNo));

            _player.Click("ItemPlayerViews1 PolyMatchItemPlayerView.OnClicked");
            // One frame runs so that Input reflects the click before the key is checked.
            _player.RunFrames(1);
            // The ping goes out only while the pointer is held (PolyMatchView.Update).
            Assert.True(Input.GetKey(KeyCode.Mouse0));
            _player.Click("ItemPlayerViews3 PolyMatchItemPlayerView.OnClicked");
            // Panels 1 and 3 each sent their own seat number, in click order.
            Assert.Equal(new[] { 1, 3 }, asked);
        }
    }
}

namespace Tests
{
    using System.Collections.Generic;
    using DraviNex.ClientUnity.GamePolyline;

    /// <summary>Slips on the offline path, each shown on the piece that gave the wrong
    /// result, built as a scene would hold it (blank placeholders); none reaches the path search.</summary>
    [Collection("UnityEngine stand-in")]
    public class PlaySlipTests : IDisposable
    {
        /// <summary>
        /// xunit makes one instance per test, so each test starts with a reset engine, no scene
        /// builder and placeholders switched on.
        /// </summary>
        public PlaySlipTests()
        {
            StubEngine.Reset();
            StubEngine.BuildScene = null;
            StubEngine.Placeholders = true;
        }

        /// <summary>
        /// Resets the engine after each test as well.
        /// </summary>
        public void Dispose() { StubEngine.Reset(); }

        /// <summary>
        /// Records which animator method a parsed action reaches; both overrides return null
        /// instead of a task.
        /// </summary>
        private class RecordingAnimator : BaseAnimator
        {
            public readonly List<string> Calls = new List<string>();
            public override AnimationTask ChangeCharacterID(ChangeCharacterID action) { Calls.Add("ChangeCharacterID"); return null; }
            public override AnimationTask RoiGheChoi(LeaveSeatGameAction action) { Calls.Add("RoiGheChoi"); return null; }
        }

        [Fact]
        public void AChangeOfCharacterReachesTheAnimatorsChangeCharacterID()
        {
            var animator = new GameObject("Seat").AddComponent<RecordingAnimator>();
            // Exactly one call is expected, so the action must not also reach RoiGheChoi, the
            // other recorded method.
            PolyGameActionParser.Parse(new ChangeCharacterID(1, false, "T1", "M1", 0, DateTime.Now, 0, "acc", 7), "T1", animator);
            Assert.Equal(new[] { "ChangeCharacterID" }, animator.Calls);
        }

        [Fact]
        public void TheDamageRatioPopupShowsOnlyWhenTheRatioChanges()
        {
            // The placeholder is made before SeatView is added, so its fields, ScoreLabel among
            // them, are filled when the test reads them.
            var seat = StubEngine.MakePlaceholder(new GameObject("Seat")).AddComponent<SeatView>();
            seat.ActiveSeatNo = 0;
            // A special ratio of 2 shows ScoreLabel with the text "x 2".
            seat.ChangeSpecialRatio(new ChangeSpecialRatioAction(1, false, "T1", "M1", 0, DateTime.Now, 0, 2f));
            Assert.True(seat.ScoreLabel.gameObject.activeSelf);
            Assert.Equal("x 2", seat.ScoreLabel.text);
            // Hidden again so the next step can show whether anything reopens it.
            seat.ScoreLabel.gameObject.SetActive(false);

            // Every attack sends the attacker's damage ratio again, unchanged at 1.
            seat.ChangeDamageRatio(new ChangeDamageRatioAction(2, false, "T1", "M1", 0, DateTime.Now, 0, 1f));
            // The damage ratio of 1 must leave the label hidden.
            Assert.False(seat.ScoreLabel.gameObject.activeSelf);
        }

        [Fact]
        public void LinkingTheLastPairIsNoDeadlock()
        {
            // The table number is unregistered in finally, so later tests on the processor
            // singleton do not see its data.
            const string table = "T-cleared";
            var manager = new PolyGamePlayManager(table);
            try
            {
                // Seat 0's board with no tile left, as after its last link.
                var empty = new byte[128];
                // The start value of the check number. The loop adds 0xff shifted by i mod 26 for
                // each of the 128 bytes, wrapping in int arithmetic. The same value goes to the
                // import and to the attack's HashCheck, so the two agree.
                int hash = 1234567890;
                for (int i = 0; i < empty.Length; i++) hash += 0xff << (i % 26);
                var map = new CMyMapManager(0);
                map.Map_ImportForInit(empty, hash);
                Assert.Equal(0, map.GetTagsCount());
                // Seat 0's data in this table's data manager holds the empty map, so the container
                // showing seat 0 works on it.
                GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(table)._dicSeatDatas[0] =
                    new SeatData().Set(0, ESeatStatus.PLAYING, "a", "a", 0, 0, 0, 1500, 1500, 0, 0, 15).SetMap(map, 0, 0);

                var root = new GameObject("Root");
                // The board is parented under this root so the container can take its table number
                // from there.
                root.AddComponent<TableNoProviderMonoBehaviour>().TableNo = table;
                var board = StubEngine.MakePlaceholder(new GameObject("Board"));
                board.transform.SetParent(root.transform);
                var container = board.AddComponent<PolyItemContainer>();
                container.ActiveSeatNo = 0;
                // One frame lets the container set itself up before DeadLock is used.
                StubEngine.RunFrame();
                container.DeadLock.gameObject.SetActive(false);   // as the match start leaves it

                // An attack that carries the empty board together with the matching hash.
                container.TanCong(new AttackGameAction(5, false, table, "M1", 0, DateTime.Now, false, 0, 1, 1, 1, 2, 31, 1f, 1f, hash, empty,
                    new List<int> { 19, 20 }, new List<int>()));

                // With no tile left, the deadlock notice must stay hidden and must not show its
                // deadlock text.
                Assert.False(container.DeadLock.gameObject.activeSelf);
                Assert.NotEqual("Deadlock ....", container.DeadLock.text);
            }
            finally { GameActionProcessor.INSTANCE.Unregister(table); }
        }

        [Fact]
        public void TheLoseNoticeShowsOnTheLabelADeadlockNoticeFadedOut()
        {
            var board = StubEngine.MakePlaceholder(new GameObject("Board"));
            var container = board.AddComponent<PolyItemContainer>();
            container.ActiveSeatNo = 0;
            StubEngine.RunFrame();
            // Both alpha 0 and the inactive state must be undone for the lose notice to be seen.
            container.DeadLock.alpha = 0f;   // as the deadlock notice's fade leaves it
            container.DeadLock.gameObject.SetActive(false);

            container.Chet(new DeadGameAction(9, false, "T-dead", "M1", -1, DateTime.Now, 0, EDeadReason.BLOOD_EMPTY));

            Assert.True(container.DeadLock.gameObject.activeSelf);
            Assert.Equal("Lose and Wait", container.DeadLock.text);
            // The notice sets the alpha back to 1, not only the active flag.
            Assert.Equal(1f, container.DeadLock.alpha);
        }
    }
}
