/*
 * Numeric short command codes for network requests, grouped by area: time and auth, account, item
 * sync, info, assets and credit, ping, external-system commands, and games.
 */
namespace dorlavex.share.network
{
    public class NetworkCommandConstants
    {
        /// <summary>
        /// These are static fields, not const. They can't be used as switch case labels, and they
        /// can be reassigned at runtime.
        /// </summary>
        public static short COMMAND_CODE_GetSysTime = 15;
        public static short COMMAND_CODE_AuthConnect = 13;

        public static short COMMAND_CODE_AuthOutsideSysLogin = 7;

        public static short COMMAND_CODE_AccRegister = 6;
        public static short COMMAND_CODE_AccLogin = 4;
        public static short COMMAND_CODE_AccLogout = 5;
        public static short COMMAND_CODE_GetAccLocation = 16;
        public static short COMMAND_CODE_AccChangePw = 8;
        public static short COMMAND_CODE_ResetPwByDevice = 9;

        public static short COMMAND_CODE_Subscribe = 0;
        public static short COMMAND_CODE_UnSubscribe = 1;
        public static short COMMAND_CODE_SyncItem = 10;
        /// <summary>
        /// UpdateItem has -1, the same value as the three system codes below.
        /// </summary>
        public static short COMMAND_CODE_UpdateItem = -1;

        public static short COMMAND_CODE_QueryInfo = 2;
        public static short COMMAND_CODE_UpdInfo = 3;

        public static short COMMAND_CODE_SetAvatarDefault = 25;

        public static short COMMAND_CODE_MnCreditReq = 11;
        public static short COMMAND_CODE_ReliefChip = 12;
        public static short COMMAND_CODE_StockHavest = 17;
        public static short COMMAND_CODE_AssetUpgrade = 18;
        public static short COMMAND_CODE_AssetCompleteUpgr = 19;
        public static short COMMAND_CODE_AssetPurchase = 20;
        public static short COMMAND_CODE_AssetEndUse = 22;

        public static short COMMAND_CODE_AccManualPing = 48;

        public static short COMMAND_CODE_ChipCredit = 71;
        public static short COMMAND_CODE_BuyAsset = 72;
        public static short COMMAND_CODE_GetGift = 75;

        /// <summary>
        /// The external-system commands use the block 180 to 183.
        /// </summary>
        public static short COMMAND_CODE_XSysLogin = 180;
        public static short COMMAND_CODE_XSysCmd = 181;
        public static short COMMAND_CODE_SysReceiveFromXsys = 182;
        public static short COMMAND_CODE_SysSendToXSys = 183;

        /// <summary>
        /// A single code, 200, is used for all game traffic.
        /// </summary>
        public static short COMMAND_CODE_Games = 200;

        // System Command Code
        public static short COMMAND_CODE_SysDisconnect = -1;
        /// <summary>
        /// SysDisconnect, SysNotify and SysInvitePlayer all share -1, so their values cannot tell
        /// them apart.
        /// </summary>
        public static short COMMAND_CODE_SysNotify = -1;
        public static short COMMAND_CODE_SysInvitePlayer = -1;
    }
}
