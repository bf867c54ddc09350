/*
 * Drives the lobby's table screen. It sends table-list, create, join, password-change and ad-bonus
 * requests through CoreNetwork and turns each response into a call on the TableView. Each response
 * handler first checks that the echoed command has the expected type. It then reads values
 * starting at NetworkConstants.RESPONSE_START_CUSTOM_INDEX and passes view updates through
 * RunOnUnityThread. Creating a table is a two-step chain: a successful create response immediately
 * issues a join for the new table.
 */
using System;
using System.Collections.Generic;

using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.common.command;
using com.melnezo.garvibex.unity.common.data;
using com.melnezo.garvibex.unity.common.model;
using com.melnezo.garvibex.unity.room;
using com.melnezo.garvibex.unity.table.command;

using dorlavex.share;


using com.melnezo.garvibex.unity.app;
using com.melnezo.garvibex.core.share.extensions;

using DraviNex.ClientUnity.CmLib;



namespace com.melnezo.garvibex.unity.table
{
    public class TablePresenter : UICommandPresenter<TableView>
    {
        /// <summary>
        /// Reason passed to View.OnCreateTableError; OnCreatedTable only ever reports Unknown.
        /// </summary>
        public enum ECreateTableError
        {
            Unknown = 0,
            Unqualified = 1
        }

        /// <summary>
        /// Reason passed to View.OnJoinTableError; OnJoinedTable maps server codes C620, C630 and
        /// C535 to the last three values and anything else to Unknown.
        /// </summary>
        public enum EJoinTableError
        {
            Unknown = 0,
            Unqualified = 1,
            SameIp = 2,
            InvalidPassword = 3
        }

        private byte _roomID;
        /// <summary>
        /// Starts as POLYLINE; GetListTable requests POLYLINE tables without reading this field.
        /// </summary>
        private EGameType _gameType = EGameType.POLYLINE;
        public RoomData _RomData;

        private PlayTableSubscription _subsPlayTable;

        public TablePresenter()
            : base()
        {
            // Marks this presenter as belonging to the lobby screen.
            _screen = EScreen.LOBBY;
        }

        public override void InitAwake(object sceneData)
        {
            try
            {
                // If sceneData is not a RoomData, reading RoomId on the next line throws. The
                // catch reports it and base.InitAwake is skipped.
                _RomData = sceneData as RoomData;

                _roomID = _RomData.RoomId.ToByte(255);

                base.InitAwake(sceneData);
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }


        #region _mnA30U05.Cs ====================================================================== mnA30U05.Cs ======

        // 무료 충전
        public void GetGift()
        {
            try
            {
                // Minutes since the last time bonus, measured against server time rather than the
                // device clock.
                var WaitedTime = (CoreNetwork.ServerTime.Value - MyProfile.MyTimeBonus).TotalMinutes;
                // Under 2.2 minutes the bonus is refused with a message giving the minutes left.
                // Waiting 0.5 gives Wait 0 and shows 2, and waiting 1.7 gives Wait 1 and shows 1.
                // Waiting 2.1 gives Wait 2, where the result 0 is raised to the floor of 1.
                if (WaitedTime < 2.2)
                {
                    RunOnUnityThread(() =>
                    {
                        int Wait = (int)WaitedTime;
                        AppView.MyShowTextBox(true, CMyLanguage.Cm_Sys_Inform, CMyLanguage.GetMsgWithFormat(CMyLanguage.ST12_TABLE_MESSAGE_GOLD_FREE_TIME, 2 - Wait > 1 ? 2 - Wait : 1));
                    });
                    return;
                }

                var bGgRewardAd = true;
                if (bGgRewardAd)
                {
                    // When ClaimGold returns true, the reply goes to OnGetAdBonusResponsed. When
                    // it returns false, a rewarded video is shown and the claim is repeated from
                    // the reward callback.
                    var isSend = BizUtils.GgAdmob_GetAdBonus_ClaimGold(CoreNetwork, OnGetAdBonusResponsed);
                    if (isSend == false)
                    {
                        // 보상형 광고를 보여주고, 시청 완료되면, '보상금 요청' 처리.
                        BizUtils.GgAdmob_GetAdBonus_CheckAndShowVideo(null, actcbRewardVideoRewarded_ForSceneTableList);
                    }
                }
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }
        /// <summary>
        /// Reward callback for the video shown by GetGift. It records the reward through BizUtils,
        /// then makes the same ClaimGold call, this time ignoring its return value.
        /// </summary>
        private void actcbRewardVideoRewarded_ForSceneTableList(string strType, double dblAmount)
        {
            try
            {
                BizUtils.GgAdmob_FuncCm_RewardVideoRewarded(strType, dblAmount);

                BizUtils.GgAdmob_GetAdBonus_ClaimGold(CoreNetwork, OnGetAdBonusResponsed);
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }
        /// <summary>
        /// Reads the gold amount from the first custom response slot and passes it to the view;
        /// non-zero result codes produce no view call.
        /// </summary>
        private void OnGetGiftResponsed(int resultCode, string errorCode, CommandBase originalCommand, IDictionary<short, object> responseData)
        {
            try
            {
                var cmdGetGift = originalCommand as GetGiftCommand;
                if (cmdGetGift == null)
                {
                    return;
                }

                if (resultCode == 0)
                {
                    var nIndex = NetworkConstants.RESPONSE_START_CUSTOM_INDEX;
                    var bnGold = responseData.MyTryGetValue(nIndex++).MyToInt64();

                    RunOnUnityThread(() =>
                    {
                        View.OnGetGiftResponsedSuccess(bnGold);
                    });
                    return;
                }
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }

        public void OnGetAdBonusResponsed(int resultCode, string errorCode, CommandBase originalCommand, IDictionary<short, object> responseData)
        {
            try
            {
                var cmdGetAdBonus = originalCommand as GetAdBonusCommand;
                if (cmdGetAdBonus == null)
                { 
                    return; 
                }


                // Only success is handled; on failure no view call is made and the locally stored
                // ad bonus is kept.
                if (resultCode == 0)
                {
                    var nIndex = NetworkConstants.RESPONSE_START_CUSTOM_INDEX;
                    // The granted gold sits in the first custom slot; the view gets it first, then
                    // the local accumulated bonus is reset.
                    var nGoldAdBonus = responseData.MyTryGetValue(nIndex++).MyToInt64();

                    RunOnUnityThread(() =>
                    {
                        View.OnGetAdBonusResponsedSuccess(nGoldAdBonus);
                    });

                    // 로컬 저장된 광고 시청보상금 초기화
                    LocalStorage.SetInt32("LSto_GgAdmob_BonusAccumChip", 0, true);
                    return;
                }
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }
        #endregion



        #region _mnA40U05.Cs =============================================================== mnA40U05.Cs ======
        // 테이블 리스트 조회
        public void GetListTable(int RoomID )
        {
            try
            {
                // The list request always uses POLYLINE and narrows RoomID to a byte; _gameType
                // and _roomID are not consulted.
                TableCommand request = new TableCommand(EGameType.POLYLINE, (byte)RoomID);

                CoreNetwork.Execute(request, OnGetTableResponsed);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }


        private void OnGetTableResponsed(int resultCode, string errorCode, CommandBase originalCommand, IDictionary<short, object> responseData)
        {
            try
            {
                var cmdGetUserProfile = originalCommand as TableCommand;
                if (cmdGetUserProfile == null)
                { return; }


                if (resultCode == 0)
                {
                    int nIndex = NetworkConstants.RESPONSE_START_CUSTOM_INDEX;

                    // Slots are read in order: the first holds a string, the second the table list
                    // as a List<string>.
                    var listInfo = responseData.GetString((short)nIndex++);

                    object tmpObj;
                    // If the second slot is missing, tmpObj stays null and the view receives null.
                    // A value of any other type makes the cast throw into the catch.
                    responseData.TryGetValue((short)nIndex++, out tmpObj);
                    var listTable = (List<string>)tmpObj;

                    RunOnUnityThread(() =>
                    {
                        View.OnGetTableResponsedSuccess(listTable);
                    });
                    return;
                }
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }

        #endregion

        public void CreateTable(EGameType gameType, byte roomID, int blindMoney, string password, byte maxPlayers, byte turnTime, string options )
        {
            try
            {
                // The reply goes to OnCreatedTable, which joins the new table on success.
                CoreNetwork.Execute(new CreateTableCommand( gameType, roomID, blindMoney, password, maxPlayers, turnTime, options), OnCreatedTable);
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }

        public void ChangePassWord(string OldPass, string NewPass)
        {
            try
            {
                ChangePassCommand request = new ChangePassCommand(OldPass,NewPass);

                CoreNetwork.Execute(request, OnChangePassResponsed);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        private void OnChangePassResponsed(int resultCode, string errorCode, CommandBase originalCommand, IDictionary<short, object> responseData)
        {
            try
            {
                var cmdGetUserProfile = originalCommand as ChangePassCommand;
                if (cmdGetUserProfile == null)
                {
                    return;
                }


                // On success the view is notified; every other result shows a fixed English
                // failure box.
                if (resultCode == 0)
                {

                    RunOnUnityThread(() =>
                    {
                        View.OnChangePassResponsedSuccess();
                    });
                return;
                }

                    RunOnUnityThread(() =>
                    {
                        AppView.MyShowTextBox(false, null, "Change Password Failed");
                    });
                

            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }

        public void JoinTable(EGameType gameType, byte roomID, byte tableSequence, string password, string tableOption,  long buyinMoney, long smallBlind, bool autoTakeSeat, bool autoBuyinFlag)
        {
            try
            {
                // Both direct joins and the automatic join after creation end in OnJoinedTable.
                CoreNetwork.Execute(new JoinTableCommand(gameType, roomID, tableSequence, password,  tableOption, buyinMoney, smallBlind, autoTakeSeat, autoBuyinFlag), OnJoinedTable);
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }

        private void OnCreatedTable(int resultCode, string errorCode, CommandBase originalCommand, IDictionary<short, object> responseData)
        {
            try
            {
                var req = originalCommand as CreateTableCommand;
                if (req == null)
                {
                    return;
                }

                // Success needs both result code 0 and a response payload; anything else is
                // reported as a create error.
                if (resultCode == 0 && responseData != null && req != null)
                {
                    // The server assigns the room and table; 255 is passed as the default for a
                    // missing key.
                    var newRoomId = responseData.GetByte(NetworkConstants.OP_PARAM_ROOM_INDEX, 255);
                    var newTableId = responseData.GetByte(NetworkConstants.OP_PARAM_TABLE_SEQUENCE, 255);

                    // Joins the new table with the creator's password and options and a buy-in of
                    // -1. The create command's ByinMoney goes in as the small blind, and automatic
                    // seating and buy-in are both on.
                    JoinTable(req.GameType, newRoomId, newTableId, req.Password, req.Options, -1, req.ByinMoney, true, true);
                }
                else
                {
                    // Error codes are not inspected, so every create failure is reported as
                    // Unknown.
                    var reason = ECreateTableError.Unknown;
                    RunOnUnityThread(() =>
                    {
                        View.OnCreateTableError(reason);
                    });
                }
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }

        /* Join table response handler */
        private void OnJoinedTable(int resultCode, string errorCode, CommandBase originalCommand, IDictionary<short, object> responseData)
        {
            try
            {
                var cmd = originalCommand as JoinTableCommand;
                if (cmd == null)
                {
                    return;
                }

                // Codes C550 and C555 are treated as successful joins alongside result 0.
                if (resultCode == 0 || errorCode == "C550" || errorCode == "C555")
                {
                    // A null or empty payload is only logged, and the view is not told about this
                    // join.
                    if (responseData == null || responseData.Count == 0)
                    {
                        LogManager.LogError("Join table ReponseData NUll");
                        return;
                    }

                    RunOnUnityThread(() =>
                    {
                        // The view is fed from the original command's values, not from the
                        // response payload.
                        View.OnJoinTableSuccess(cmd.GameType, cmd.RoomID, cmd.TableID, cmd.TablePassword, cmd.TableOption, cmd.TablePassword, cmd.SmallBlind, cmd.AutoTakeSeat );
                    });
                }

                else	// 입장불가
                {
                    // Any error code outside the three mapped below stays Unknown.
                    var reason = EJoinTableError.Unknown;
                    if (errorCode == "C620")
                    {
                        reason = EJoinTableError.Unqualified; //할수 있는 조건(레벨,보유머니)을 충족하지 못합니다.
                    }
                    else if (errorCode == "C630")
                    {
                        reason = EJoinTableError.SameIp; //이미게임중인회원
                    }
                    else if (errorCode == "C535")
                    {
                        reason = EJoinTableError.InvalidPassword; //테이블의 비밀번호가 일치하지 않음.
                    }
                    RunOnUnityThread(() =>
                    {
                        View.OnJoinTableError(reason);
                    });
                }
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }
    }
}
