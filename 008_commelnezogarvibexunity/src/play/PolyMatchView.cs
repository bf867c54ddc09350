/*
 * Runs the match screen for either an offline stage or an online table. InitAwake subscribes to
 * the magic-item, command and take-seat signals, and creates an AnimationProcessor whose callback,
 * OnGameActioned, receives every game action for the table and dispatches on its action code. When
 * the player uses a magic item, a MagicGameAction is put into GameActionProcessor. Online, that
 * action is also re-dispatched as a CommandSignal, which CommandActionSignaled forwards to the
 * presenter's send methods, as it does for attacks and reshuffles. A one-second UnityTimer counts
 * down the match and sends a manual ping that Update has flagged. Static fields hold the scene
 * data, the died flag and the set of counted match numbers, and these outlive a single view
 * instance.
 */
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.play.signal;
using com.melnezo.garvibex.unity.widgets.list;
using System.Collections.Generic;
using System;
using com.melnezo.garvibex.unity.common.model;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.core.share.thread;

using UnityEngine;
using com.melnezo.garvibex.core.client.unity.threading;

using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.core.client.unity.extensions;
using System.Linq;
using com.melnezo.garvibex.core.client.unity;
using com.melnezo.garvibex.unity.app;
using com.melnezo.garvibex.unity.room;
using com.melnezo.garvibex.unity.table;
using com.melnezo.garvibex.unity.widgets;
using com.melnezo.garvibex.unity.widgets.dialog;
using GoogleMobileAds.Api;
using System.Threading;

namespace com.melnezo.garvibex.unity.play
{
    using Extensions = com.melnezo.garvibex.core.client.unity.extensions.Extensions;
    /// <summary>
    /// View bound to PolyMatchPresenter. Nearly every handler wraps its body in try/catch and
    /// routes errors to ExceptionManager, so a failure in one action does not stop later signals or
    /// timer ticks.
    /// </summary>
    public class PolyMatchView : UICommandView<PolyMatchPresenter>
    {
        /// <summary>
        /// Static, so OnMatchEnded can read StartTime through the class name and the value survives
        /// scene reloads. InitAwake overwrites it from the scene data, and OnRevealed replaces a
        /// null with default offline data for map 0.
        /// </summary>
        public static PolyMatchData _polyMatchData = null;

        /// <summary>
        /// Started as a 1000 ms repeat by TimeControllBatDauVan and cancelled by
        /// TimeControllKetThucVan. Destroy cancels it and sets it to null, which is why the
        /// match-end path checks for null first.
        /// </summary>
        private UnityTimer _timer = new UnityTimer("Timer for match time");

        /// <summary>
        /// The player's own item board. OnRevealed and ChangeMySeatActive set its ActiveSeatNo to
        /// _mySeat, and EnableMagicItems compares that value with the data manager's seat.
        /// </summary>
        public PolyItemContainer MainItemContainer;



        /// <summary>
        /// One container per seat position. SeatDataItemView gives each one the seat number equal
        /// to its array index, and SeatDataItemViewInitNewmatch re-initialises them all at each new
        /// match.
        /// </summary>
        public PolyItemContainerView[] MainItemContainerViews;



        /// <summary>
        /// Indexed directly by seat number in SetSeat and OnviewButtonClicked, so the array needs
        /// an entry for every seat number the table can report.
        /// </summary>
        public PolyMatchItemPlayerView[] ItemPlayerViews;



        /// <summary>
        /// Filled by SetupMagicItemScrollList with two rows of two magic items each.
        /// </summary>
        public ScrollList MagicItemScrollList;



        /// <summary>
        /// Entry 0 is the main container's attractor. SeatDataItemView indexes this array with
        /// MainItemContainer.ActiveSeatNo, so that seat number must be a valid index when it runs.
        /// </summary>
        public Transform[] ParticleAttractors;



        /// <summary>
        /// Prefab that SetupSeats hides and then copies for each seat slot.
        /// </summary>
        public SeatView SeatTemplate;



        /// <summary>
        /// Opponent prefab, copied only on the offline path of SetupSeats.
        /// </summary>
        public SeatViewEnemy SeatTemplateEnemy;



        //UI
        public UILabel MatchGold;
        /// <summary>
        /// Offline it shows the runtime chip balance with a " Free" suffix; online it shows the
        /// profile's total chips.
        /// </summary>
        public UILabel MyGold;
        /// <summary>
        /// Hidden offline; online it shows server, room, table and SmallBlind × 100.
        /// </summary>
        public UILabel InfoTable;
        public GameObject btnBack;
        public GameObject btnPlay;

        /// <summary>
        /// Hidden online by InitAwake and at match start. It is shown again when this client gets a
        /// seat ("__98") and when a match ends ("PX").
        /// </summary>
        public GameObject btnStartMatch;
        public GameObject btnView;

        public UILabel AccountNameLabel;

        public UILabel LevelLabel;

        public UILabel TitleLabel;
        public UIWidget WgScenPlay;

        public UIWidget WglistView;

        public TextureWidget backgroundtexture;
        public TextureWidget AvatarTexture;

        private Language _language = new Language();
        /// <summary>
        /// Seconds left in the current match. It is set at match start, and OnTimer decrements it
        /// once per tick and fires the timeout signal when it reaches zero.
        /// </summary>
        private long _remainingTimeInSecond;
        public UILabel MatchTimeLabel;
        public UILabel MatchTypeLabel;

        /// <summary>
        /// Table number taken from the last start-match action. OnviewButtonClicked and
        /// StopMatchTimeOut read it, and it stays null until the first match starts.
        /// </summary>
        private string _TableNo;
        /// <summary>
        /// Starts at -1. It becomes 0 offline, and online it takes the data manager's seat at match
        /// start or the seat from a "__98" action. int.MinValue from the data manager means the
        /// player is not seated.
        /// </summary>
        private int _mySeat = -1;
        /// <summary>
        /// Holds the processor created in InitAwake, which feeds this table's actions into
        /// OnGameActioned.
        /// </summary>
        private AnimationProcessor _animationProcessor;

        public UIWidget WgUserInfo;
        public UIWidget WgMagic;

        /// <summary>
        /// Offline it is the stage's starting chips from ChangeOfflineMoney. Online it is re-read
        /// from the profile before each purchase check and on money deductions.
        /// </summary>
        private long _myMoney;

        /// <summary>
        /// Number of distinct MatchNo values seen in "P0" actions. OnLeaveSeat shows the session
        /// result dialog only when this is above zero.
        /// </summary>
        private int _tongSoVanDanh;



        /// <summary>
        /// Chip balance captured at the end of OnRevealed. OnLeaveSeat compares it with the current
        /// total to decide whether a result dialog is worth showing.
        /// </summary>
        private long _soTienBanDau;

        /// <summary>
        /// Time of the last ping stamp. Update and "PA" actions refresh it, and Update raises the
        /// ping flag once 30 seconds have passed since this stamp.
        /// </summary>
        private DateTime UpdateManualPing_dtimeSend;
        /// <summary>
        /// Set by Update and consumed by the next OnTimer tick, which clears it and sends one
        /// manual ping.
        /// </summary>
        private bool UpdateManualPing_bIsNeedSend = false;
        /// <summary>
        /// Counter that OnGameActioned raises from 0 to 1 on the first "P0" action, so that only
        /// the first shuffle forces the list view active while the board is rebuilt.
        /// </summary>
        private int OnGameActioned_HoangTV_ForFixErr_KhongVeViewKhiReconnect_nTryVal = 0;
        /// <summary>
        /// Static flag set when a "PT" action names this client's seat and cleared at each match
        /// start. While it is set, OnMagicActionSignaled ignores item use.
        /// </summary>
        private static bool _IDied;
        /// <summary>
        /// Runs once when the view awakes. Scene data must be a PolyMatchData, because later lines
        /// read its MatchType and TableNo.
        /// </summary>
        protected override void InitAwake(object sceneData)
        {
            try
            {
                base.InitAwake(sceneData);

                // Stored in the static field, so handlers and the next OnRevealed use this match's
                // settings.
                _polyMatchData = sceneData as PolyMatchData;
                UIWidget _widget = GetComponent<UIWidget>();
                if (_widget != null)
                {
                    // Uses the widget's own size when the view has a UIWidget; otherwise it falls
                    // back to the default definition size. The widget's local position becomes the
                    // measurement offset.
                    Presenter.SetScreenSize(_widget.width, _widget.height);
                    Vector3 _originalPos = _widget.transform.localPosition;
                    Measure.PositionOffset = new Vector2(_originalPos.x, _originalPos.y);
                }
                else
                {
                    Presenter.SetScreenSize(Definition.ScreenWidth, Definition.ScreenHeight);
                }

                // Removing before adding leaves exactly one subscription, even if the signal
                // already held this handler.
                SignalManager.GetSignal<MagicItemSignalArgs>().RemoveListener(OnMagicActionSignaled);
                SignalManager.GetSignal<MagicItemSignalArgs>().AddListener(OnMagicActionSignaled);

                // Offline play has no table list. The view button is switched to the silver style,
                // its trigger and click animation are disabled, and the list widget is hidden.
                if (_polyMatchData.MatchType == EMatchType.OFFLINE)
                {
                    btnView.GetComponent<UIEventTrigger>().enabled = false;
                    btnView.GetComponent<MyButton>().ButtonStyle = MyButton.MyButtonStyle.SILVER;
                    btnView.GetComponent<ButtonAnimationOnClick>().enabled = false;
                    NGUITools.SetActive(WglistView.gameObject, false);
                }
                else
                {
                    btnView.GetComponent<UIEventTrigger>().enabled = true;
                    btnView.GetComponent<MyButton>().ButtonStyle = MyButton.MyButtonStyle.GREEN;
                    btnView.GetComponent<ButtonAnimationOnClick>().enabled = true;
                    NGUITools.SetActive(WglistView.gameObject, true);
                    // Online, the start button stays hidden until a "__98" action assigns this
                    // client a seat. Command and take-seat signals are subscribed only here, and
                    // Destroy mirrors this by removing them only online.
                    NGUITools.SetActive(btnStartMatch.gameObject, false);
                    SignalManager.GetSignal<CommandSignalArgs>().RemoveListener(CommandActionSignaled);
                    SignalManager.GetSignal<CommandSignalArgs>().AddListener(CommandActionSignaled);

                    SignalManager.GetSignal<TakeseatEventSignalArgs>().RemoveListener(OnTakeseatbuttonClicked);
                    SignalManager.GetSignal<TakeseatEventSignalArgs>().AddListener(OnTakeseatbuttonClicked);
                }

                // Puts the table number on the root object, adding the provider component only if
                // it is missing.
                TableNoProviderMonoBehaviour provider = Root.gameObject.AddMissingComponent<TableNoProviderMonoBehaviour>();
                provider.TableNo = _polyMatchData.TableNo;
                // Resets the online player views before any actions arrive.
                BuildSeat();
                // The label interpolates this view into the processor's name. The processor is
                // tied to this table and calls OnGameActioned for each action.
                _animationProcessor = new AnimationProcessor($"AnimationProcessor of {(this)}", _polyMatchData.TableNo, OnGameActioned);
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }

        /// <summary>
        /// Handles a batch of item uses. A null batch, or a player who died this match, is ignored.
        /// </summary>
        private void OnMagicActionSignaled(MagicItemSignalArgs[] args)
        {
            try
            {
                if (args == null || _IDied == true)
                {
                    return;
                }
                // Seat and match numbers for the new action come from this table's current data
                // manager.
                PolyDataManager polyDataManager = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(_polyMatchData.TableNo);
                long moneymain = 0;
                if (_polyMatchData.MatchType == EMatchType.OFFLINE)
                {
                    // Offline purchases spend the runtime chip balance kept in the global data,
                    // not the profile.
                    moneymain = CMyGlobalData.Match_OfflineChipRuntime;

                    foreach (MagicItemSignalArgs arg in args)
                    {
                        // Uses return, not continue, so a null entry or an unaffordable item stops
                        // the rest of the batch. Example: with a balance of 700 and SmallBlind 10,
                        // a blood item (500) leaves 200, and a following power item (400) ends the
                        // loop.
                        if (arg == null || arg.ItemInfo == null)
                        {
                            return;
                        }
                        if (arg.ItemInfo.Price > moneymain)
                        {
                            return;
                        }
                        // The price moves from the player's balance to the match gold, and both
                        // labels are refreshed. Example: MatchGold 1000 plus a price of 500 gives
                        // 1500.
                        moneymain -= arg.ItemInfo.Price;

                        CMyGlobalData.Match_OfflineChipRuntime = moneymain;
                        _polyMatchData.MatchGold += arg.ItemInfo.Price;
                        MyGold.text = Definition.FormatMoney(moneymain) + " Free";
                        MatchGold.text = Definition.FormatMoney(_polyMatchData.MatchGold);
                        long _blood = 0;
                        long _poisoning = 0;
                        long _bleeding = 0;
                        float _doubleDamage2 = 1;
                        DateTime _dtimeEffective = DateTime.MinValue;
                        // 1 × 60 × 1000 = 60,000 ms, so a power item's damage multiplier lasts one
                        // minute from now.
                        int _timeDoubleDamage3Min = 1 * 60 * 1000;
                        // Only blood and power items change the effect values. Blood adds 1000
                        // blood; power sets the multiplier to 2 with an expiry. Other item types
                        // keep 0 blood, multiplier 1 and DateTime.MinValue.
                        if (arg.ItemInfo.MagicItemType == EMagicItemType.BLOOD_SINGLE)
                        {
                            _blood = 1000;
                        }
                        else if (arg.ItemInfo.MagicItemType == EMagicItemType.POWER_SINGLE)
                        {
                            _doubleDamage2 = 2;
                            _dtimeEffective = DateTime.Now.AddMilliseconds(_timeDoubleDamage3Min);
                        }
                        // The second argument is false only for offline BLOOD_SINGLE and
                        // BALLP_SINGLE, and true for everything else. The action ID is generated
                        // from this client's seat.
                        MagicGameAction action = new MagicGameAction(AbstractGameAction.GenerateID(polyDataManager.MySeatNo)
                            , _polyMatchData.MatchType == EMatchType.OFFLINE && (arg.ItemInfo.MagicItemType == EMagicItemType.BLOOD_SINGLE || arg.ItemInfo.MagicItemType == EMagicItemType.BALLP_SINGLE) ? false : true
                            , _polyMatchData.TableNo
                            , polyDataManager.MatchNo
                            , polyDataManager.MySeatNo
                            , DateTime.Now
                            , polyDataManager.MySeatNo
                            , arg.ItemInfo.MagicItemType
                            , arg.ItemInfo.Price
                            , arg.ItemInfo.RemainingCount
                            , _blood
                            , _doubleDamage2
                            , _bleeding
                            , _poisoning
                            , _dtimeEffective
                            );
                        // The action is queued first; only then is the clicked item told about the
                        // click.
                        GameActionProcessor.INSTANCE.Put(action);
                        arg.Item.OnItemClicked();
                    }
                }
                else
                {
                    // Online, the balance is only read for the price check. Each item in the batch
                    // is checked against the same value, because this branch neither deducts the
                    // price nor updates the labels.
                    _myMoney = Presenter.MyProfile.MyTotalChip;
                    foreach (MagicItemSignalArgs arg in args)
                    {
                        if (arg == null || arg.ItemInfo == null)
                        {
                            return;
                        }
                        if (arg.ItemInfo.Price > _myMoney)
                        {
                            return;
                        }

                        long _blood = 0;
                        float _doubleDamage2 = 1;
                        long _bleeding = 0;
                        long _poisoning = 0;
                        DateTime _dtimeEffective = DateTime.MinValue;
                        int _timeDoubleDamage3Min = 1 * 60 * 1000;
                        if (arg.ItemInfo.MagicItemType == EMagicItemType.BLOOD_SINGLE)
                        {
                            _blood = 1000;
                        }
                        else if (arg.ItemInfo.MagicItemType == EMagicItemType.POWER_SINGLE)
                        {
                            _doubleDamage2 = 2;
                            _dtimeEffective = DateTime.Now.AddMilliseconds(_timeDoubleDamage3Min);

                        }

                        // Online item actions always pass true as the second argument.
                        MagicGameAction action = new MagicGameAction(AbstractGameAction.GenerateID(polyDataManager.MySeatNo)
                            , true
                            , _polyMatchData.TableNo
                            , polyDataManager.MatchNo
                            , polyDataManager.MySeatNo
                            , DateTime.Now
                            , polyDataManager.MySeatNo
                            , arg.ItemInfo.MagicItemType
                            , arg.ItemInfo.Price
                            , arg.ItemInfo.RemainingCount
                            , _blood
                            , _doubleDamage2
                            , _bleeding
                            , _poisoning
                            , _dtimeEffective
                            );
                        GameActionProcessor.INSTANCE.Put(action);
                        // Re-dispatching the action as a command is what makes
                        // CommandActionSignaled send it to the server.
                        SignalManager.GetSignal<CommandSignalArgs>().Dispatch(false, new CommandSignalArgs(action));

                        arg.Item.OnItemClicked();
                    }
                }
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }
        #region Gui Lenh

        /// <summary>
        /// Turns locally created actions into server requests. Only the first element of the batch
        /// is read.
        /// </summary>
        private void CommandActionSignaled(CommandSignalArgs[] args)
        {
            try
            {
                if (args == null)
                {
                    return;
                }

                AbstractGameAction action = args[0].Action;
                // "PC" and "PA" both go out as attacks. The critical flag is true only for "PC",
                // and both carry the attack's hash check and changed data.
                if (action.ActionCode == "PC" || action.ActionCode == "PA")
                {
                    AttackGameAction _attackGameAction = action as AttackGameAction;
                    bool _isCritical = action.ActionCode == "PC";
                    Presenter.SendAttAck(_polyMatchData.GameType, action.ID, _polyMatchData.RoomID, _polyMatchData.TableID, _polyMatchData.MatchNo, false, _isCritical, _attackGameAction.HashCheck, _attackGameAction.ChangedData);
                }
                else if (action.ActionCode == "PR")
                {
                    ReshuffleGameAction _reshuffleGameAction = action as ReshuffleGameAction;
                    // The reshuffle request sends the action's hash check together with its new
                    // map.
                    Presenter.SendReshuffle(_polyMatchData.GameType, action.ID, _polyMatchData.RoomID, _polyMatchData.TableID, _polyMatchData.MatchNo, false, _reshuffleGameAction.HashCheck, _reshuffleGameAction.Map);
                }
                else if (action.ActionCode == "PI")
                {
                    MagicGameAction _magicGameAction = action as MagicGameAction;

                    // GetItemType converts the enum into the short code the request carries;
                    // unmapped types yield null.
                    string itemType = GetItemType(_magicGameAction.MagicItemType);
                    Presenter.SendMagicItem(_polyMatchData.GameType, action.ID, _polyMatchData.RoomID, _polyMatchData.TableID, _polyMatchData.MatchNo, false, itemType);
                }
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }
        #endregion


        /// <summary>
        /// Online only. The total chips are re-read from the profile, and the deducted amount is
        /// added to the match gold. Example: MatchGold 200 with Money 50 gives 250.
        /// </summary>
        private void OnTruTien(DecreaseMoneyGameAction action)
        {
            if (_polyMatchData.MatchType != EMatchType.OFFLINE)
            {
                _myMoney = Presenter.MyProfile.MyTotalChip;
                MyGold.text = Definition.FormatMoney(_myMoney);
                _polyMatchData.MatchGold += action.Money;
                MatchGold.text = Definition.FormatMoney(_polyMatchData.MatchGold);
            }
        }

        /// <summary>
        /// Enables item buttons only when the player is seated, the match is ONGOING, and the
        /// player's seat equals the main container's active seat.
        /// </summary>
        private void EnableMagicItems()
        {
            PolyDataManager polyDataManager = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(_polyMatchData.TableNo);
            bool enable = polyDataManager.MySeatNo != int.MinValue
                && polyDataManager.MatchStatus == EMatchStatus.ONGOING
                && polyDataManager.MySeatNo == MainItemContainer.ActiveSeatNo;
            // The enable value is computed on the calling thread. The signal itself is always
            // dispatched on the Unity thread, and is marshalled there when called from elsewhere.
            if (UnityThread.IsOnUnityThread())
            {
                SignalManager.GetSignal<EnableMagicItemsSignalArgs>().Dispatch(new EnableMagicItemsSignalArgs() { Enabled = enable });
            }
            else
            {
                UnityThread.Run(new object(), () =>
                {
                    SignalManager.GetSignal<EnableMagicItemsSignalArgs>().Dispatch(new EnableMagicItemsSignalArgs() { Enabled = enable });
                }, true);
            }
        }

        /// <summary>
        /// Builds the four-item list from the seat's remaining item counts. Called off the Unity
        /// thread, it re-invokes itself there and returns immediately.
        /// </summary>
        private void SetupMagicItemScrollList(SeatData seatData = null)
        {
            try
            {
                if (!UnityThread.IsOnUnityThread())
                {
                    UnityThread.Run(new object(), () =>
                    {
                        SetupMagicItemScrollList(seatData);
                    }, true);
                    return;
                }

                // A null seat, or an item type missing from the seat's dictionary, counts as 0
                // remaining.
                int bloodCount = seatData != null && seatData.MagicItems.ContainsKey(EMagicItemType.BLOOD_SINGLE)
                    ? seatData.MagicItems.GetValue<EMagicItemType, MagicItemData>(EMagicItemType.BLOOD_SINGLE, null).RemainCount : 0;
                int powerCount = seatData != null && seatData.MagicItems.ContainsKey(EMagicItemType.POWER_SINGLE)
                    ? seatData.MagicItems.GetValue<EMagicItemType, MagicItemData>(EMagicItemType.POWER_SINGLE, null).RemainCount : 0;
                int ballCount = seatData != null && seatData.MagicItems.ContainsKey(EMagicItemType.BALLP_SINGLE)
                    ? seatData.MagicItems.GetValue<EMagicItemType, MagicItemData>(EMagicItemType.BALLP_SINGLE, null).RemainCount : 0;
                int crossCount = seatData != null && seatData.MagicItems.ContainsKey(EMagicItemType.CROSS_SINGLE)
                    ? seatData.MagicItems.GetValue<EMagicItemType, MagicItemData>(EMagicItemType.CROSS_SINGLE, null).RemainCount : 0;

                // Prices scale with SmallBlind. With SmallBlind 10 (the value offline stages use),
                // BALLP costs 700, BLOOD 500, POWER 400 and CROSS 300. Index runs 0 to 3 across
                // the two rows.
                List<MagicItemRowTemplate.MagicItemRowInfo> rows = new List<MagicItemRowTemplate.MagicItemRowInfo>();
                rows.Add(new MagicItemRowTemplate.MagicItemRowInfo()
                {
                    Item0 = new MagicItemTemplate.MagicItemInfo() { MagicItemType = EMagicItemType.BALLP_SINGLE, SpriteName = "magicBalBloodSingle", Price = 70L * _polyMatchData.SmallBlind, RemainingCount = ballCount, Index = 0 },
                    Item1 = new MagicItemTemplate.MagicItemInfo() { MagicItemType = EMagicItemType.BLOOD_SINGLE, SpriteName = "magicBloodSingle", Price = 50L * _polyMatchData.SmallBlind, RemainingCount = bloodCount, Index = 1 }
                });
                rows.Add(new MagicItemRowTemplate.MagicItemRowInfo()
                {
                    Item0 = new MagicItemTemplate.MagicItemInfo() { MagicItemType = EMagicItemType.POWER_SINGLE, SpriteName = "magicPowerSingle", Price = 40L * _polyMatchData.SmallBlind, RemainingCount = powerCount, Index = 2 },
                    Item1 = new MagicItemTemplate.MagicItemInfo() { MagicItemType = EMagicItemType.CROSS_SINGLE, SpriteName = "magicCrossSingle", Price = 30L * _polyMatchData.SmallBlind, RemainingCount = crossCount, Index = 3 }
                });
                MagicItemScrollList.SetData(rows.ToArray(), true, false, true, int.MaxValue);
                MagicItemScrollList.ClearSelected();
                MagicItemScrollList.SetNoDataText(true);
                // Offline, the match time shown in the end dialog is measured from this moment, so
                // it starts when the item list is set up at match start.
                _polyMatchData.StartTime = DateTime.Now;
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }



        /// <summary>
        /// Undoes the subscriptions made in InitAwake, cancels and drops the timer, and hides the
        /// banner. base.Destroy sits outside the try block, so it runs even if cleanup fails.
        /// </summary>
        protected override void Destroy()
        {
            try
            {
                SignalManager.GetSignal<MagicItemSignalArgs>().RemoveListener(OnMagicActionSignaled);
                SignalManager.RemoveSignal<MagicItemSignalArgs>();
                if (_polyMatchData.MatchType != EMatchType.OFFLINE)
                {
                    SignalManager.GetSignal<CommandSignalArgs>().RemoveListener(CommandActionSignaled);
                    SignalManager.RemoveSignal<CommandSignalArgs>();
                    SignalManager.GetSignal<TakeseatEventSignalArgs>().RemoveListener(OnTakeseatbuttonClicked);
                    SignalManager.RemoveSignal<TakeseatEventSignalArgs>();
                }

                if (_timer != null)
                {
                    _timer.Cancel(true);
                    _timer = null;
                }
                CMyGlobalData.GgAdmob_Handler.BannerTop_Hide();
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
            base.Destroy();
        }



        /// <summary>
        /// Runs when the screen is shown and sets up seats, labels, money and layout for the match
        /// type.
        /// </summary>
        protected override void OnRevealed(object sceneData)
        {
            try
            {
                base.OnRevealed(sceneData);
                EnableMagicItems();
                // Missing scene data falls back to an offline match on map 0.
                if (_polyMatchData == null)
                {
                    _polyMatchData = new PolyMatchData() { MatchType = EMatchType.OFFLINE, MapType = 0 };
                }
                SetupSeats(_polyMatchData.MatchType == EMatchType.OFFLINE);
                if (_polyMatchData.MatchType == EMatchType.OFFLINE)
                {
                    // Offline, the player is always seat 0 and the play scene is visible at once.
                    _mySeat = 0;
                    WgScenPlay.alpha = 1;
                    NGUITools.SetActive(InfoTable.gameObject, false);
                    // Sets _myMoney from the map (for example, map 5 gives 1500) and copies it
                    // into the runtime balance that offline purchases spend.
                    ChangeOfflineMoney(_polyMatchData.MapType);
                    ChangeBackground(_polyMatchData.MapType);
                    CMyGlobalData.Match_OfflineChipRuntime = _myMoney;

                    // Offline match gold always starts at 1000.
                    _polyMatchData.MatchGold = 1000L;
                    MatchGold.text = Definition.FormatMoney(_polyMatchData.MatchGold);
                    MyGold.text = Definition.FormatMoney(_myMoney) + " Free";

                    AccountNameLabel.text = "Wizard";
                    // Offline level comes from local storage, defaulting to 15.
                    LevelLabel.text = I2.Loc.ScriptLocalization.Home_Level.FormatWith(LocalStorage.GetInt32("LSLOk_AccLPLevel", 15));
                    Presenter.StartMatchOffline(1000, AccountNameLabel.text);
                }
                else
                {
                    // Online starts in list view: the play scene is transparent, the list is
                    // shown, Back is visible and Play is hidden.
                    ChangStateScen(false);
                    ChangStateView(false);
                    TitleLabel.text = "Server: {0} Room: {1} Table: {2}".FormatWith(CMyGlobalData.LoginOk_ServerName, _polyMatchData.RoomID, _polyMatchData.TableID);
                    NGUITools.SetActive(InfoTable.gameObject, true);
                    SeatDataItemView();
                    _myMoney = Presenter.MyProfile.MyTotalChip;
                    MyGold.text = Definition.FormatMoney(_myMoney);
                    AvatarTexture.Url = CharacterManager.GetAvatarURL((Presenter.MyProfile.MyAvatar));
                    AvatarTexture.StartDownload();
                    AccountNameLabel.text = Presenter.MyProfile.MyAccountName;
                    LevelLabel.text = I2.Loc.ScriptLocalization.Home_Level.FormatWith(Presenter.MyProfile.MyLevel);
                    InfoTable.text = I2.Loc.ScriptLocalization.Match_Table_Info.FormatWith(CMyGlobalData.LoginOk_ServerName, _polyMatchData.RoomID, _polyMatchData.TableID, _polyMatchData.SmallBlind * 100);
                    // The ping stamp starts now, so the earliest ping flag comes 30 seconds after
                    // the screen opens.
                    UpdateManualPing_dtimeSend = DateTime.Now;
                }

                // Snapshot of starting chips that OnLeaveSeat later compares against.
                _soTienBanDau = _myMoney;

                MainItemContainer.ResetUpdateOnceReposition();
                // Offline this is 0; online it is still -1 here, until match start or "__98"
                // supplies the real seat.
                MainItemContainer.ActiveSeatNo = _mySeat;
                MainItemContainer.SetAttractor(ParticleAttractors[0]);
                MatchTimeLabel.text = "00:00";
                MatchTypeLabel.text = null;

                // Layout depends on the width/height ratio. Example: 1024×768 gives 1.333, which
                // is ≤ 1.45, so 0.13 is added to the bottom anchor and the banner is shown at the
                // bottom. A 1.5 ratio adds 0.11, and 1.52 adds 0.09.
                float ratio = (float)Screen.width / (float)Screen.height;

                if (ratio <= 1.55f)
                {
                    float _bottomAnchorRelative = 0.09f;
                    if (ratio <= 1.45f)
                    {
                        _bottomAnchorRelative = 0.13f;
                    }
                    else if (ratio <= 1.50f)
                    {
                        _bottomAnchorRelative = 0.11f;
                    }

                    UIRect.AnchorPoint _uiAnchor = MainItemContainer.GetComponent<UIWidget>().bottomAnchor;
                    // The relative value is raised by the chosen amount, and the widget's anchors
                    // are then re-applied so the new value takes effect.
                    _uiAnchor.relative = _uiAnchor.relative + _bottomAnchorRelative;
                    MainItemContainer.GetComponent<UIWidget>().ResetAndUpdateAnchors();
                    if (ratio <= 1.45f)
                    {
                        CMyGlobalData.GgAdmob_Handler.BannerTop_SetPos(AdPosition.Bottom);
                        CMyGlobalData.GgAdmob_Handler.BannerTop_Show();
                    }
                }

                // Wide screens push the user info and magic panels right. Example: 2340×1080 is
                // about 2.17, which is ≥ 2, so 0.05 is added to both left anchors; a ratio between
                // 1.85 and 2 adds 0.04.
                if (ratio >= 1.85f)
                {
                    float _leftAnchorRelative = 0.04f;
                    if (ratio >= 2)
                    {
                        _leftAnchorRelative = 0.05f;
                    }


                    UIRect.AnchorPoint _uiAnchor1 = WgUserInfo.leftAnchor;
                    _uiAnchor1.relative = _uiAnchor1.relative + _leftAnchorRelative;
                    WgUserInfo.ResetAndUpdateAnchors();

                    UIRect.AnchorPoint _uiAnchor2 = WgMagic.leftAnchor;
                    _uiAnchor2.relative = _uiAnchor2.relative + _leftAnchorRelative;
                    WgMagic.ResetAndUpdateAnchors();
                }

            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }

        /// <summary>
        /// Online, holding the primary button after more than 30 seconds since the last stamp
        /// re-stamps and flags a ping. Example: a touch 31 seconds after the stamp flags one, and
        /// the next timer tick sends it.
        /// </summary>
        private void Update()
        {
            if (Input.GetKey(KeyCode.Mouse0))
            {
                if (_polyMatchData.MatchType != EMatchType.OFFLINE)
                {
                    double nSecondsLeftCore = (DateTime.Now - UpdateManualPing_dtimeSend).TotalSeconds;
                    if (nSecondsLeftCore > 30)
                    {
                        UpdateManualPing_dtimeSend = DateTime.Now;
                        UpdateManualPing_bIsNeedSend = true;
                    }
                }
            }
        }



        /// <summary>
        /// Callback for every action on this table. Each branch updates the view for one action
        /// code, and the method returns null on every path.
        /// </summary>
        public List<Func<AnimationTask>> OnGameActioned(AbstractGameAction action)
        {
            switch (action.ActionCode)
            {
                case "B":
                case "J":
                    // "B" places a player into a seat view and "J" clears one; SetSeat ignores
                    // both offline.
                    SetSeat(action);
                    break;
                case "C":
                    EnableMagicItems();
                    // A new match clears the died flag, so item use works again.
                    _IDied = false;
                    PolyDataManager _polyDataManager = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(action.TableNo);
                    _mySeat = _polyDataManager.MySeatNo;
                    // int.MinValue means this client has no seat, in which case the item list and
                    // match number are left unchanged.
                    if (_mySeat != int.MinValue)
                    {
                        if (action.TableNo != "__Offline")
                        {
                            // Online and actually playing: match gold resets, containers
                            // re-initialise, Play replaces Start and Back, and the scene becomes
                            // visible.
                            if (_polyDataManager.GetSeatData(_mySeat).Status == ESeatStatus.PLAYING)
                            {
                                _polyMatchData.MatchGold = 0;
                                SeatDataItemViewInitNewmatch();
                                NGUITools.SetActive(btnStartMatch.gameObject, false);
                                NGUITools.SetActive(btnBack.gameObject, false);
                                NGUITools.SetActive(btnPlay.gameObject, true);
                                ChangStateScen(true);
                                MyGold.text = Definition.FormatMoney(Presenter.MyProfile.MyTotalChip);
                                LevelLabel.text = I2.Loc.ScriptLocalization.Home_Level.FormatWith(Presenter.MyProfile.MyLevel);
                            }
                        }

                        _polyMatchData.MatchNo = action.MatchNo;
                        SeatData _seatData = _polyDataManager.GetSeatData(_polyDataManager.MySeatNo);
                        SetupMagicItemScrollList(_seatData);
                    }
                    // The countdown starts for any start action, whether or not this client is
                    // seated.
                    TimeControllBatDauVan(action as StartMatchGameAction);
                    break;
                case "P0":
                    if (action.TableNo != "__Offline")
                    {
                        bool isview = WglistView.gameObject.activeSelf;
                        // On the first "P0" only, the counter goes from 0 to 1 and the list view
                        // is forced active while the board is rebuilt. The later check at 593 then
                        // restores its previous active state, and because the counter stays at 1
                        // that restore runs on every shuffle.
                        if (OnGameActioned_HoangTV_ForFixErr_KhongVeViewKhiReconnect_nTryVal <= 0)
                        {
                            OnGameActioned_HoangTV_ForFixErr_KhongVeViewKhiReconnect_nTryVal++;
                            WglistView.gameObject.SetActive(true);
                        }

                        ShuffleGameAction _shuffleGameAction = action as ShuffleGameAction;
                        SeatDataItemViewInitNewmatch();
                        ChangeBackground(_shuffleGameAction.MapType);
                        if (!string.IsNullOrEmpty(_shuffleGameAction.MatchNo))
                        {
                            // The dictionary is static, so a match number already counted by an
                            // earlier instance of this view is not counted again.
                            if (!TongSoVanDanh_dicMatchNos.ContainsKey(_shuffleGameAction.MatchNo))
                            {
                                TongSoVanDanh_dicMatchNos[_shuffleGameAction.MatchNo] = _shuffleGameAction.MatchNo;
                                this._tongSoVanDanh++;
                            }
                        }

                        if (OnGameActioned_HoangTV_ForFixErr_KhongVeViewKhiReconnect_nTryVal <= 1)
                        {
                            WglistView.gameObject.SetActive(isview);
                        }
                    }
                    return null;
                case "PX":
                    AudioControl(action);
                    EnableMagicItems();
                    // Results are shown before the online buttons switch back to the waiting state
                    // and before the countdown stops.
                    OnMatchEnded((action as EndMatchGameAction).Result, ((action as EndMatchGameAction).TimeStartNewMatch));
                    if (action.TableNo != "__Offline")
                    {
                        ChangStateScen(false);
                        NGUITools.SetActive(btnStartMatch.gameObject, true);
                        NGUITools.SetActive(btnBack.gameObject, true);
                        NGUITools.SetActive(btnPlay.gameObject, false);
                    }
                    TimeControllKetThucVan(action as EndMatchGameAction);
                    break;
                case "__98":
                    // Receiving a seat updates _mySeat and the active container, shows Start, and
                    // re-evaluates item buttons.
                    ChangeMySeatActive(action);
                    EnableMagicItems();
                    break;
                case "P8":
                    DecreaseMoneyGameAction _actionPoisoned = action as DecreaseMoneyGameAction;
                    OnTruTien(_actionPoisoned);
                    break;
                case "PA":
                    AudioControl(action);
                    // An attack re-stamps the ping time, so active play postpones the manual ping.
                    UpdateManualPing_dtimeSend = DateTime.Now;
                    break;
                case "PT":
                    SetIdead(action as DeadGameAction);
                    break;
            }
            return null;
        }



        /// <summary>
        /// Shows the end-of-match dialog. Offline it records best times and stage progress and then
        /// drives the replay, next-stage or ad flow; online it shows the result list with a
        /// countdown.
        /// </summary>
        private void OnMatchEnded(List<MatchResult> results, DateTime StartNewMatch)
        {
            try
            {
                if (results == null || results.Count <= 0)
                {
                    return;
                }
                if (_polyMatchData.MatchType == EMatchType.OFFLINE)
                {
                    CMyGlobalData.GgAdmob_Handler.BannerTop_SetPos(AdPosition.Bottom);
                    CMyGlobalData.GgAdmob_Handler.BannerTop_Show();

                    // The best time per map is stored in milliseconds under a map-keyed entry,
                    // defaulting to 480,000 ms when no entry exists.
                    double offlineTopTime = LocalStorage.GetFloat($"LS_OFF_BT_{_polyMatchData.MapType}", 480000);

                    string offlineTopTimeStr = DialogBody.MyFormatMs2Time(offlineTopTime);
                    double matchTimeMs = DialogBody.MyGetDiffTimeMs(DateTime.Now, PolyMatchView._polyMatchData.StartTime);
                    string matchTimeStr = DialogBody.MyFormatMs2Time(matchTimeMs);

                    MatchResult winner = results[0]; // sort desc so results[0]

                    // Any positive prize on the first result counts as an offline win.
                    if (winner.PrizeMoney > 0)
                    {
                        // cap nhat ket qua local
                        if (offlineTopTime > matchTimeMs)
                        {
                            LocalStorage.SetFloat($"LS_OFF_BT_{_polyMatchData.MapType}", matchTimeMs.ToFloat(0f));
                            LocalStorage.SetString($"LS_OFF_HS_{_polyMatchData.MapType}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                            offlineTopTimeStr = matchTimeStr;
                        }

                        // Vi tri hien tai nguoi choi do den
                        int nTopMap = LocalStorage.GetInt32("LS_HOME_OS", -1);
                        // The stored highest map only ever increases.
                        if (nTopMap < _polyMatchData.MapType)
                            LocalStorage.SetInt32("LS_HOME_OS", _polyMatchData.MapType);



                        MatchOfflineWinDialogBody arg = Extensions.CreateGameObjectFromPrefab<MatchOfflineWinDialogBody>("Prefabs\\MatchOfflineWinDialogBody");
                        arg.SetData(matchTimeStr, offlineTopTimeStr, _polyMatchData.MapType);
                        MyPanel.Show(arg, DialogBase.AnimationType.SCALE, delegate (int r, object d)
                        {
                            try
                            {
                                CMyGlobalData.GgAdmob_Handler.BannerTop_Hide();
                                // Result 6 replays the same map with fresh offline data.
                                if (r == 6)
                                {
                                    SceneManagerUtils.GotoScene("Play", true, false, new PolyMatchData() { MatchType = EMatchType.OFFLINE, MapType = _polyMatchData.MapType, TableNo = "__Offline", SmallBlind = 10L });
                                }
                                else
                                {


                                    // The first close after a win advances without an ad, and the
                                    // counter goes up to 1.
                                    if (CMyGlobalData.GgAdmob_Handler.RewardVideo_nHeuristicClosedCount <= 0)
                                    {
                                        CMyGlobalData.GgAdmob_Handler.RewardVideo_nHeuristicClosedCount++;
                                        MyGoToNextStage();
                                    }
                                    else
                                    {
                                        if (!CMyGlobalData.GgAdmob_Handler.IsRewardVideoEnableToShow())
                                        {
                                            // When no reward video is ready: if the last ad closed
                                            // within the required interval, the player advances;
                                            // otherwise a message box resets the counter and
                                            // reloads the current stage.
                                            if ((DateTime.Now - CMyGlobalData.GgAdmob_Handler.RewardVideo_dtimeLastClosed).TotalSeconds < CMyGgAdmob.RewardVideo_nLoadAdsIntervalRequirement)
                                            {
                                                CMyGlobalData.GgAdmob_Handler.RewardVideo_nHeuristicClosedCount++;
                                                MyGoToNextStage();
                                            }
                                            else
                                            {
                                                string sTitle = CMyLanguage.GetMsgWithFormat(CMyLanguage.Cm_Sys_Inform);
                                                string sMsg = CMyLanguage.GetMsgWithFormat(CMyLanguage.M123_AdsBonus_CannotLoadAds);
                                                CMyUtils.ShowMsgBox(sMsg, sTitle, false, delegate (int r1, object d1)
                                                {
                                                    CMyGlobalData.GgAdmob_Handler.RewardVideo_nHeuristicClosedCount = 0;
                                                    MyStayCurrentStage();
                                                });
                                            }

                                        }
                                        else
                                        {
                                            // Callbacks are set before the ad is shown. If
                                            // ShowRewardVideoAd returns false, the player advances
                                            // straight away.
                                            CMyGlobalData.GgAdmob_Handler._actcbRewardVideoClosed = _actcbRewardVideoClosed_ForPolyMatchView;
                                            CMyGlobalData.GgAdmob_Handler._actcbRewardVideoRewarded = BizUtils.GgAdmob_FuncCm_RewardVideoRewarded;

                                            bool isCanShow = CMyGlobalData.GgAdmob_Handler.ShowRewardVideoAd();
                                            if (!isCanShow)
                                            {
                                                MyGoToNextStage();
                                            }
                                        }
                                    }
                                }

                            }
                            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
                        });
                    }
                    else
                    {
                        MatchOfflineLoseDialogBody arg = Extensions.CreateGameObjectFromPrefab<MatchOfflineLoseDialogBody>("Prefabs\\MatchOfflineLoseDialogBody");
                        arg.SetData(matchTimeStr, offlineTopTimeStr);
                        MyPanel.Show(arg, DialogBase.AnimationType.SCALE, delegate (int r, object d)
                        {

                            CMyGlobalData.GgAdmob_Handler.BannerTop_Hide();
                            try
                            {
                                // Result 1 reloads the same stage; any other result goes to Home.
                                if (r == 1)
                                {
                                    // Hành vi này là load lại thôi chứ ko phải thu lại cái thang điểm nha
                                    MyStayCurrentStage();
                                }
                                else
                                {
                                    SceneManagerUtils.GotoScene("Home", true, true, null);
                                }
                            }
                            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
                        });
                    }

                }
                else
                {
                    // time show result
                    int nWaitToShowSec = ((StartNewMatch - Presenter.CoreNetwork.ServerTime.Value).TotalSeconds).ToInt32(int.MinValue);

                    MatchResultDialogBody arg = Extensions.CreateGameObjectFromPrefab<MatchResultDialogBody>("Prefabs\\MatchResultDialogBody");
                    arg.SetData(results, _mySeat, nWaitToShowSec);
                    MyPanel.Show(arg, DialogBase.AnimationType.SCALE, delegate (int r, object d)
                    {
                        try
                        {
                            if (r == 3)
                            {

                            }
                        }
                        catch (Exception ex) { ExceptionManager.ProcessException(ex); }
                    });
                }
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }
        /// <summary>
        /// Maps below 14 advance by one (13 goes to 14). Finishing map 14 goes to the Login scene.
        /// </summary>
        void MyGoToNextStage()
        {
            if (_polyMatchData.MapType < 14)
            {
                SceneManagerUtils.GotoScene("Play", true, false, new PolyMatchData() { MatchType = EMatchType.OFFLINE, MapType = _polyMatchData.MapType + 1, TableNo = "__Offline", SmallBlind = 10L });
            }
            else
            {
                SceneManagerUtils.GotoScene("Login", true, true, null);
            }
        }
        /// <summary>
        /// Reloads the same map with fresh offline data, TableNo "__Offline" and SmallBlind 10.
        /// </summary>
        void MyStayCurrentStage()
        {
            SceneManagerUtils.GotoScene("Play", true, false, new PolyMatchData() { MatchType = EMatchType.OFFLINE, MapType = _polyMatchData.MapType, TableNo = "__Offline", SmallBlind = 10L });
        }
        /// <summary>
        /// Runs when a reward video closes. Once the close counter reaches 2, it resets the counter
        /// and replays the stage; below that, it advances.
        /// </summary>
        void _actcbRewardVideoClosed_ForPolyMatchView()
        {
            int nNumberRetryWatchVideo = 2;

            if (CMyGlobalData.GgAdmob_Handler.RewardVideo_nHeuristicClosedCount >= nNumberRetryWatchVideo)
            {
                CMyGlobalData.GgAdmob_Handler.RewardVideo_nHeuristicClosedCount = 0;
                MyStayCurrentStage();
            }
            else
            {
                MyGoToNextStage();
            }
        }


        /// <summary>
        /// Maps the four item types to their request codes; any other value returns null.
        /// </summary>
        private string GetItemType(EMagicItemType Item)
        {
            switch (Item)
            {
                case EMagicItemType.BALLP_SINGLE:
                    return "ILM";
                case EMagicItemType.BLOOD_SINGLE:
                    return "ILP";
                case EMagicItemType.POWER_SINGLE:
                    return "IPW";
                case EMagicItemType.CROSS_SINGLE:
                    return "ICL";

            }
            return null;
        }

        /// <summary>
        /// Starting chips by map: map 0 gives 700, maps 1 to 12 give 1500, maps 13 and 14 give
        /// 2600, and any other value gives 700.
        /// </summary>
        private void ChangeOfflineMoney(int maptype)
        {
            switch (maptype)
            {
                case 0:
                    _myMoney = 700;
                    break;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                    _myMoney = 1500;
                    break;
                case 13:
                case 14:
                    _myMoney = 2600;
                    break;
                default:
                    _myMoney = 700;
                    break;
            }
        }

        #region Onclick

        /// <summary>
        /// Confirms leaving. Result 3 goes Home offline and leaves the seat online; other results
        /// do nothing.
        /// </summary>
        public void OnButtonExitClick()
        {
            if (AppView.HasClick() == false) return;

            MyShowBox arg = Extensions.CreateGameObjectFromPrefab<MyShowBox>("Prefabs\\MyShowBox");
            arg.SetData(true, CMyLanguage.Cm_Sys_Inform, CMyLanguage.GetMsg(CMyLanguage.SP04_PLAY_MESSAGE_EXIT_MATCH), true);
            MyPanel.Show(arg, DialogBase.AnimationType.SCALE, delegate (int r, object d)
            {
                try
                {
                    if (r == 3)
                    {
                        if (_polyMatchData.MatchType == EMatchType.OFFLINE)
                        {
                            SceneManagerUtils.GotoScene("Home", true, true, null);
                        }
                        else
                        {
                            Presenter.LeaveSeat();
                        }
                    }
                }
                catch (Exception ex) { ExceptionManager.ProcessException(ex); }
            });
        }

        /// <summary>
        /// Online only. Switches to the list view and fills each seated player's blood bar from the
        /// table data kept under _TableNo.
        /// </summary>
        public void OnviewButtonClicked()
        {
            if (AppView.HasClick() == false) return;

            if (_polyMatchData.MatchType != EMatchType.OFFLINE)
            {
                ChangStateScen(false);
                ChangStateView(true);
                try
                {
                    PolyDataManager _polyDataManager = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(_TableNo);
                    List<SeatData> seatDataList = _polyDataManager.GetAllSeatData();
                    foreach (SeatData seatData in seatDataList)
                    {
                        // Null entries and negative seat numbers are skipped; every other seat
                        // number indexes ItemPlayerViews directly.
                        if (seatData == null || seatData.SeatNo < 0)
                        {
                            continue;
                        }
                        PolyMatchItemPlayerView playerView = ItemPlayerViews[seatData.SeatNo];
                        playerView.BloodSlider.Max = seatData.MaxBlood;
                        playerView.BloodSlider.Min = 0;
                        // Blood is shown as a fraction. Example: 600 of 1000 gives 0.6.
                        playerView.BloodSlider.value = ((1.0f * seatData.CurrentBlood) / seatData.MaxBlood);
                    }
                }
                catch (Exception ex) { ExceptionManager.ProcessException(ex); }
            }
        }
        /// <summary>
        /// Returns from the list to the play scene, showing Back and hiding Play.
        /// </summary>
        public void OnOKButtonClicked()
        {
            ChangStateScen(true);
            ChangStateView(false);
        }
        /// <summary>
        /// Shows the list view and asks the presenter to leave the seat.
        /// </summary>
        public void OnBackButtonClicked()
        {
            ChangStateScen(false);
            ChangStateView(true);
            Presenter.LeaveSeat();
        }

        void ChangeBackground(int maptype)
        {
            // The texture name embeds the map number. Example: map 3 loads bgPlay3.jpg.
            backgroundtexture.Url = "bgPlay{0}.jpg".FormatWith(maptype);
            backgroundtexture.StartDownload();
        }

        /// <summary>
        /// The play scene is hidden through alpha rather than deactivation, while the list view is
        /// activated or deactivated in the opposite direction.
        /// </summary>
        void ChangStateScen(bool isplay)
        {
            if (isplay)
            {
                WgScenPlay.alpha = 1;

                WglistView.gameObject.SetActive(false);
            }
            else
            {
                WgScenPlay.alpha = 0;
                WglistView.gameObject.SetActive(true);
            }
        }


        /// <summary>
        /// Asks the server to start only when the table reports at least two seated players.
        /// </summary>
        public void OnStartMatchButtonClicked()
        {
            try
            {
                if (AppView.HasClick() == false) return;

                PolyDataManager _polyDataManager = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(_polyMatchData.TableNo);
                int seatCount = _polyDataManager.GetTableSeatCount();
                if (_polyDataManager == null || seatCount < 2)
                {
                    return;
                }

                Presenter.StartMatch();
                Thread.Sleep(300);
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }

        /// <summary>
        /// Signals a timeout for the table number in the scene data.
        /// </summary>
        private void StopMatchForTimeOut()
        {
            SignalManager.GetSignal<MatchTimeoutSignalArgs>().Dispatch(false, new MatchTimeoutSignalArgs() { TableNo = _polyMatchData.TableNo });
        }
        /// <summary>
        /// Takes a seat using the first argument's seat number; empty or null input is ignored.
        /// </summary>
        private void OnTakeseatbuttonClicked(TakeseatEventSignalArgs[] args)
        {
            try
            {
                if (args == null || args.Length <= 0 || args[0] == null)
                {
                    return;
                }
                int nSeatNo = args[0].nSeatNo;
                Presenter.TakeSeat(nSeatNo);
                Thread.Sleep(300);
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }

        /// <summary>
        /// Without results it returns to the Table scene for this room. With results, it shows a
        /// session summary only if at least one match was counted and the chips changed.
        /// </summary>
        public void OnLeaveSeat(bool showResult)
        {
            try
            {
                if (!showResult)
                {
                    RoomData _roomData = new RoomData();
                    _roomData.Set(_polyMatchData.GameType, _polyMatchData.RoomID.ToString(), "Room" + _polyMatchData.RoomID, 5, 50);
                    SceneManagerUtils.GotoScene("Table", true, true, _roomData);
                }
                else
                {
                    // Current chips are captured now, before the delay. Example: starting at 5000
                    // and ending at 5600 after 3 matches shows the dialog after 2000 ms.
                    long soTienHienTai = Presenter.MyProfile.MyTotalChip;
                    if (_tongSoVanDanh > 0 && _soTienBanDau != soTienHienTai)
                    {
                        UnityThread.Run(2000, new object(), () =>
                        {
                            try
                            {

                                PlayResultDialogBody arg = Extensions.CreateGameObjectFromPrefab<PlayResultDialogBody>("Prefabs/PlayResultDialogBody");
                                arg.SetData(_tongSoVanDanh, _soTienBanDau, soTienHienTai);
                                MyPanel.Show(arg, DialogBase.AnimationType.SCALE, delegate (int r, object d)
                                {
                                    try
                                    {
                                        // Result 3 goes to the Table scene unless that scene is
                                        // already current.
                                        if (r == 3 && SceneManagerUtils.CurrentSceneName != "Table")
                                        {
                                            RoomData _roomData = new RoomData();
                                            _roomData.Set(_polyMatchData.GameType, _polyMatchData.RoomID.ToString(), "Room" + _polyMatchData.RoomID, 5, 50);
                                            SceneManagerUtils.GotoScene("Table", true, true, _roomData);
                                        }
                                    }
                                    catch (Exception ex) { ExceptionManager.ProcessException(ex); }
                                });
                            }
                            catch (Exception ex) { ExceptionManager.ProcessException(ex); }

                        });

                    }

                }
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }

        #endregion
        #region Methods set data
        /// <summary>
        /// Online, every player view starts in state -1, the same state SetSeat gives a seat a
        /// player has left.
        /// </summary>
        public void BuildSeat()
        {
            try
            {
                if (_polyMatchData.MatchType != EMatchType.OFFLINE)
                {
                    for (int i = 0; i < ItemPlayerViews.Length; i++)
                    {
                        PolyMatchItemPlayerView playerView = ItemPlayerViews[i];
                        playerView.SetState(-1);
                    }
                }
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }

        /// <summary>
        /// Online only. The action's seat number indexes ItemPlayerViews directly.
        /// </summary>
        private void SetSeat(AbstractGameAction action)
        {
            if (action.TableNo != "__Offline")
            {
                if (action.ActionCode == "B")
                {
                    TakeSeatGameAction _tmpAction = action as TakeSeatGameAction;
                    int seatNo = _tmpAction.SeatNo;
                    ItemPlayerViews[seatNo].SetData(_tmpAction.Data);
                    ItemPlayerViews[seatNo].SetState(_tmpAction.State);
                }
                else if (action.ActionCode == "J")
                {
                    LeaveSeatGameAction _tmpAction = action as LeaveSeatGameAction;
                    int seatNo = _tmpAction.SeatNo;
                    ItemPlayerViews[seatNo].SetState(-1);
                }
            }
        }

        public void ChangeMySeatActive(AbstractGameAction action)
        {
            try
            {
                MySeatGameAction _tmpAction = action as MySeatGameAction;
                // A local variable with the field's name shadows it, so the field is written
                // through this.
                int _mySeat = _tmpAction.MySeatNo;
                this._mySeat = _mySeat;
                MainItemContainer.ActiveSeatNo = _mySeat;
                NGUITools.SetActive(btnStartMatch.gameObject, true);
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }

        /// <summary>
        /// Back and Play are always shown in opposite states.
        /// </summary>
        private void ChangStateView(bool isview)
        {
            NGUITools.SetActive(btnBack.gameObject, !isview);
            NGUITools.SetActive(btnPlay.gameObject, isview);
        }

        /// <summary>
        /// Copies seat prefabs under the root and anchors each copy at a fixed fraction of the
        /// root: 0.776 up from the bottom, with a per-slot left offset. Offline uses two slots,
        /// online uses four.
        /// </summary>
        private void SetupSeats(bool isOffline)
        {
            GameObject uiRootGo = Root.gameObject;
            GameObject seatGo = SeatTemplate.gameObject;
            GameObject seatGoEnemy = SeatTemplateEnemy.gameObject;
            // Templates are hidden so only the copies take part in the layout.
            NGUITools.SetActive(seatGo, false);
            NGUITools.SetActive(seatGoEnemy, false);

            if (isOffline)
            {
                SeatView newSeatView = NGUITools.AddChild(uiRootGo, seatGo).GetComponent<SeatView>();
                newSeatView.Container.leftAnchor.absolute = 0;
                newSeatView.Container.leftAnchor.relative = 0.418750f;
                newSeatView.Container.leftAnchor.target = uiRootGo.transform;
                newSeatView.Container.bottomAnchor.absolute = 0;
                newSeatView.Container.bottomAnchor.relative = 0.776f;
                newSeatView.Container.bottomAnchor.target = uiRootGo.transform;
                newSeatView.transform.GetComponent<MyUIAnchor>().ResetUpdateOnceReposition();
                newSeatView.ActiveSeatNo = 0;
                // Reparenting under the play scene makes the seat share that widget's alpha-based
                // visibility.
                newSeatView.gameObject.transform.SetParent(WgScenPlay.gameObject.transform);

                //kenh dich
                SeatViewEnemy newSeatViewEnemy = NGUITools.AddChild(uiRootGo, seatGoEnemy).GetComponent<SeatViewEnemy>();
                // Rotating the template's third child 180° about Y affects the copies made after
                // this line, so the enemy seat faces the other way.
                seatGoEnemy.transform.GetChild(2).gameObject.transform.rotation = Quaternion.Euler(0, 180, 0);
                newSeatViewEnemy = NGUITools.AddChild(uiRootGo, seatGoEnemy).GetComponent<SeatViewEnemy>();
                newSeatViewEnemy.Container.leftAnchor.absolute = 0;
                newSeatViewEnemy.Container.leftAnchor.relative = 0.652f;
                newSeatViewEnemy.Container.leftAnchor.target = uiRootGo.transform;
                newSeatViewEnemy.Container.bottomAnchor.absolute = 0;
                newSeatViewEnemy.Container.bottomAnchor.relative = 0.776f;
                newSeatViewEnemy.Container.bottomAnchor.target = uiRootGo.transform;
                newSeatViewEnemy.transform.GetComponent<MyUIAnchor>().ResetUpdateOnceReposition();
                newSeatViewEnemy.ActiveSeatNo = 1;
                newSeatViewEnemy.gameObject.transform.SetParent(WgScenPlay.gameObject.transform);
            }
            else
            {
                // Online slot order by left offset: seat 2 at 0.31, seat 0 at 0.41875, seat 1 at
                // 0.652, seat 3 at 0.7615.
                SeatView newSeatView = NGUITools.AddChild(uiRootGo, seatGo).GetComponent<SeatView>();
                newSeatView.Container.leftAnchor.absolute = 0;
                newSeatView.Container.leftAnchor.relative = 0.418750f;
                newSeatView.Container.leftAnchor.target = uiRootGo.transform;
                newSeatView.Container.bottomAnchor.absolute = 0;
                newSeatView.Container.bottomAnchor.relative = 0.776f;
                newSeatView.Container.bottomAnchor.target = uiRootGo.transform;
                newSeatView.transform.GetComponent<MyUIAnchor>().ResetUpdateOnceReposition();
                newSeatView.ActiveSeatNo = 0;
                newSeatView.gameObject.transform.SetParent(WgScenPlay.gameObject.transform);

                //kenh dich
                newSeatView = NGUITools.AddChild(uiRootGo, seatGo).GetComponent<SeatView>();
                newSeatView.Container.leftAnchor.absolute = 0;
                newSeatView.Container.leftAnchor.relative = 0.31f;
                newSeatView.Container.leftAnchor.target = uiRootGo.transform;
                newSeatView.Container.bottomAnchor.absolute = 0;
                newSeatView.Container.bottomAnchor.relative = 0.776f;
                newSeatView.Container.bottomAnchor.target = uiRootGo.transform;
                newSeatView.transform.GetComponent<MyUIAnchor>().ResetUpdateOnceReposition();
                newSeatView.ActiveSeatNo = 2;
                newSeatView.gameObject.transform.SetParent(WgScenPlay.gameObject.transform);

                // The template's third child is rotated here, so seats 1 and 3, which are copied
                // after this line, face the opposite way from seats 0 and 2.
                seatGo.transform.GetChild(2).gameObject.transform.rotation = Quaternion.Euler(0, 180, 0);
                newSeatView = NGUITools.AddChild(uiRootGo, seatGo).GetComponent<SeatView>();
                newSeatView.Container.leftAnchor.absolute = 0;
                newSeatView.Container.leftAnchor.relative = 0.652f;
                newSeatView.Container.leftAnchor.target = uiRootGo.transform;
                newSeatView.Container.bottomAnchor.absolute = 0;
                newSeatView.Container.bottomAnchor.relative = 0.776f;
                newSeatView.Container.bottomAnchor.target = uiRootGo.transform;
                newSeatView.transform.GetComponent<MyUIAnchor>().ResetUpdateOnceReposition();
                newSeatView.ActiveSeatNo = 1;
                newSeatView.gameObject.transform.SetParent(WgScenPlay.gameObject.transform);

                newSeatView = NGUITools.AddChild(uiRootGo, seatGo).GetComponent<SeatView>();
                newSeatView.Container.leftAnchor.absolute = 0;
                newSeatView.Container.leftAnchor.relative = 0.7615f;
                newSeatView.Container.leftAnchor.target = uiRootGo.transform;
                newSeatView.Container.bottomAnchor.absolute = 0;
                newSeatView.Container.bottomAnchor.relative = 0.776f;
                newSeatView.Container.bottomAnchor.target = uiRootGo.transform;
                newSeatView.transform.GetComponent<MyUIAnchor>().ResetUpdateOnceReposition();
                newSeatView.ActiveSeatNo = 3;
            }
        }

        /// <summary>
        /// Each container takes its index as its seat number, and all of them share the attractor
        /// chosen by the main container's active seat.
        /// </summary>
        private void SeatDataItemView()
        {
            for (int i = 0; i < MainItemContainerViews.Length; i++)
            {
                MainItemContainerViews[i].ResetUpdateOnceReposition();
                MainItemContainerViews[i].ActiveSeatNo = i;
                MainItemContainerViews[i].SetAttractor(ParticleAttractors[MainItemContainer.ActiveSeatNo]);
            }
        }
        /// <summary>
        /// Re-initialises every seat container and the main container for a new match.
        /// </summary>
        private void SeatDataItemViewInitNewmatch()
        {
            for (int i = 0; i < MainItemContainerViews.Length; i++)
            {
                MainItemContainerViews[i].Init();
            }
            MainItemContainer.Init();

        }
        #endregion
        #region dead , timer
        /// <summary>
        /// Only this client's own seat sets the died flag; deaths of other seats are ignored.
        /// </summary>
        private void SetIdead(DeadGameAction action)
        {
            if (action.SeatNo == _mySeat)
            {
                _IDied = true;
            }

        }

        /// <summary>
        /// Starts the countdown for the remaining match time. Online, elapsed time is measured
        /// against server time; offline, against the local clock.
        /// </summary>
        private void TimeControllBatDauVan(StartMatchGameAction action)
        {
            try
            {
                if (action == null)
                {
                    return;
                }
                _TableNo = action.TableNo;
                MatchTypeLabel.text = Localization.GetName(action.MatchType);
                double _passingTimeInSecond;
                if (action.TableNo != "__Offline")
                {
                    _passingTimeInSecond = Presenter.CoreNetwork.ServerTime.ToDateTime().Subtract(action.StartMatchTime).TotalSeconds;
                }
                else
                {
                    _passingTimeInSecond = DateTime.Now.Subtract(action.StartMatchTime).TotalSeconds;
                }

                // A match already past its duration gets 1 second, so the first tick reaches zero
                // and fires the timeout. Example: duration 300 with 45 seconds elapsed gives 255.
                if (_passingTimeInSecond > action.MatchDurationInSecond)
                {
                    _remainingTimeInSecond = 1;
                }
                else
                {
                    _remainingTimeInSecond = action.MatchDurationInSecond - _passingTimeInSecond.ToInt64(long.MinValue);

                }
                // Cancelling first clears any earlier countdown before the new 1000 ms repeat
                // starts.
                _timer.Cancel(false);
                _timer.Repeat(1000, OnTimer);
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }

        /// <summary>
        /// Cancels without setting the timer to null, so the next match start can reuse it.
        /// </summary>
        private void TimeControllKetThucVan(EndMatchGameAction action)
        {
            try
            {
                if (_timer != null)
                {
                    _timer.Cancel(false);
                }
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }

        /// <summary>
        /// One tick per second. It sends a pending ping, decrements the remaining time, and either
        /// shows the time or fires the timeout.
        /// </summary>
        private void OnTimer(MyCancellationToken token)
        {
            try
            {
                if (token == null || token.IsCancellationRequested)
                {
                    return;
                }

                // Ping failures are swallowed here, so the countdown continues regardless.
                try
                {
                    if (_polyMatchData.MatchType != EMatchType.OFFLINE)
                    {
                        if (UpdateManualPing_bIsNeedSend == true)
                        {
                            UpdateManualPing_bIsNeedSend = false;
                            Presenter.ManualPingServer(_polyMatchData.GameType, _polyMatchData.RoomID, _polyMatchData.TableID, true);
                        }
                    }
                }
                catch
                {
                }

                _remainingTimeInSecond--;
                // At zero the label reads 00:00, the timeout signal fires, and the tick returns
                // without formatting.
                if (_remainingTimeInSecond <= 0)
                {

                    MatchTimeLabel.text = "00:00";
                    StopMatchTimeOut();
                    return;
                }

                // Splits the seconds into two-digit minutes and seconds. Example: 125 gives 2 and
                // 5, shown as "02:05".
                var minute = _remainingTimeInSecond / 60;
                var seconds = _remainingTimeInSecond - (minute * 60);
                MatchTimeLabel.text = "{0}:{1}".FormatWith(minute.ConvertString().PaddingLeft(2, "0"), seconds.ConvertString().PaddingLeft(2, "0"));
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }


        }

        /// <summary>
        /// Uses the table number from the last start action.
        /// </summary>
        private void StopMatchTimeOut()
        {
            SignalManager.GetSignal<MatchTimeoutSignalArgs>().Dispatch(false, new MatchTimeoutSignalArgs() { TableNo = _TableNo });
        }

        /// <summary>
        /// Plays sounds for this client's own attacks and for the match result.
        /// </summary>
        private void AudioControl(AbstractGameAction AAction)
        {
            if (AAction.ActionCode.Equals("PA"))
            {
                // Attacks caused by other seats play nothing.
                if (AAction.CausedSeatNo != _mySeat)
                {
                    return;
                }
                AttackGameAction _tmpAction = AAction as AttackGameAction;
                // A ratio of 2 plays the special sound; ratios of 5 or more that are divisible by
                // 5 (such as 5, 10 or 15) play the X5 sound; a ratio of 3 plays neither.
                if (_tmpAction.SpecialRatio == 2)
                {
                    AppView.OPenAudio(false, SoundProvider.getcommonSpecialEventMusic());
                }
                else if (_tmpAction.SpecialRatio >= 5 && _tmpAction.SpecialRatio % 5 == 0)
                {
                    AppView.OPenAudio(false, SoundProvider.getcommonSpecialEventX5Music());
                }
                // Background music restarts whenever the game audio source has stopped.
                if (!AppView.GameAudioSource.isPlaying)
                {
                    AppView.OPenAudio(true, SoundProvider.getCommonBackgroundMusic());
                }
            }

            if (AAction.ActionCode.Equals("PX"))
            {
                EndMatchGameAction _tmpAction = AAction as EndMatchGameAction;
                if (_tmpAction == null)
                {
                    return;
                }
                List<MatchResult> Matchresult = _tmpAction.Result;
                // Stops at this client's seat: a positive prize plays the winner music, anything
                // else plays the loser music.
                foreach (MatchResult item in Matchresult)
                {
                    if (item.SeatNo == _mySeat)
                    {
                        if (item.PrizeMoney > 0)
                        {
                            AppView.OPenAudio(true, SoundProvider.getcommonWinnerMusic());
                            break;
                        }
                        else
                        {
                            AppView.OPenAudio(true, SoundProvider.getcommonLoserMusic());
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Static set of match numbers already counted into _tongSoVanDanh. Nothing in this class
        /// clears it, so entries outlive the view.
        /// </summary>
        private static Dictionary<string, string> TongSoVanDanh_dicMatchNos = new Dictionary<string, string>();

        #endregion
    }

}
