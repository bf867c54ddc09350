/*
 * Builds the home screen of a Unity app with NGUI widgets. On reveal it shows a top ad banner and
 * a welcome box, then clones 15 stage labels and buttons from templates and pins them onto a
 * scrollable map. Their places come from fixed pixel tables converted to relative anchor values.
 * Offline progress read from local storage decides which stage buttons can be clicked and where
 * the start marker sits, and the same value is kept in StateOffline to gate online play. Stage
 * clicks arrive through a signal that InitAwake subscribes and Destroy removes. The online button
 * runs a coroutine that waits for a minimum server version and compares it with the client version
 * before opening Login.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Timers;

using UnityEngine;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.core.client.unity;
using com.melnezo.garvibex.unity.widgets;
using com.melnezo.garvibex.core.client.unity.threading;
using I2.Loc;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.common.model;
using com.melnezo.garvibex.unity.login;
using GoogleMobileAds.Api;
using System.IO;
using com.melnezo.garvibex.unity.widgets.dialog;
using com.melnezo.garvibex.unity.app;
using com.melnezo.garvibex.unity.play;
using ClientExtensions = com.melnezo.garvibex.core.client.unity.extensions.Extensions;

namespace com.melnezo.garvibex.unity.home
{
    /// <summary>
    /// Home View
    /// </summary>
    public class HomeView : UICommandView<HomePresenter>
    {
        //
        public GameObject StageLabelTemplate;
        public GameObject StageButtonTemplate;
        public GameObject StageButtonStart;
        public UIScrollView MapScrollView = null;
        public Transform MapTextWidget = null;
        public UILabel AccountNameLabel = null;
        public UILabel LevelLabel = null;
        public UILabel ExperienceLabel = null;
        public UILabel GoldLabel = null;
        public UILabel FavoriteMatchLabel = null;
        public UILabel RecentMatchLabel = null;
        public TextureWidget Avatartexture = null;

        /// <summary>
        /// Pixel size of the map artwork that the coordinate tables are measured against; both are
        /// used as denominators to turn pixels into 0..1 anchor values.
        /// </summary>
        const int SIZE_X = 1065;
        const int SIZE_Y = 3165;
        /// <summary>
        /// Pixels a stage label is raised above its button, applied only in
        /// GetLabelRelativePosition.
        /// </summary>
        const int LABEL_PADDING_TOP = 86;
        /// <summary>
        /// Pixel x of each of the 15 stages, measured from the map's left edge; the index is the
        /// zero-based stage id.
        /// </summary>
        private int[] _lefts = new int[] { 141, 668, 239, 897, 333, 785, 578, 170, 791, 713, 170, 542, 665, 146, 476 };
        /// <summary>
        /// Pixel y of each stage measured from the map's top, so stage 0 (3065) is near the bottom
        /// and stage 14 (267) near the top; the position helpers flip it to a distance from the
        /// bottom.
        /// </summary>
        private int[] _tops = new int[] { 3065, 2864, 2580, 2460, 2308, 2038, 1788, 1508, 1366, 1125, 922, 820, 563, 487, 267 };

        /// <summary>
        /// Stays -1 until OnRevealed copies the stored progress into it;
        /// OnlineButtonClicked_GotoSceneLogin lets the user into Login once it is 0 or more.
        /// </summary>
        private int StateOffline = -1;

        public HomeView()
        {
        }

        protected override void Start()
        {
            // exec base
            base.Start();
        }

        protected override void InitAwake(System.Object sceneData)
        {
            try
            {
                // Removing before adding keeps a single subscription if InitAwake runs more than
                // once, so one click never triggers the handler twice.
                SignalManager.GetSignal<OfflineButtonClickEventSignalArgs>().RemoveListener(OnOfflineButtonClicked);
                SignalManager.GetSignal<OfflineButtonClickEventSignalArgs>().AddListener(OnOfflineButtonClicked);
                // The listener is registered before the base setup runs.
                base.InitAwake(sceneData);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        protected override void OnRevealed(object sceneData)
        {
            // Base reveal runs first, then the banner and the welcome box are shown on every
            // reveal.
            base.OnRevealed(sceneData);

            // ex
            CMyGlobalData.GgAdmob_Handler.BannerTop_SetPos(AdPosition.Top);
            CMyGlobalData.GgAdmob_Handler.BannerTop_Show();

            // welcome
            string msg2 = CMyLanguage.GetMsgWithFormat(CMyLanguage.MT04_Title_WelcomeCommon);  //* LANG: SYSTEM *. Null
            string msg1 = CMyLanguage.GetMsgWithFormat(CMyLanguage.M120_HomeMsg_BonusFree);  //* LANG: SYSTEM *. Null
            // The accumulated reward bonus is clamped to the reward-video maximum; for example a
            // stored 5000 with a maximum of 3000 shows 3000.
            int nAccumChip = LocalStorage.GetInt32("LSto_GgAdmob_BonusAccumChip", 0);
            if (nAccumChip > CMyGgAdmob.RewardVideo_nMaxBonus) nAccumChip = CMyGgAdmob.RewardVideo_nMaxBonus;
            // The amount is appended only when it is positive, so a zero or negative stored value
            // leaves the plain message.
            if (nAccumChip > 0) msg1 += " (" + Definition.FormatMoney(nAccumChip) + ")";
            CMyUtils.ShowMsgBox(msg1, msg2);
            //* LANG: SYSTEM *. Null

            // mapwidget
            try
            {
                // All clones are attached to the templates' parent, and every anchor targets it,
                // so positions are fractions of this container.
                Transform parent = StageLabelTemplate.transform.parent;      // MainMapWidget
                GameObject gParent = parent.gameObject;
                // One past the stored stage index; a missing key gives -1 + 1 = 0 (no stage
                // unlocked, start on stage 0), and a stored 2 gives 3 (stages 0 to 2 unlocked,
                // start on stage 3).
                int indexStart = LocalStorage.GetInt32("LS_HOME_OS", -1) + 1;

                // labels, buttons
                Transform transLastButton = null;
                // The count 15 matches the length of both coordinate tables; a larger count would
                // index past them.
                for (var i = 0; i < 15; i++)
                {
                    // labels
                    {
                        // clone
                        GameObject g = Instantiate(StageLabelTemplate) as GameObject;

                        // attach
                        Definition.AddChildEx(gParent, g);
                        NGUITools.SetActive(g, true);

                        // uiresize
                        Vector3 vLabel = GetLabelRelativePosition(i, 0);
                        UIWidget gWidget = g.GetComponent<UIWidget>();
                        gWidget.leftAnchor.target = parent;
                        gWidget.leftAnchor.relative = vLabel.x;
                        gWidget.leftAnchor.absolute = 0;
                        gWidget.rightAnchor.target = parent;
                        gWidget.rightAnchor.relative = vLabel.x;
                        gWidget.rightAnchor.absolute = 0;
                        gWidget.bottomAnchor.target = parent;
                        gWidget.bottomAnchor.relative = vLabel.y;
                        gWidget.bottomAnchor.absolute = 0;
                        gWidget.topAnchor.target = parent;
                        gWidget.topAnchor.relative = vLabel.y;
                        gWidget.topAnchor.absolute = 0;
                        g.GetComponent<MyUIAnchor>().ResetUpdateOnceReposition();

                        // translate yourself
                        Localize loc = g.GetComponentInChildren<Localize>();
                        // Terms are 1-based: i = 0 looks up "Home_Stage1".
                        loc.SetTerm("Home_Stage{0}".FormatWith(i + 1));
                    }


                    // buttons
                    {
                        // clone
                        GameObject g = Instantiate(StageButtonTemplate) as GameObject;

                        // attach
                        Definition.AddChildEx(gParent, g);
                        NGUITools.SetActive(g, true);

                        // uiresize
                        Vector3 vButton = GetButtonRelativePosition(i, 0);
                        UIWidget gWidget = g.GetComponent<UIWidget>();
                        gWidget.leftAnchor.target = parent;
                        gWidget.leftAnchor.relative = vButton.x;
                        gWidget.leftAnchor.absolute = 0;
                        gWidget.rightAnchor.target = parent;
                        gWidget.rightAnchor.relative = vButton.x;
                        gWidget.rightAnchor.absolute = 0;
                        gWidget.bottomAnchor.target = parent;
                        gWidget.bottomAnchor.relative = vButton.y;
                        gWidget.bottomAnchor.absolute = 0;
                        gWidget.topAnchor.target = parent;
                        gWidget.topAnchor.relative = vButton.y;
                        gWidget.topAnchor.absolute = 0;
                        g.GetComponent<MyUIAnchor>().ResetUpdateOnceReposition();

                        // image
                        TextureWidget img = g.GetComponentInChildren<TextureWidget>();
                        // Stages below indexStart get the active image and the rest the inactive
                        // one.
                        img.Url = i < indexStart ? "bgHomeRightButtonActived.png" : "bgHomeRightButtonInactive.png";
                        img.StartDownload();

                        // collider
                        g.GetComponentInChildren<BoxCollider>().enabled = i < indexStart;

                        // script
                        OfflineButton osc = g.GetComponentInChildren<OfflineButton>();
                        // StageID stays zero-based; the name is translated from the same term as
                        // the matching label.
                        osc.StageID = i;
                        osc.StageName = LocalizationManager.GetTermTranslation("Home_Stage{0}".FormatWith(i + 1));

                        // ex
                        GameObject gScript = osc.gameObject;
                        // Appending the index gives each clone's script object a distinct name.
                        gScript.name = gScript.name + i;

                        // last 
                        transLastButton = gWidget.transform;
                    }
                }

                // disable templates
                NGUITools.SetActive(StageLabelTemplate, false);
                NGUITools.SetActive(StageButtonTemplate, false);

                // start
                {
                    // The start marker appears only while indexStart is a valid stage index; once
                    // progress reaches 14, indexStart is 15 and the marker is hidden.
                    bool enabled = indexStart >= 0 && indexStart < _lefts.Length;

                    // start
                    NGUITools.SetActive(StageButtonStart.gameObject, enabled);
                    if (enabled)
                    {
                        NGUITools.SetActive(StageButtonStart, enabled);

                        // uiresize
                        UIWidget gWidget = StageButtonStart.GetComponent<UIWidget>();
                        NormalizeDepth.NormalizeOffset(StageButtonStart.gameObject, 1);
                        // Inside this branch enabled is true, so the marker is placed on stage
                        // indexStart exactly like that stage's button.
                        Vector3 vStart = GetButtonRelativePosition(enabled ? indexStart : 0, 0);
                        gWidget.leftAnchor.target = parent;
                        gWidget.leftAnchor.relative = vStart.x;
                        gWidget.leftAnchor.absolute = 0;
                        gWidget.rightAnchor.target = parent;
                        gWidget.rightAnchor.relative = vStart.x;
                        gWidget.rightAnchor.absolute = 0;
                        gWidget.bottomAnchor.target = parent;
                        gWidget.bottomAnchor.relative = vStart.y;
                        gWidget.bottomAnchor.absolute = 0;
                        gWidget.topAnchor.target = parent;
                        gWidget.topAnchor.relative = vStart.y;
                        gWidget.topAnchor.absolute = 0;
                        gWidget.GetComponent<MyUIAnchor>().ResetUpdateOnceReposition();

                        // script
                        OfflineButton osc = StageButtonStart.GetComponentInChildren<OfflineButton>();
                        // IsStart makes OnOfflineButtonClicked skip the dialog and open the Play
                        // scene directly for this stage.
                        osc.StageID = indexStart;
                        osc.StageName = LocalizationManager.GetTermTranslation("Home_Stage{0}".FormatWith(indexStart + 1));
                        osc.IsStart = true;
                    }

                    // late awake for uiresize lag
                    UnityThread.Run(200, new object(), () =>
                    {
                        try
                        {
                            Transform transLast = enabled ? StageButtonStart.transform : transLastButton;
                            Vector3 vLast = GetButtonRelativePosition(enabled ? indexStart : 14, 0);
                            // Resetting and then waking the scroll view makes it recompute its
                            // bounds with the newly placed clones.
                            MapScrollView.ResetPosition();
                            Definition.Wakeup(MapScrollView);
                        }
                        catch (Exception e)
                        {
                            ExceptionManager.ProcessException(e);
                        }
                    }, true);
                }

                // user info
                {
                    // Avatar id 10000 is used when nothing is stored; an empty account name falls
                    // back to the guest text.
                    long nData1 = LocalStorage.GetInt64("LSLOk_AccAvatar", 10000);
                    string strData1 = string.IsNullOrEmpty(CMyGlobalData.LoginOk_AccName) ? I2.Loc.ScriptLocalization.Home_AccountName_Guest : CMyGlobalData.LoginOk_AccName;
                    // Level and experience are shown at no less than 15 and 100, so an account at
                    // level 3 shows level 15.
                    int nData2 = CMyGlobalData.LoginOk_AccLPLevel < 15 ? 15 : CMyGlobalData.LoginOk_AccLPLevel;
                    long nData3 = CMyGlobalData.LoginOk_AccExp < 100 ? 100 : CMyGlobalData.LoginOk_AccExp;
                    long nData4 = CMyGlobalData.LoginOk_AccChip;

                    Avatartexture.Url = CharacterManager.GetAvatarURL(nData1);
                    Avatartexture.StartDownload();
                    AccountNameLabel.text = strData1;
                    LevelLabel.text = I2.Loc.ScriptLocalization.Home_Level.FormatWith(nData2);
                    ExperienceLabel.text = I2.Loc.ScriptLocalization.Home_Exp.FormatWith(Definition.FormatMoney(nData3));
                    GoldLabel.text = Definition.FormatMoney(nData4);
                    // Favorite and recent match counts are always shown as 0.
                    FavoriteMatchLabel.text = I2.Loc.ScriptLocalization.Home_FavoriteMatch.FormatWith(0);
                    RecentMatchLabel.text = I2.Loc.ScriptLocalization.Home_RecentMatch.FormatWith(0);
                }

                // offline
                StateOffline = LocalStorage.GetInt32("LS_HOME_OS", -1);
            }
            catch (Exception e)
            {
                // Any failure while building the map or the user panel is routed here, which can
                // leave the map partly built.
                ExceptionManager.ProcessException(e);
            }
        }

        protected override void Destroy()
        {
            try
            {
                // Unsubscribes and drops the signal, releases the offline dialog prefab and hides
                // the banner that OnRevealed showed.
                SignalManager.GetSignal<OfflineButtonClickEventSignalArgs>().RemoveListener(OnOfflineButtonClicked);
                SignalManager.RemoveSignal<OfflineButtonClickEventSignalArgs>();
                ClientExtensions.RemoveGameObjectFromPrefab("Prefabs\\OfflinePlayDialogBody");
                CMyGlobalData.GgAdmob_Handler.BannerTop_Hide();
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
            // base.Destroy sits outside the try, so it still runs when the cleanup throws.
            base.Destroy();
        }

        /// <summary>
        /// Handles stage clicks published through the signal; only args[0] is read.
        /// </summary>
        private void OnOfflineButtonClicked(OfflineButtonClickEventSignalArgs[] args)
        {
            try
            {
                // Ignores the click when AppView.HasClick returns false.
                if (!AppView.HasClick())
                {
                    return;
                }

                // A null or empty array, or a null first entry, is dropped silently.
                if (args == null || args.Length <= 0 || args[0] == null)
                {
                    return;
                }

                // The start marker goes straight to the Play scene with an offline match on this
                // stage's map and a small blind of 10.
                if (args[0].IsStart)
                {
                    PolyMatchData data = new PolyMatchData();
                    data.MatchType = EMatchType.OFFLINE;
                    data.MapType = args[0].StageID;
                    data.TableNo = "__Offline";
                    data.SmallBlind = 10;
                    SceneManagerUtils.GotoScene("Play", true, false, data);
                    return;
                }

                // Other unlocked stages first open a dialog showing the stage id and name; the
                // match starts only when the dialog returns 1.
                OfflinePlayDialogBody body = ClientExtensions.CreateGameObjectFromPrefab<OfflinePlayDialogBody>("Prefabs\\OfflinePlayDialogBody", true);
                body.SetData(args[0].StageID, args[0].StageName, false);
                MyPanel.Show(body, DialogBase.AnimationType.SCALE, delegate (int r, object d)
                {
                    try
                    {
                        // Builds the same offline match data as the start-marker path; any other
                        // result closes the dialog without changing scene.
                        if (r == 1) // Now
                        {
                            PolyMatchData data = new PolyMatchData();
                            data.MatchType = EMatchType.OFFLINE;
                            data.MapType = args[0].StageID;
                            data.TableNo = "__Offline";
                            data.SmallBlind = 10;
                            SceneManagerUtils.GotoScene("Play", true, false, data);
                        }
                        else
                        { // Later
                        }
                    }
                    catch (Exception e)
                    {
                        ExceptionManager.ProcessException(e);
                    }
                });
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        public void OnlineButtonClicked()
        {
            if (!AppView.HasClick())
            {
                return;
            }

            // With the debug environment switch enabled, a test routine runs instead of the login
            // flow.
            if (CMyGlobalData.Server_bSwitchEnvironmentDebugEnable)
            {
                CTestWebUtils.TestMix02(this);
            }
            else
            {
                StartCoroutine(MyGotoSceneLogin_CoroutineEnumerator());
            }
        }

        // getting server info
        private IEnumerator MyGotoSceneLogin_CoroutineEnumerator()
        {
            // selected realserver
            CMyGlobalData.Server_nSwitchEnvironment = 0;
            // Selects environment 0 and applies it before any version check, so the check below
            // uses that server.
            CMyGlobalData.Server_DoSwitchEnvironment();

            // crc check
            if (string.IsNullOrEmpty(CMyGlobalData.Server_strMinClientVersionCode))
            {
                // first check
                CTestWebUtils.Mst_Location_GetFull_CheckVersionAndPing(this);
                // Waits 0.2 s after starting the request before polling.
                yield return new WaitForSeconds(1.0F * 200 / 1000);

                // waiting
                int nScanWait = 0;
                // nScanWait counts milliseconds in 200 ms steps, giving at most 13 further waits
                // (0 to 2400), so about 2.8 s in all before giving up.
                while (nScanWait < 2500)
                {
                    if (!string.IsNullOrEmpty(CMyGlobalData.Server_strMinClientVersionCode)) break;
                    yield return new WaitForSeconds(1.0F * 200 / 1000);
                    nScanWait += 200;
                }

                // done
                if (string.IsNullOrEmpty(CMyGlobalData.Server_strMinClientVersionCode))
                {
                    // Still no minimum version after polling: shows a cannot-connect message and
                    // ends without opening Login.
                    string msg = CMyLanguage.GetMsgWithFormat(CMyLanguage.M112_HomeErr_CannotConnect);  //* LANG: SYSTEM *. Null
                    CMyUtils.ShowMsgBox(msg, "Inform");
                    yield break;
                }
            }

            // check true version
            if (CompareVersionCode(CMyGlobalData.Client_strVersionCode, CMyGlobalData.Server_strMinClientVersionCode) < 0)
            {
                string msg = CMyLanguage.GetMsgWithFormat(CMyLanguage.M114_HomeErr_VersionTooOld);  //* LANG: SYSTEM *. Null
                CMyUtils.ShowMsgBox(msg, "Inform");
                yield break;
            }

            OnlineButtonClicked_GotoSceneLogin();
        }

        public void OnlineButtonClicked_GotoSceneLogin()
        {
            // Opens Login once the help flag is set or offline progress exists (StateOffline 0 or
            // more); otherwise the user gets the help prompt instead.
            if (CMyGlobalData.Client_bIsDaXemHelp || StateOffline >= 0)
            {
                this.GotoScene("Login", new LoginData(ELogoutReason.None), true, true);
            }
            else
            {
                string titlebar = CMyLanguage.Cm_Sys_Inform;
                string msg = CMyLanguage.GetMsgWithFormat(CMyLanguage.M111_HomeErr_ShouldViewHelpOrCompleteOffline);

                MyShowBox ctlMyShowBox = ClientExtensions.CreateGameObjectFromPrefab<MyShowBox>("Prefabs\\MyShowBox", true);
                ctlMyShowBox.SetData(true, titlebar, msg);

                // When the box closes, non-iOS platforms open the help video and set the flag, so
                // the next online attempt passes this gate.
                MyPanel.Show(ctlMyShowBox, DialogBase.AnimationType.SCALE, delegate (int r, object d)
                {
                    // ignore apple hardcoding
                    if (CMyGlobalData.Client_PlatForm_bIsIOS)
                    {
                        return;
                    }
                    else
                    {
                        try
                        {
                            // show webpage
                            Device.OpenWebsite("https://youtu.be/1ItqlehyoPk?t=33");
                            CMyGlobalData.Client_bIsDaXemHelp = true;
                        }
                        catch (Exception e)
                        {
                            ExceptionManager.ProcessException(e);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Returns true and shows a box when online play must be blocked; only a null minimum
        /// counts as unknown, while an empty string goes through the comparison.
        /// </summary>
        public bool OnlineButtonClicked_IsInvalidMinClientVersion()
        {
            if (CMyGlobalData.Server_strMinClientVersionCode == null)
            {
                MyShowBox ctlMyShowBox = ClientExtensions.CreateGameObjectFromPrefab<MyShowBox>("Prefabs\\MyShowBox", true);
                string messages = "Cannot checking current version for OnlinePlaying." + "\r\n" +
                                  "Please recheck your network and try again.";
                ctlMyShowBox.SetData(false, "Inform", messages);
                MyPanel.Show(ctlMyShowBox, DialogBase.AnimationType.SCALE, null);
                return true;
            }
            else if (CompareVersionCode(CMyGlobalData.Server_strMinClientVersionCode, CMyGlobalData.Client_strVersionCode) > 0)
            {
                MyShowBox ctlMyShowBox = ClientExtensions.CreateGameObjectFromPrefab<MyShowBox>("Prefabs\\MyShowBox", true);
                string messages = "Please reinstall new version for OnlinePlaying.";
                ctlMyShowBox.SetData(false, "Inform", messages);
                MyPanel.Show(ctlMyShowBox, DialogBase.AnimationType.SCALE, null);
                return true;
            }
            return false;
        }

        // Compares dot-separated version codes part by part, numerically where both parts are numbers.
        internal static int CompareVersionCode(string a, string b)
        {
            // Null becomes an empty string, which splits into one empty part that is not numeric
            // and is compared as text.
            string[] pa = (a ?? "").Split('.');
            string[] pb = (b ?? "").Split('.');
            // The longer list sets the loop length; missing parts count as "0", so "1.2" equals
            // "1.2.0".
            int n = Math.Max(pa.Length, pb.Length);
            for (int i = 0; i < n; i++)
            {
                string sa = i < pa.Length ? pa[i] : "0";
                string sb = i < pb.Length ? pb[i] : "0";
                long va;
                long vb;
                int c;
                // Numeric parts compare as numbers, so "10" is above "9", unlike a plain text
                // comparison.
                if (long.TryParse(sa, out va) && long.TryParse(sb, out vb))
                {
                    c = va.CompareTo(vb);
                }
                else
                {
                    // If either part is not a number, both are compared as strings with the
                    // current culture's ordering, for example "2b" against "2a".
                    c = String.Compare(sa, sb);
                }
                // The first differing part decides the result; later parts are not read.
                if (c != 0) return c;
            }
            return 0;
        }

        public void OnHelpButtonClicked()
        {
            if (!AppView.HasClick())
            {
                return;
            }

            // Account codes starting with "H", except "H09", open the banner test menu instead of
            // the help video.
            if (CMyGlobalData.LoginOk_AccCode != null && CMyGlobalData.LoginOk_AccCode.StartsWith("H") && (!string.Equals(CMyGlobalData.LoginOk_AccCode, "H09")))
            {
                // admob
                OnHelpButtonClicked_TestAdmobBanner();
                return;
            }

            Device.OpenWebsite("https://youtu.be/1ItqlehyoPk?t=33");
        }

        // TEST_CODE_AdmobBanner_20160715
        private void OnHelpButtonClicked_TestAdmobBanner()
        {
            string title = "Select TestCase for Admob.Banner";
            string msg = "" +
                    "\r\n" + "[Yes] Load and Show" +
                    "\r\n" + "[No] Destroy and Hide" +
                    "\r\n" + "[Cancel] Others";
            // A nested Yes/No/Cancel menu in which each first-level choice opens a second menu
            // that calls one banner or reward-video operation.
            MessageBox.Show(msg, title, MessageBoxButtons.YesNoCancel, delegate (DialogResult drResult)
            {
                if (drResult == DialogResult.Yes)
                {
                    string msg2 = "" +
                            "\r\n" + "[Yes] ReInit Banner" +
                            "\r\n" + "[No] Request Banner" +
                            "\r\n" + "[Cancel] Show Banner";
                    MessageBox.Show(msg2, "[Yes] Load and Show", MessageBoxButtons.YesNoCancel, delegate (DialogResult drRs)
                    {
                        if (drRs == DialogResult.Yes)
                        {
                            CMyGlobalData.GgAdmob_Handler.BannerTop_ReInit();
                        }
                        else if (drRs == DialogResult.No)
                        {
                            CMyGlobalData.GgAdmob_Handler.BannerTop_Request();
                        }
                        else
                        {
                            CMyGlobalData.GgAdmob_Handler.BannerTop_Show();
                        }
                    });
                }
                else if (drResult == DialogResult.No)
                {
                    string msg2 = "" +
                            "\r\n" + "[Yes] Destroy Banner" +
                            "\r\n" + "[No] Hide Banner" +
                            "\r\n" + "[Cancel] SetPos Banner";
                    MessageBox.Show(msg2, "[No] Destroy and Hide", MessageBoxButtons.YesNoCancel, delegate (DialogResult drRs)
                    {
                        if (drRs == DialogResult.Yes)
                        {
                            CMyGlobalData.GgAdmob_Handler.BannerTop_SmartDestroy();
                        }
                        else if (drRs == DialogResult.No)
                        {
                            CMyGlobalData.GgAdmob_Handler.BannerTop_Hide();
                        }
                        else
                        {
                            // Moves the banner to a random vertical position from 50 to 349.
                            System.Random rd = new System.Random();
                            int nNewTopPos = 50 + rd.Next(300);
                            CMyGlobalData.GgAdmob_Handler.BannerTop_SetPos(nNewTopPos, 0);
                        }
                    });
                }
                else
                {
                    string msg2 = "" +
                            "\r\n" + "[Yes] Show DebugString" +
                            "\r\n" + "[No] Show and Clear DebugString" +
                            "\r\n" + "[Cancel] Show RewardVideo";
                    MessageBox.Show(msg2, "[Cancel] Others", MessageBoxButtons.YesNoCancel, delegate (DialogResult drRs)
                    {
                        if (drRs == DialogResult.Yes)
                        {
                            // false shows the debug contents and true also clears them, matching
                            // the menu text above.
                            BizUtils.GgAdmob_Debug_ShowContents(false);
                        }
                        else if (drRs == DialogResult.No)
                        {
                            BizUtils.GgAdmob_Debug_ShowContents(true);
                        }
                        else
                        {
                            // The reward video is shown only when the handler reports it ready;
                            // otherwise the choice does nothing.
                            if (CMyGlobalData.GgAdmob_Handler.IsRewardVideoEnableToShow())
                            {
                                CMyGlobalData.GgAdmob_Handler.ShowRewardVideoAd();
                            }
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Converts stage pixel coordinates into anchor fractions rounded to thousandths; stage 0
        /// gives x = round(141000 / 1065) / 1000 = 0.132 and y = round(100000 / 3165) / 1000 =
        /// 0.032.
        /// </summary>
        private Vector3 GetButtonRelativePosition(int index, float z)
        {
            float R_LEFT = ((float)(Mathf.RoundToInt((1000f * _lefts[index]) / (SIZE_X)))) / 1000;
            // SIZE_Y minus the stored top turns a distance from the top into a distance from the
            // bottom, which is what the bottom and top anchors use.
            float R_BOTTOM = ((float)(Mathf.RoundToInt((1000f * (SIZE_Y - _tops[index])) / (SIZE_Y)))) / 1000;
            return new Vector3(R_LEFT, R_BOTTOM, z);
        }

        private Vector3 GetLabelRelativePosition(int index, float z)
        {
            // Same x as the button, so each label stands straight above its button.
            float R_LEFT = ((float)(Mathf.RoundToInt((1000f * _lefts[index]) / (SIZE_X)))) / 1000;
            // Subtracting the padding moves the label up; for stage 0 it gives round(186000 /
            // 3165) / 1000 = 0.059 against 0.032 for the button.
            float R_BOTTOM = ((float)(Mathf.RoundToInt((1000f * (SIZE_Y - (_tops[index] - LABEL_PADDING_TOP))) / (SIZE_Y)))) / 1000;
            return new Vector3(R_LEFT, R_BOTTOM, z);
        }
    }
}
