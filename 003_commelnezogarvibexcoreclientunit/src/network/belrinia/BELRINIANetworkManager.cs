/*
 * Binds a network manager to a BELRINIA service per process ID. The static InitGlobal writes
 * parameter keys, command codes and two conversion delegates into the shared NetworkConstants and
 * NetworkCommandConstants statics. Other code reads those statics at call time, including this
 * constructor, which passes COMMAND_CODE_AuthConnect to the service lookup. InitGlobal therefore
 * has to run before any manager is constructed for the assigned values to take effect.
 */
using com.melnezo.garvibex.core.client.unity.network;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.share;
using System.Threading;
using dorlavex.share.network;

namespace com.melnezo.garvibex.core.client.unity.network.belrinia
{
    /// <summary>
    /// Network manager bound to the BELRINIA network service for one process ID; the service is looked
    /// up or created per process ID and opened with the AuthConnect command code.
    /// </summary>
    public class BELRINIANetworkManager : AbstractNetworkManager
    {
        /// <summary>
        /// The base constructor receives the same processID and threading flag used for the service
        /// lookup. The value of COMMAND_CODE_AuthConnect is read at this moment.
        /// </summary>
        public BELRINIANetworkManager(int processID = 0, bool isMultiThreadModel = true, ThreadPriority priority = ThreadPriority.Normal)
            : base(AbstractNetworkService.GetNetworkServiceByProcessID<BELRINIANetworkService>(processID, NetworkCommandConstants.COMMAND_CODE_AuthConnect, isMultiThreadModel, true, priority),
                  processID, isMultiThreadModel)
        {
        }

        /// <summary>
        /// Only assigns statics, so calling it again rewrites the same values, and any value set
        /// elsewhere before this call is overwritten.
        /// </summary>
        public static void InitGlobal()
        {
            #region Common application Constants
            NetworkConstants.OP_PARAM_CLIENT_SEQUENCE = 20;
            NetworkConstants.OP_PARAM_COMMAND = 10;
            NetworkConstants.OP_PARAM_SUB_COMMAND = 11;
            NetworkConstants.OP_PARAM_SERVER_TIME_AT_CLIENT = 13;
            NetworkConstants.OP_PARAM_RESULT_CODE = 19;
            NetworkConstants.OP_PARAM_SECURITY_CODE = 22;
            NetworkConstants.OP_PARAM_AUTO_FLAG = 25;
            NetworkConstants.OP_PARAM_GAME_TYPE = 60;

            NetworkConstants.OP_PARAM_ROOM_INDEX = 70;
            NetworkConstants.OP_PARAM_TABLE_SEQUENCE = 72;
            // The three custom start indexes share the value 300 but are set independently, so
            // changing one leaves the others as they are.
            NetworkConstants.OP_PARAM_START_CUSTOM_INDEX = 300;
            NetworkConstants.OP_PARAM_GAME_COMMAND_START_CUSTOM_INDEX = 300;
            NetworkConstants.RESPONSE_START_CUSTOM_INDEX = 300;

            NetworkConstants.RESPONSE_PARAM_REALTIME_ITEM_CODE = 40;
            NetworkConstants.RESPONSE_PARAM_REALTIME_UPDATE_SEQUENCE = 41;
            NetworkConstants.RESPONSE_PARAM_REALTIME_IS_SNAP_SHOT = 42;
            // 500 is also the literal lower bound ParseItemUpdateData uses when picking item
            // update fields.
            NetworkConstants.RESPONSE_PARAM_REALTIME_START_DATA_INDEX = 500;

            #endregion Common application Constants

            #region Core Command Constants
            // Some numbers appear both as parameter keys above and as command codes here, such as
            // 19, 22 and 60.
            NetworkCommandConstants.COMMAND_CODE_GetSysTime = 19;
            NetworkCommandConstants.COMMAND_CODE_AuthConnect = 21;
            NetworkCommandConstants.COMMAND_CODE_AuthOutsideSysLogin = 22;
            NetworkCommandConstants.COMMAND_CODE_AccRegister = 40;
            NetworkCommandConstants.COMMAND_CODE_AccLogin = 41;
            NetworkCommandConstants.COMMAND_CODE_AccLogout = 42;
            NetworkCommandConstants.COMMAND_CODE_GetAccLocation = 43;
            NetworkCommandConstants.COMMAND_CODE_AccChangePw = 45;
            NetworkCommandConstants.COMMAND_CODE_ResetPwByDevice = 46;

            NetworkCommandConstants.COMMAND_CODE_Subscribe = 50;
            NetworkCommandConstants.COMMAND_CODE_UnSubscribe = 51;
            NetworkCommandConstants.COMMAND_CODE_SyncItem = 52;
            NetworkCommandConstants.COMMAND_CODE_UpdateItem = 53;
            NetworkCommandConstants.COMMAND_CODE_QueryInfo = 55;
            NetworkCommandConstants.COMMAND_CODE_UpdInfo = 56;

            NetworkCommandConstants.COMMAND_CODE_SetAvatarDefault = 60;
            NetworkCommandConstants.COMMAND_CODE_MnCreditReq = 61;
            NetworkCommandConstants.COMMAND_CODE_ReliefChip = 62;
            NetworkCommandConstants.COMMAND_CODE_StockHavest = 63;

            NetworkCommandConstants.COMMAND_CODE_AssetUpgrade = 70;
            NetworkCommandConstants.COMMAND_CODE_AssetCompleteUpgr = 71;
            NetworkCommandConstants.COMMAND_CODE_AssetPurchase = 72;
            NetworkCommandConstants.COMMAND_CODE_AssetEndUse = 73;

            NetworkCommandConstants.COMMAND_CODE_XSysLogin = 180;
            NetworkCommandConstants.COMMAND_CODE_XSysCmd = 181;
            NetworkCommandConstants.COMMAND_CODE_SysReceiveFromXsys = 182;
            NetworkCommandConstants.COMMAND_CODE_SysSendToXSys = 183;
            NetworkCommandConstants.COMMAND_CODE_Games = 200;

            NetworkCommandConstants.COMMAND_CODE_SysDisconnect = 11;
            NetworkCommandConstants.COMMAND_CODE_SysNotify = 12;
            NetworkCommandConstants.COMMAND_CODE_SysInvitePlayer = 13;
            #endregion Core Command Constants

            #region custom util
            // Null yields null, a string[] or IList<string> is copied into a new List<string>, and
            // any other input is enumerated into a List<object>. Example: new string[]{"a","b"}
            // gives a List<string> of 2, while new int[]{1,2} falls to the last branch and gives a
            // List<object> holding two boxed ints.
            NetworkConstants.ConvertArrayToList = (args) =>
            {
                if (args == null)
                    return null;
                else if (args is string[])
                    return new System.Collections.Generic.List<string>((string[])args);
                else if (args is System.Collections.Generic.IList<string>)
                    return new System.Collections.Generic.List<string>((System.Collections.Generic.IList<string>)args);
                else
                {
                    // Elements are added in enumeration order without conversion.
                    System.Collections.Generic.List<object> res = new System.Collections.Generic.List<object>();
                    foreach (object arg in args)
                    {
                        res.Add(arg);
                    }
                    return res;
                }
            };

            // Returns its argument unchanged; no conversion is performed.
            NetworkConstants.ConvertListToArray = (args) =>
            {
                return args;
            };
            #endregion custom util
        }
    }
}
