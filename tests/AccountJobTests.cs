using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.melnezo.garvibex.core.client.unity;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.unity.app;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.common.model;
using com.melnezo.garvibex.unity.login;
using UnityEngine;
using UnityPlayer;
using Xunit;

namespace Tests
{
    /// <summary>The account jobs from the player's start
    /// against the stand-in server on free local ports: typed into the inputs by name and clicked on
    /// the handlers a scene wires, with what the screen shows and what the server saw.</summary>
    [Collection("UnityEngine stand-in")]
    public class AccountJobTests : PlayerTestBase
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own player and its own
        /// game start.
        /// </summary>
        public AccountJobTests() : base(true)
        {
            // The field is reassigned by tests that restart the game part way through, such as the
            // first version test.
            _player = StartGame();
        }

        /// <summary>The game started afresh: what a new process holds in RAM (no minimum version
        /// known yet, the help not seen), then the player's own start.</summary>
        private Player StartGame()
        {
            // These are static and outlive one player in the same test run, so without the reset
            // the minimum version fetched by an earlier start would still be set and the master
            // would not be asked again.
            CMyGlobalData.Server_strMinClientVersionCode = null;
            CMyGlobalData.Client_bIsDaXemHelp = false;
            return StartPlayer(_host.MasterUrl);
        }

        /// <summary>
        /// The password is stored only as its GetSimpleHash, the same value the sign-up and
        /// change-password tests compare against.
        /// </summary>
        private GameServer.Account Account(string name, string password, string email = null)
        {
            lock (_host.World.Sync) return _host.World.CreateAccount(name, password.GetSimpleHash(), email);
        }

        private bool ServerSaw(string text)
        {
            // Any count above zero counts as seen, so a text that appears on several lines passes
            // too.
            return ServerCount(text) > 0;
        }

        private int ServerLines()
        {
            // Used as a before-and-after count to prove that a rejected form sent nothing to the
            // server.
            lock (_serverLog) return _serverLog.Count;
        }

        private int Shown(string text)
        {
            // Counts labels that contain the text, so a test expecting exactly one also fails if
            // the message appears twice.
            return _player.Labels().Count(l => l.Contains(text));
        }

        private void Click(string handler)
        {
            // A handler name that is not on screen returns something other than "clicked", so a
            // wrong name fails here rather than passing silently.
            Assert.StartsWith("clicked", _player.Click(handler));
        }

        /// <summary>A click on a handler behind the game's 500 ms click guard (AppView.HasClick).</summary>
        private void ClickLater(string handler)
        {
            // 0.6 s is 100 ms beyond the 500 ms guard, so the click is not dropped as too soon
            // after the previous one.
            _player.Wait(0.6);
            Click(handler);
        }

        private void ToHome()
        {
            // The Screen text is the failure message, which shows what was on screen when the wait
            // ran out.
            Assert.True(_player.WaitUntil(() => _player.CurrentScene == "Home" && Box() != null, 5), _player.Screen());
            Click("MyShowBox.OnOkButtonClicked");   // the welcome box (M120)
            // Gives the next click on Home room past the click guard, because the OK click has
            // just happened.
            _player.Wait(0.6);
        }

        /// <summary>Home → Login for a player who has won the first offline stage.</summary>
        private void ToLogin()
        {
            // Written before Home is reached, so the online click goes on to Login instead of
            // stopping at the M111 help box that the first test shows.
            LocalStorage.SetInt32("LS_HOME_OS", 0, true);
            ToHome();
            Click("HomeView.OnlineButtonClicked");
            Assert.True(_player.WaitUntil(() => _player.CurrentScene == "Login", 5), _player.Screen());
        }

        private void LogIn(string name, string password, bool remember = false)
        {
            Type("txtLoginAccountName", name);
            Type("txtLoginPassword", password);
            // The entry named with "(toggle)" is the check box that LoginView's remember field
            // gets in the Login scene.
            if (remember) Click("chbLoginRemember (toggle)");
            ClickLater("LoginView.OnLoginButtonClicked");
            // The server log is added to the failure message, since a failed login shows mainly on
            // the server side.
            Assert.True(_player.WaitUntil(() => _player.CurrentScene == "Room" && BoxShows("(M121)"), 5), _player.Screen() + Log());
            Click("MyShowBox.OnOkButtonClicked");
            // Waiting for the box to close means later Box() checks do not see this welcome box.
            Assert.True(_player.WaitUntil(() => Box() == null, 2));
        }

        private string Log()
        {
            lock (_serverLog) return string.Join("\n", _serverLog);
        }

        [Fact]
        public void GoingOnlineAsksTheMasterForTheMinimumVersionThenOpensLogin()
        {
            // A master whose minimum is above the client's 922: online play stays shut.
            lock (_host.World.Sync) _host.World.MinClientVersion = "923";
            // With the minimum at 923 and the client at 922, the check fails and Home keeps the
            // M114 box.
            ToHome();
            Click("HomeView.OnlineButtonClicked");
            Assert.True(_player.WaitUntil(() => BoxShows("(M114)"), 5), _player.Screen());
            // Shows that the minimum came from the master's ML_GF request and not from a cached
            // value.
            Assert.True(ServerSaw("web: ML_GF"));
            Assert.Equal("Home", _player.CurrentScene);

            // A minimum with one digit more is higher too, although it sorts lower as text.
            _player = StartGame();
            // Compared as text, "1000" sorts below "922", so this case passes only if the versions
            // are compared as numbers.
            lock (_host.World.Sync) _host.World.MinClientVersion = "1000";
            ToHome();
            Click("HomeView.OnlineButtonClicked");
            Assert.True(_player.WaitUntil(() => BoxShows("(M114)"), 5), _player.Screen());

            // Started again against a master that takes 922: neither help seen nor a stage won
            // gives M111, whose OK opens the help; the next click goes on to Login.
            _player = StartGame();
            lock (_host.World.Sync) _host.World.MinClientVersion = "900";
            ToHome();
            Click("HomeView.OnlineButtonClicked");
            Assert.True(_player.WaitUntil(() => BoxShows("(M111)"), 5), _player.Screen());
            // The minimum read from the master is kept in the global data.
            Assert.Equal("900", CMyGlobalData.Server_strMinClientVersionCode);
            Click("MyShowBox.OnOkButtonClicked");
            // ClickLater is needed because the OK click has only just happened.
            ClickLater("HomeView.OnlineButtonClicked");
            Assert.True(_player.WaitUntil(() => _player.CurrentScene == "Login", 5), _player.Screen());
            // A plain trip to Login has no logout reason, unlike the Relogin reason in the
            // dropped-link test.
            Assert.Equal(ELogoutReason.None, ((LoginData)SceneManagerUtils.GetSceneData("Login")).LogoutReason);
        }

        [Fact]
        public void HomeOnLoginGoesBackHome()
        {
            ToLogin();
            ClickLater("LoginView.OnHomeButtonClicked");
            Assert.True(_player.WaitUntil(() => _player.CurrentScene == "Home", 5), _player.Screen());
            // Home's online button being listed again shows that the Home view was rebuilt.
            Assert.Contains(_player.List(), c => c.Name == "HomeView.OnlineButtonClicked");
        }

        [Fact]
        public void HotlineOpensThePhoneNumbersAddress()
        {
            ToLogin();
            // Printed captures what the player writes while the click runs, and the hotline click
            // writes an OpenURL line with a tel address.
            Assert.Contains("[OpenURL] tel:0123456789", Printed(() => ClickLater("LoginView.OnHotlineButtonClicked")));
        }

        [Fact]
        public void BackInTheRoomLogsOutToLogin()
        {
            Account("PLAYER04", "secret4");
            ToLogin();
            LogIn("PLAYER04", "secret4");
            Assert.NotNull(MyProfile.Get(0));
            // Taken before the back click, so only a close logged after it can satisfy the wait
            // below.
            int closed = ServerCount(": closed");

            Click("RoomView.OnBackButtonClicked");
            Assert.True(_player.WaitUntil(() => _player.CurrentScene == "Login", 5), _player.Screen());
            // Logging out clears the profile in slot 0.
            Assert.Null(MyProfile.Get(0));
            // Login disconnects the game server's link.
            Assert.True(_player.WaitUntil(() => ServerCount(": closed") > closed, 5));
            // The name input still holds the name that was typed.
            Assert.Contains("txtLoginAccountName: [PLAYER04]", _player.Labels());
        }

        [Fact]
        public void LogInChecksTheFormAndTheServersThenEntersTheRoom()
        {
            Account("PLAYER08", "secret8");
            ToLogin();
            // Baseline for the check below that the three rejected forms reach no server.
            int lines = ServerLines();

            // An empty name only takes the focus.
            Type("txtLoginAccountName", "");
            Type("txtLoginPassword", "secret8");
            ClickLater("LoginView.OnLoginButtonClicked");
            _player.Wait(0.2);
            // An empty name shows no coded error label at all.
            Assert.DoesNotContain(_player.Labels(), l => l.StartsWith("Label: ("));

            // A short password, a name or a password with a character the game does not take.
            Type("txtLoginAccountName", "PLAYER08");
            Type("txtLoginPassword", "abc");
            ClickLater("LoginView.OnLoginButtonClicked");
            Assert.Equal(1, Shown("(SL11) Invalid password."));
            // The asterisk is a character the game does not accept in a name.
            Type("txtLoginAccountName", "PLAYER*8");
            Type("txtLoginPassword", "secret8");
            ClickLater("LoginView.OnLoginButtonClicked");
            Assert.Equal(1, Shown("(SL04) NickName is from 6 to 20"));
            Type("txtLoginAccountName", "PLAYER08");
            Type("txtLoginPassword", "secret$8");
            ClickLater("LoginView.OnLoginButtonClicked");
            Assert.Equal(1, Shown("(SL05) Password is from 6 to 20"));
            // Every rejection so far came from the form itself, and none of them added a server
            // line.
            Assert.Equal(lines, ServerLines());

            // A wrong password (the game server's 4120) and a name the master does not know (1620).
            Type("txtLoginPassword", "wrong88");
            ClickLater("LoginView.OnLoginButtonClicked");
            Assert.True(_player.WaitUntil(() => Shown("(SL08) NickName or password is incorrect.") == 1, 5), _player.Screen());
            // A wrong password gets as far as the game server's login request.
            Assert.True(ServerSaw(": 41 PLAYER08"));
            Type("txtLoginAccountName", "NOBODY08");
            ClickLater("LoginView.OnLoginButtonClicked");
            Assert.True(_player.WaitUntil(() => Shown("(SL08) NickName or password is incorrect.") == 2, 5), _player.Screen());
            // An unknown name stops at the master's account-location lookup.
            Assert.True(ServerSaw("web: AL_GET NOBODY08 -> XWeb_1620_GetAccLocation_AccNameNotExist"));
            Assert.Equal("Login", _player.CurrentScene);

            // The master out of reach: each try shows the error, not only the first.
            string master = CMyGlobalData.Server_strMasterServerUrl;
            // Port 1 on the loopback address has no listener, so the master request fails.
            CMyGlobalData.Server_strMasterServerUrl = "http://127.0.0.1:1/MyWF.aspx";
            // Two rounds show that a second failure after the first is still reported.
            for (int i = 0; i < 2; i++)
            {
                ClickLater("LoginView.OnLoginButtonClicked");
                Assert.True(_player.WaitUntil(() => BoxShows("(SL20)"), 5), _player.Screen());
                Click("MyShowBox.OnOkButtonClicked");
                Assert.True(_player.WaitUntil(() => Box() == null, 2));
            }
            // The URL is restored so that the final login can reach the master.
            CMyGlobalData.Server_strMasterServerUrl = master;

            LogIn("PLAYER08", "secret8");
            Assert.Contains("AccountNameLabel: PLAYER08", _player.Labels());
            Assert.Contains("GoldLabel: 60K", _player.Labels());
            Assert.Equal("PLAYER08", CMyGlobalData.LoginOk_AccName);
            // Not asked to remember it, the password is not kept on the device.
            Assert.Equal("", LocalStorage.GetString("LSLOk_AccPw"));
        }

        [Fact]
        public void SignUpRefusesATakenNameThenMakesTheAccountAndEntersTheRoom()
        {
            Account("TAKEN009", "secret9");
            ToLogin();
            Click("LoginView.OnLoginSignUpButtonClicked");
            // The name is typed in lower case, yet the master reports it as existing against
            // TAKEN009.
            Type("txtSignUpAccountName", "taken009");
            Type("txtSignUpPassword", "secret9");
            // A retyped password that does not match is refused locally with SL17.
            Type("txtSignUpRetypedPassword", "secret0");
            Type("txtSignUpEmail", "p9@example.com");
            ClickLater("LoginView.OnSignUpButtonClicked");
            Assert.Equal(1, Shown("(SL17)"));

            Type("txtSignUpRetypedPassword", "secret9");
            ClickLater("LoginView.OnSignUpButtonClicked");
            Assert.True(_player.WaitUntil(() => BoxShows("(SL24) Register account error, NickName is existing"), 5), _player.Screen());
            Assert.True(ServerSaw("web: AL_ADD taken009 -> Err.MstWeb_Acc_Location_Add_AccNameExisting"));
            Click("MyShowBox.OnOkButtonClicked");

            Type("txtSignUpAccountName", "PLAYER09");
            ClickLater("LoginView.OnSignUpButtonClicked");
            Assert.True(_player.WaitUntil(() => _player.CurrentScene == "Room" && BoxShows("(M121)"), 5), _player.Screen());
            Assert.Contains("AccountNameLabel: PLAYER09", _player.Labels());
            lock (_host.World.Sync)
            {
                var account = _host.World.FindByName("PLAYER09");
                Assert.Equal("p9@example.com", account.Email);
                // The account is stored with the password's hash, not the password itself.
                Assert.Equal("secret9".GetSimpleHash(), account.PwHash);
            }
            // The sign-up email is kept in local storage.
            Assert.Equal("p9@example.com", LocalStorage.GetString("LSL_EM"));
        }

        [Fact]
        public void ForgotPasswordSendsTheMailOnlyForAKnownEmail()
        {
            Account("PLAYER10", "secret10", "p10@example.com");
            ToLogin();
            Click("LoginView.OnForgotPassButtonClicked");
            // An address without the email form is refused locally and sends nothing.
            Type("txtForgotEmail", "not-an-email");
            ClickLater("LoginView.OnSendEmailButtonClicked");
            Assert.Equal(1, Shown("Invalid Email"));

            Type("txtForgotEmail", "nobody@example.com");
            ClickLater("LoginView.OnSendEmailButtonClicked");
            // A well-formed address that no account holds reaches the master, which returns an
            // error shown inside the SL20 box.
            Assert.True(_player.WaitUntil(() => BoxShows("(SL20)"), 5), _player.Screen());
            Assert.Contains("Err.MstWeb_Acc_ResetPw_UEmailNotExist", Box().lbMain.text);
            Click("MyShowBox.OnOkButtonClicked");

            Type("txtForgotEmail", "p10@example.com");
            ClickLater("LoginView.OnSendEmailButtonClicked");
            Assert.True(_player.WaitUntil(() => BoxShows("Please check your mail box: p10@example.com"), 5), _player.Screen());
            Assert.True(ServerSaw("web: AA_RP p10@example.com -> 0"));
            // After a successful reset request the email is kept in local storage, as after a
            // sign-up.
            Assert.Equal("p10@example.com", LocalStorage.GetString("LSL_EM"));
        }

        [Fact]
        public void ChangePasswordInTheRoomChecksTheFieldsAndTheOldPasswordThenGoesToLogin()
        {
            var account = Account("PLAYER12", "secret12");
            ToLogin();
            LogIn("PLAYER12", "secret12");
            Click("RoomView.OnChanePassClicked");

            Type("txtOldPass", "secret12");
            Type("txtNewPass", "abc");
            Type("txtConfirmPass", "abc");
            ClickLater("RoomView.ChanePassWordClicked");
            // The new password's length is checked before anything is sent.
            Assert.Equal(1, Shown("(SR02) Invalid password."));
            Type("txtNewPass", "newpass12");
            Type("txtConfirmPass", "newpass13");
            ClickLater("RoomView.ChanePassWordClicked");
            // A confirmation that differs from the new password is refused locally.
            Assert.Equal(1, Shown("(SR06) Confirmation password is incorrect."));

            // The game server checks the old password.
            Type("txtOldPass", "wrong12");
            Type("txtConfirmPass", "newpass12");
            ClickLater("RoomView.ChanePassWordClicked");
            Assert.True(_player.WaitUntil(() => BoxShows("Change Password Failed"), 5), _player.Screen());
            Click("MyShowBox.OnOkButtonClicked");
            // A refused change leaves the stored hash as it was.
            lock (_host.World.Sync) Assert.Equal("secret12".GetSimpleHash(), account.PwHash);

            Type("txtOldPass", "secret12");
            ClickLater("RoomView.ChanePassWordClicked");
            // A successful change sends the player back to Login.
            Assert.True(_player.WaitUntil(() => _player.CurrentScene == "Login", 5), _player.Screen());
            lock (_host.World.Sync) Assert.Equal("newpass12".GetSimpleHash(), account.PwHash);
        }

        [Fact]
        public void ADroppedLinkOffersARetryThatLogsInAgain()
        {
            var account = Account("PLAYER14", "secret14");
            ToLogin();
            // Remembering is needed here, because the retry logs in again with the password kept
            // on the device.
            LogIn("PLAYER14", "secret14", remember: true);
            // A short wait before the link is dropped.
            _player.Wait(0.2);

            // DropLink returns true when it cut a live link for the account.
            lock (_host.World.Sync) Assert.True(_host.World.DropLink(account));
            Assert.True(_player.WaitUntil(() => BoxShows("(SA05) Cannot connect to server:"), 5), _player.Screen());
            Assert.Equal("Room", _player.CurrentScene);

            // Retry: Login with the reason Relogin logs in by itself with the remembered password.
            int logins = ServerCount(": 41 PLAYER14");
            Click("MyShowBox.OnOkButtonClicked");
            Assert.True(_player.WaitUntil(() => _player.CurrentScene == "Login", 5), _player.Screen());
            Assert.Equal(ELogoutReason.Relogin, ((LoginData)SceneManagerUtils.GetSceneData("Login")).LogoutReason);
            Assert.True(_player.WaitUntil(() => _player.CurrentScene == "Room" && BoxShows("(M121)"), 5), _player.Screen());
            // One more login request confirms that the retry logged in by itself, with no form
            // filled in.
            Assert.Equal(logins + 1, ServerCount(": 41 PLAYER14"));
            Assert.Contains("AccountNameLabel: PLAYER14", _player.Labels());
        }
    }
}
