/*
 * Drives a Poly match screen. It prepares table state when the scene wakes, sends player actions
 * to the server as network commands, and turns server replies and profile updates into view
 * changes. InitAwake must run first: it stores the match data in _pmd, creates the gameplay
 * manager and starts the shared GameActionProcessor. OnRevealed then opens the table subscription
 * for online matches, and Destroy removes the listeners, subscriptions and processor registration.
 * Seat requests go through a chip check before being sent, and a successful take-seat reply
 * records _mySeat. Kick detection watches the public user data and leaves the seat once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.unity.app;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.common.model;
using com.melnezo.garvibex.unity.widgets.dialog;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.play.signal;
using dorlavex.share;
using com.melnezo.garvibex.core.client.network.subscription;
using com.melnezo.garvibex.unity.widgets;

namespace com.melnezo.garvibex.unity.play
{
    public class PolyMatchPresenter : UICommandPresenter<PolyMatchView>
    {
        public static DateTime severtime;
        public PolyMatchPresenter()
        {
            _screen = EScreen.COMPONENT;
        }

        /// <summary>
        /// Gets/Sets the OnBotTerminated event that is triggered when this match was terminated.
        /// </summary>
        public Action<LeaveReason, string> OnBotTerminated { get; set; }

        // Screen resolution
        private int _screenWidth = 0;
        private int _screenHeight = 0;

        /// <summary>
        /// Created in InitAwake for the table; Destroy reads the table number back through its data
        /// manager to unregister it.
        /// </summary>
        private PolyGamePlayManager _gamePlayManager;
        /// <summary>
        /// Built with the presenter but initialised only in OnRevealed for non-offline matches,
        /// then flushed right after.
        /// </summary>
        private PolySubscriptionDataProcessor _subscriptionDataProcessor = new PolySubscriptionDataProcessor(typeof(PolySubscriptionDataProcessor).Name);

        private readonly MatchOfflineController _matchOfflineController = new MatchOfflineController();

        PolyMatchData _pmd;
        string _severName;
        /// <summary>
        /// -1 means this client holds no seat. InitAwake sets it, a successful take-seat reply
        /// overwrites it, and CanTakeSeat refuses while it is 0 or more.
        /// </summary>
        int _mySeat;
        private LeaveReason _myLeaveReason = LeaveReason.UNKNOWN;
        /// <summary>
        /// Makes OnKicked act only once per presenter; nothing in this class resets it.
        /// </summary>
        bool hasKicked = false;

        public override void InitAwake(object sceneData)
        {
            try
            {
                // A null scene returns before base.InitAwake runs, while a scene that is not
                // PolyMatchData returns after it with nothing else set up.
                if (sceneData == null)
                    return;
                base.InitAwake(sceneData);

                _pmd = sceneData as PolyMatchData;
                if (_pmd == null)
                    return;

                // Removing before adding keeps a single subscription even when InitAwake runs more
                // than once on the same presenter.
                SignalManager.GetSignal<RequestLeaveSignalArgs>().RemoveListener(OnRequestLeaveSignalArgs);
                SignalManager.GetSignal<RequestLeaveSignalArgs>().AddListener(OnRequestLeaveSignalArgs);
                if (MyProfile != null)
                {
                    MyProfile.PublicUser.OnBatchedDataChanged -= OnPublicUserBatchedDataChanged;
                    MyProfile.PublicUser.OnBatchedDataChanged += OnPublicUserBatchedDataChanged;
                }

                _severName = CMyGlobalData.LoginOk_ServerCode;
                _gamePlayManager = new PolyGamePlayManager(_pmd.TableNo);
                _myLeaveReason = LeaveReason.UNKNOWN;
                _mySeat = -1;
                // Started here and stopped in Destroy, with IsMultiThreadModel passed through.
                GameActionProcessor.INSTANCE.Start(IsMultiThreadModel);
                
            }
            catch (Exception ex)
            {
                // A failed start is reported through OnBotTerminated with reason UNKNOWN before
                // the exception goes to ExceptionManager.
                if (OnBotTerminated != null)
                {
                    OnBotTerminated(LeaveReason.UNKNOWN, "exception in InitAwake: " + ex.Message);
                }

                ExceptionManager.ProcessException(ex);
            }

        }
        public override void Destroy()
        {
            try
            {
                SignalManager.GetSignal<RequestLeaveSignalArgs>().RemoveListener(OnRequestLeaveSignalArgs);
                if (MyProfile != null)
                {
                    MyProfile.PublicUser.OnBatchedDataChanged -= OnPublicUserBatchedDataChanged;
                }
                _subscriptionDataProcessor.Destroy();
                _matchOfflineController.Destroy();

                // The table number comes from the data manager of the gameplay manager that
                // InitAwake created for _pmd.TableNo.
                GameActionProcessor.INSTANCE.Unregister(_gamePlayManager.GetCurrentDataManager<PolyDataManager>().TableNo);
                GameActionProcessor.INSTANCE.Stop(false);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            // Outside the try so the base cleanup runs even when a step above throws.
            base.Destroy();
        }
     

        public override void OnRevealed(object sceneData)
        {
            base.OnRevealed(sceneData);
            
            try
            {
                PolyMatchData pmd = sceneData as PolyMatchData;
                // The match type is read from the scene data passed here, but the subscription
                // uses the _pmd stored by InitAwake. Offline matches skip the subscription
                // entirely.
                if (pmd.MatchType == EMatchType.OFFLINE)
                {
                }
                else
                {
                    _subscriptionDataProcessor.Init(CoreNetwork, _pmd.TableNo, _pmd.GameType, _pmd.ServerID, _severName, _pmd.RoomID, _pmd.TableID, MyProfile.MyAccountCode);
                   
                    // Flushed straight after Init, on every reveal of an online match.
                    FlushMyTable();
                                       
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        public void StartMatchOffline(int TimeWait,string AccName)
        {
            // TimeWait is in milliseconds. The continuation runs as a task rather than on the
            // Unity thread, waits a further 200 ms, then initialises the offline controller and
            // starts an offline match on _pmd's table and map.
            System.Threading.Tasks.Task.Delay(TimeWait).ContinueWith(t =>
            {
                System.Threading.Thread.Sleep(200);
                _matchOfflineController.Init();
           
                _matchOfflineController.StartMatch(_pmd.TableNo, EMatchType.OFFLINE, _pmd.MapType, AccName);
            });
        }
        private void AddGameAction(AbstractGameAction action)
        {  
            // Queues the action on the shared GameActionProcessor, the same processor the seat
            // views read their data managers from.
            GameActionProcessor.INSTANCE.Put(action);
        }

        private void FlushMyTable()
        {
            _subscriptionDataProcessor.Flush();
        }

        internal void ReplayOfflineMatch(string tableNo, EMatchType matchType, int mapType)
        {
        }

        public int GetWidth()
        {
            return _screenWidth;
        }
        public int GetHeight()
        {
            return _screenHeight;
        }
        public void SetScreenSize(int width, int height)
        {
            _screenWidth = width;
            _screenHeight = height;
        }

        public void ManualPingServer(EGameType gameType, byte roomID, byte tableID, bool autoFlag)
        {
            try
            {
                // The command is built without the game, room, table or auto arguments; its reply
                // goes to OnResponsed.
                ManualPingServerCommand command = new ManualPingServerCommand();
                CoreNetwork.Execute<ManualPingServerCommand>(command, OnResponsed);
       
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        public void SendAttAck(EGameType gameType, int actionID, byte roomID, byte tableID, string matchNo, bool autoFlag, bool isCrossAttack, int hashCheck, byte[] newMap)
        {
            try
            {
                // Every argument is passed into the command as given, including the hash check and
                // the new map bytes.
                AttackCommand command = new AttackCommand(gameType, actionID, roomID, tableID, autoFlag, isCrossAttack, matchNo, hashCheck, newMap);
                CoreNetwork.Execute<AttackCommand>(command, OnResponsed);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public void SendReshuffle(EGameType gameType, int actionID, byte roomID, byte tableID, string matchNo, bool autoFlag, int hashCheck, byte[] newMap)
        {

            try
            {
                // Same path as SendAttAck minus the cross-attack flag, with the reply handled by
                // OnResponsed.
                ReshuffleCommand command = new ReshuffleCommand(gameType, actionID, roomID, tableID, autoFlag, matchNo, hashCheck, newMap);

                CoreNetwork.Execute<ReshuffleCommand>(command, OnResponsed);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        public void SendMagicItem(EGameType gameType, int actionID, byte roomID, byte tableID, string matchNo, bool autoFlag, string itemType)
        {
            try
            {
                MagicItemCommand command = new MagicItemCommand(gameType, actionID, roomID, tableID, autoFlag, matchNo, itemType);
                CoreNetwork.Execute<MagicItemCommand>(command, OnResponsed);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        /// <summary>
        /// Shared reply handler for ping, attack, reshuffle and magic-item commands. Only attack
        /// replies get past the type check, and a nonzero resultCode is only logged, with no retry
        /// or view change.
        /// </summary>
        private void OnResponsed(int resultCode, string errorCode, core.client.network.CommandBase originalCommand, System.Collections.Generic.IDictionary<short, object> responseData)
        {
            try
            {
                IDictionary<string, object> debuggData = this.CoreNetwork.NetworkService.NetworkEngine.GetDebugData();

                AttackCommand command = originalCommand as AttackCommand;
                if (command == null)
                    return;
                if (resultCode != 0)
                {
                    LogManager.LogError("Send Command failed with resultCode={0}, errorCode={1}", resultCode, errorCode);
                }

            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        #region PUBLIC_USER




        private void OnPublicUserBatchedDataChanged(Subscription subMe, Dictionary<short, Subscription.ValuePair> data, bool isInitialData)
        {
            try
            {
                if (data == null)
                    return;

                // Only a change to the TABLE_ME entry matters, and the initial batch is skipped,
                // so only later updates can lead to a kick.
                if (data.ContainsKey(common.data.UserPublicInfoSubscription.TABLE_ME) == true)
                { 
                    if (isInitialData == true)
                        return;

                    string tableNo = Definition.GetTableNo(_pmd.GameType, _pmd.RoomID, _pmd.TableID);

                    // If the public profile no longer lists this table, the client is treated as
                    // removed from it.
                    if (MyProfile.PublicUser.IsMyTable(tableNo) == false)
                    {
                        OnKicked();
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        private void OnKicked()
        {
            try
            {
                if (hasKicked == true)
                    return;

                // Set before the view call, so later profile updates cannot trigger a second
                // leave.
                hasKicked = true;
                if (HasView == true)
                {
                    RunOnUnityThread(() =>
                    {
                        // true marks a forced leave, unlike the false passed after a requested
                        // LeaveSeat succeeds.
                        View.OnLeaveSeat(true);
                    });
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }




        #endregion
        #region ROOM_PARA
        private void OnRequestLeaveSignalArgs(RequestLeaveSignalArgs[] obj)
        {
        }
        #endregion
        /// <summary>
        /// Calls to this method are compiled in only when the DEBUG symbol is defined.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        void PrintPlayDebug(string title)
        {
        }

        #region MATCH
        public void StartMatch()
        {
        
            try
            {
                // Sends the seat held in _mySeat, which is still -1 if no take-seat reply has
                // succeeded; the reply handler does nothing with the result.
                BatDauVanCommand command = new BatDauVanCommand(_pmd.GameType, _pmd.RoomID, _pmd.TableID, _mySeat, false, null, null);
                this.CoreNetwork.Execute<BatDauVanCommand>(command, OnStartMatchResponsed);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        private void OnStartMatchResponsed(int resultCode, string errorCode, core.client.network.CommandBase originalCommand, System.Collections.Generic.IDictionary<short, object> responseData)
        {
            try
            {
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        #endregion
        #region SEAT
        public void TakeSeat(int seatNo)
        {
             
            try
            {
                // The command is sent only when the check calls back with Yes; a refusal shows its
                // own message and the callback never runs.
                CanTakeSeat(seatNo, (result) =>
                {
                    try
                    {
                        if (result != DialogResult.Yes)
                            return;
                        // The seat number is narrowed to short for the command, and the table
                        // password comes from the match data.
                        TakeSeatCommand command = new TakeSeatCommand(_pmd.GameType, _pmd.RoomID, _pmd.TableID, _pmd.TablePassword, (short)seatNo, -1, true);
                        this.CoreNetwork.Execute<TakeSeatCommand>(command, OnTakeSeatResponsed);
                    }
                    catch (Exception ex)
                    {
                        ExceptionManager.ProcessException(ex);
                    }
                });
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        /// <summary>
        /// A second chip check: it compares available chips with the minimum from
        /// Definition.GetMinMoneyToJoinTable and calls back Yes when they suffice. When chips fall
        /// short, it refreshes _mySeat from the table's data manager before choosing a message.
        /// </summary>
        void CanTakeSeat_20181222(int seatNo, System.Action<DialogResult> callback) {
            try
            {
                if (callback == null)
                    return;


                long myMoney = MyProfile.MyAvailableChip;
                long bb = _pmd.SmallBlind;
                long minMoney = Definition.GetMinMoneyToJoinTable(_pmd.GameType, bb);
                if (myMoney < minMoney)
                {
                    PolyDataManager dataManager = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(_pmd.TableNo);
                    _mySeat = dataManager.MySeatNo;
                    if (HasView == true)
                    {
                        // -1 from the data manager means no seat, so the message states the
                        // required and held chips; otherwise the already-seated message is shown.
                        if (_mySeat == -1)
                        {
                            RunOnUnityThread(() =>
                            {
                                AppView.MyShowTextBox(false, null, CMyLanguage.GetMsgWithFormat(CMyLanguage.SP03_PLAY_MESSAGE_ERROR_TABLE_JOIN_UNQUALIFIED, minMoney, myMoney));
                            });
                        }
                        else
                        {
                            AppView.MyShowTextBox(false, null, CMyLanguage.GetMsg(CMyLanguage.SP06_PLAY_MESSAGE_TAKED_SEAT));
                        }
                    }

                    return;
                }

                callback(DialogResult.Yes);

            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        private void CanTakeSeat(int seatNo, System.Action<DialogResult> callback)
        {

            try
            {
                if (callback == null)
                    return;
                long totalChip = MyProfile.MyTotalChip;
                long bb = _pmd.SmallBlind;

                // The required stake is 100 times the small blind: with SmallBlind 50 that is
                // 5,000.
                long minMoney = bb*100;
                // A held seat blocks a second take before any chip check.
                if (_mySeat >= 0)
                {
                    AppView.MyShowTextBox(false, null, CMyLanguage.GetMsg(CMyLanguage.SP06_PLAY_MESSAGE_TAKED_SEAT));
                    return;
                }

                // Total chips below the minimum show a message with both numbers.
                if (totalChip < minMoney)
                {
                    AppView.MyShowTextBox(false, null, CMyLanguage.GetMsgWithFormat(CMyLanguage.SP03_PLAY_MESSAGE_ERROR_TABLE_JOIN_UNQUALIFIED, minMoney, totalChip));
                    return;
                }

                // Available chips must also reach the minimum. With 6,000 total but 4,000
                // available, no message appears and the callback is not called, so TakeSeat sends
                // nothing.
                if (MyProfile.MyAvailableChip >= minMoney)
                {
                    callback(DialogResult.Yes);
                }

            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        private void OnTakeSeatResponsed(int resultCode, string errorCode, core.client.network.CommandBase originalCommand, System.Collections.Generic.IDictionary<short, object> responseData)
        {
            try
            {
                TakeSeatCommand command = originalCommand as TakeSeatCommand;
                // On success the seat number is taken from the original command, not from
                // responseData.
                if (resultCode == 0)
                {
                    _mySeat = command.SeatNo;
                }
                else
                {
                    AppView.MyShowTextBox(false, null, CMyLanguage.GetMsg(CMyLanguage.SP02_PLAY_MESSAGE_ERROR_TAKE_SEAT_UNKNOWN));
                    return;
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        #endregion
        #region LEAVE
        public void LeaveSeat()
        {
            try
            {
                LeaveSeatCommand command = new LeaveSeatCommand(_pmd.GameType, _pmd.RoomID, _pmd.TableID);
                this.CoreNetwork.Execute<LeaveSeatCommand>(command, OnLeaveSeatResponsed);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        private void OnLeaveSeatResponsed(int resultCode, string errorCode, core.client.network.CommandBase originalCommand, System.Collections.Generic.IDictionary<short, object> responseData)
        {
            try
            {
                // On success the view is told of a voluntary leave on the Unity thread; on failure
                // only a message is shown.
                if (resultCode == 0)
                {
                    RunOnUnityThread(() =>
                    {
                        View.OnLeaveSeat(false);
                    });
                }
                else
                {
                    AppView.MyShowTextBox(false, null, CMyLanguage.GetMsg(CMyLanguage.SP01_PLAY_MESSAGE_LEAVE_REGISTRATION_FAILED));
                    return;
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        #endregion
    }
}
