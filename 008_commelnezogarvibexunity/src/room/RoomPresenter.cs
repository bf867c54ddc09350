/*
 * Drives the room-list screen: it asks the server for rooms, changes the password, and claims
 * ad-linked gold bonuses after a minimum wait, passing each successful server reply to RoomView on
 * the Unity thread. While alive it also listens to batched changes on the player's public user
 * data, subscribing in InitAwake and unsubscribing in Destroy, and jumps into the Play scene when
 * table information arrives for a table the player already has. Every server handler first checks
 * that the reply belongs to the expected command type; those carrying data read it from the first
 * custom response slot.
 */
namespace com.melnezo.garvibex.unity.room
{
    using System;
    using com.melnezo.garvibex.core.client.network;
    using com.melnezo.garvibex.core.share;
    using com.melnezo.garvibex.unity.common.model;
    using com.melnezo.garvibex.unity.play;
    using com.melnezo.garvibex.unity.room.command;
    using DraviNex.ClientUnity.CmLib;
    using dorlavex.share;
    using System.Collections.Generic;
    using com.melnezo.garvibex.core.client.network.subscription;

    using com.melnezo.garvibex.unity.common;


    using com.melnezo.garvibex.core.client.unity;
    using com.melnezo.garvibex.unity.common.command;
    using com.melnezo.garvibex.unity.app;

    public class RoomPresenter : UICommandPresenter<RoomView>
    {
        public RoomPresenter()
        {
            this._screen = EScreen.LOBBY;
        }

        public override void InitAwake(object sceneData)
        {
            base.InitAwake(sceneData);
            if (MyProfile != null)
            {
                // Removing the handler before adding it keeps a single subscription if InitAwake
                // runs more than once.
                MyProfile.PublicUser.OnBatchedDataChanged -= OnPublicUserBatchDataChanged;
                MyProfile.PublicUser.OnBatchedDataChanged += OnPublicUserBatchDataChanged;
            }
        }

        public override void Destroy()
        {
            try
            {
                if (MyProfile != null)
                {
                    MyProfile.PublicUser.OnBatchedDataChanged
                        -= OnPublicUserBatchDataChanged;
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
            // Runs after the catch, so base cleanup happens even when unsubscribing throws.
            base.Destroy();
        }

        private static Action jf;
        /// <summary>
        /// Important: When user in RoomScene but not enter PlayScene and the table info changes, the Play scene is opened for that table
        /// </summary>
        private void OnPublicUserBatchDataChanged(Subscription subMe, Dictionary<short, Subscription.ValuePair> data, bool isInitialData)
        {
            try
            {
                // Changes arriving when no view is attached are ignored.
                if (!HasView)
                    return;

                // Reacts only to batches that include table info, and not while the Play scene is
                // already current.
                if (data.ContainsKey((short)EOTPublicUser.TABLE_INFO) && SceneManagerUtils.CurrentSceneName != "Play")
                {
                    Definition.TableNoInfo oldInfo = MyProfile.PublicUser.GetMyTables();
                    // With no table returned by GetMyTables the player stays on the room screen.
                    if (oldInfo != null)
                    {
                            // The scene change is queued onto the Unity thread; oldInfo is
                            // captured by the lambda.
                            RunOnUnityThread(() =>
                            {
                                // Play replaces the current scene rather than overlaying it; the
                                // table number is derived from game type, room ID and table
                                // sequence.
                                SceneManagerUtils.GotoScene("Play", history: true, overlay: false, sceneData: new PolyMatchData
                                {
                                    MatchType = EMatchType.FREE_FOR_ALL,
                                    RoomID = oldInfo.RoomID,
                                    TableID = oldInfo.TableSequence,
                                    GameType = oldInfo.GameType,
                                    MapType = 1,
                                    TableNo = Definition.GetTableNo(oldInfo.GameType, oldInfo.RoomID, oldInfo.TableSequence),
                                    SmallBlind = oldInfo.SmallBill,
                                    TableOption = oldInfo.TableOption,
                                    TablePassword = oldInfo.Tablepass
                                });
                            });
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }


        public void GetListRoom()
        {
            try
            {
                // Asks for the POLYLINE room list with room ID 0; the reply goes to
                // OnGetRoomResponsed.
                RoomCommand command = new RoomCommand(dorlavex.share.EGameType.POLYLINE, 0);
                base.CoreNetwork.Execute<RoomCommand>(command, new OnServerResponseHandler(this.OnGetRoomResponsed));
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        public void GetGift()
        {
            try
            {
                // Minutes between the server's current time and MyProfile.MyTimeBonus.
                double WaitedTime = (base.CoreNetwork.ServerTime.Value - MyProfile.MyTimeBonus).TotalMinutes;
                // Under 2.2 minutes the player only gets a message with the minutes left instead
                // of a claim.
                if (WaitedTime < 2.2)
                {
                    RunOnUnityThread(() =>
                        {
                            // Truncated whole minutes: 0.5 waited gives 0 and shows 2, while 1.5
                            // gives 1 and 2.1 gives 2, both showing 1, since the shown value never
                            // drops below 1.
                            int iWaitedTime = (int)WaitedTime;
                            AppView.MyShowTextBox(true, CMyLanguage.Cm_Sys_Inform
                                , CMyLanguage.GetMsgWithFormat(CMyLanguage.SR07_ROOM_MESSAGE_GOLD_FREE_TIME
                                    , (2 - (iWaitedTime) > 1)
                                        ? 2 - (iWaitedTime) : 1));
                        });
                }
                else
                {
                    #region admobs sdk
                    bool RunAdmob = true;
                    if (RunAdmob)
                    {
                        // If ClaimGold returns false, the reward-video path is started instead,
                        // and its reward callback tries the claim again.
                        bool bCan = BizUtils.GgAdmob_GetAdBonus_ClaimGold(base.CoreNetwork
                        , new OnServerResponseHandler(this.OnGetAdBonusResponsed)
                        );
                        if (!bCan)
                        {
                            BizUtils.GgAdmob_GetAdBonus_CheckAndShowVideo(null
                                , this.actcbRewardVideoRewarded_ForSceneRoomList
                                );
                        }
                    }
                    #endregion

                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }
        /// <summary>
        /// Passed to GgAdmob_GetAdBonus_CheckAndShowVideo as the reward callback; it forwards the
        /// type and amount to BizUtils and then requests the gold claim with the same response
        /// handler GetGift uses, ignoring whether that claim call returns false.
        /// </summary>
        private void actcbRewardVideoRewarded_ForSceneRoomList(string strType, double dblAmount)
        {
            try
            {
                BizUtils.GgAdmob_FuncCm_RewardVideoRewarded(strType, dblAmount);
                BizUtils.GgAdmob_GetAdBonus_ClaimGold(base.CoreNetwork
                        , new OnServerResponseHandler(this.OnGetAdBonusResponsed)
                        );
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public void ChangePassWord(string OldPass, string NewPass)
        {
            try
            {
                // Sends old and new passwords in one command; the reply goes to
                // OnChangePassResponsed.
                ChangePassCommand command = new ChangePassCommand(OldPass, NewPass);
                base.CoreNetwork.Execute<ChangePassCommand>(command, new OnServerResponseHandler(this.OnChangePassResponsed));
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }        
        }

        private void OnChangePassResponsed(int resultCode, string errorCode, CommandBase originalCommand, IDictionary<short, object> responseData)
        {
            try
            {
                ChangePassCommand command = originalCommand as ChangePassCommand;
                if (command == null)
                    return;

                // Any nonzero result shows a fixed failure message; errorCode is not shown to the
                // player.
                if (resultCode == 0)
                {
                    RunOnUnityThread(() =>
                    {
                        View.OnChangePassResponsedSuccess();
                    });
                }
                else
                {
                    RunOnUnityThread(() =>
                    {
                        AppView.MyShowTextBox(false, null, "Change Password Failed");
                    });
                }
            }
            catch(Exception e)
            {
                ExceptionManager.ProcessException(e);
            }        
        }

        private void OnGetGiftResponsed(int resultCode, string errorCode, CommandBase originalCommand, IDictionary<short, object> responseData)
        {
            try
            {
                GetGiftCommand command = originalCommand as GetGiftCommand;
                if (command == null)
                    return;

                if (resultCode == 0)
                {
                    short num = (short)NetworkConstants.RESPONSE_START_CUSTOM_INDEX;                   
                    long nGoldGift = responseData.MyTryGetValue(num++).MyToInt64();

                    RunOnUnityThread(() =>
                    {
                        View.OnGetGiftResponsedSuccess(nGoldGift);
                    });
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }        
        }
        public void OnGetAdBonusResponsed(int resultCode, string errorCode, CommandBase originalCommand, IDictionary<short, object> responseData)
        {
            try
            {
                common.command.GetAdBonusCommand command = originalCommand as common.command.GetAdBonusCommand;
                if (command == null)
                    return;

                // Zero means success; other results change nothing on screen or in storage.
                if (resultCode == 0)
                {
                    short num = (short)NetworkConstants.RESPONSE_START_CUSTOM_INDEX;
                    long nGoldAdBonus = responseData.MyTryGetValue(num++).MyToInt64();

                    RunOnUnityThread(() =>
                    {
                        View.OnGetAdBonusResponsedSuccess(nGoldAdBonus);
                    });
                    // The stored accumulated-chip counter is reset on the calling thread rather
                    // than inside the queued lambda, and only after a successful claim.
                    LocalStorage.SetInt32("LSto_GgAdmob_BonusAccumChip",0);
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        private void OnGetRoomResponsed(int resultCode, string errorCode, CommandBase originalCommand, IDictionary<short, object> responseData)
        {
            try
            {
                RoomCommand command = originalCommand as RoomCommand;
                if (command == null)
                    return;

                if (resultCode == 0)
                {
                    // Rooms come as a list of strings in the first custom slot; the index is
                    // advanced but no later slot is read.
                    short num = (short) NetworkConstants.RESPONSE_START_CUSTOM_INDEX;
                    object varRooms = null;
                    short num2 = num;
                    num = (short) (num2 + 1);
                    responseData.TryGetValue(num2, out varRooms);
                    // A missing slot yields a null list for the view, while a value of another
                    // type throws here and is logged by the catch.
                    List<string> listRooms = (List<string>)varRooms;
                    RunOnUnityThread(() =>
                    {
                        View.OnGetRoomResponsedSuccess(listRooms);
                    });
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        private void CommandActionSignaled(core.client.network.signal.ServerErrorSignalArgs[] args)
        {
            LogManager.LogError("args:{0}", args[0]);
        }
    }
}
