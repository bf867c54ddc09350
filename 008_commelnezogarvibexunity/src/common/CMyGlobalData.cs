/*
 * Holds process-wide static state for the client: build and platform flags, the ad handler, the
 * master-server URL chosen by environment, and the cached login account and server details.
 * Cache_LoadLocalStorage fills the account fields from local storage. Cache_AccInfo and
 * Cache_AccPointInfo then refresh both the static fields and local storage, while
 * Cache_ServerCoreInfo updates only the static fields. Cache_CkAndGetConnectInfo and
 * Cache_AccPointInfo compare against LoginOk_AccName, so they act only after an account has been
 * loaded or cached. No locking is used, so every caller shares the same fields directly.
 */
using System;
using System.Text;
using dorlavex.share.network;
using com.melnezo.garvibex.core.client.network;
using UnityEngine;
using dorlavex.share;
namespace com.melnezo.garvibex.unity.common
{
    /// <summary>
    /// Luu cac bien global dung chung voi cac project wage.romance va wage, co chu y: phai dam bao rang cac bien
    /// dung chung giong het cac thuoc tinh nhu trong wage.romance.MyGlobalDataEngine.Static
    /// </summary>
    public class CMyGlobalData
    {
        #region Thong tin mua ban ung dung

        /// <summary>
        /// Password length bounds used by CMyUtils.MyCk_InvalidGamePw, both inclusive (6 to 20).
        /// The name check uses only Login_nLengthMax, and as an exclusive limit.
        /// </summary>
        public const int Login_nLengthMin = 6;
        public const int Login_nLengthMax = 20;

        public static string Client_strVersionCode = "922";
        public static bool Client_bIsIgnoreVerifyVersion = false;
        public static string Client_strAgentCode = "0";

        public static int Client_nCountShowGuideForBeginner = 1;
        public static int Client_nSecWait_GoiY = 10;
        public static bool Client_bIsDaXemHelp = false;
        public static bool Client_PlatForm_bIsPC = false;
        public static bool Client_PlatForm_bIsIOS = false;
        public static bool Client_PlatForm_bIsDebugOnWindows = false;

        #region Quang cao

        public static bool GgAdmob_bIsInited = false;
        public static CMyGgAdmob GgAdmob_Handler = new CMyGgAdmob();
        #endregion
        #endregion

        #region Ket noi den server
        public static CMyWSTable Server_wstMstLocations = null;
        public static string Server_strMinClientVersionCode = null;

        public static string Server_strMasterServerUrl_Real = "https://ms.gameserver.example/MyWF.aspx";
        public static string Server_strMasterServerUrl_Test = "http://203.0.113.10:8082/GameXWeb.Test/MyWF.aspx";
        public static string Server_strMasterServerUrl_Debug = "http://localhost:8082/GameXWeb/MyWF.aspx";
        /// <summary>
        /// Starts at the Real URL whatever Server_nSwitchEnvironment holds, and changes only when
        /// Server_DoSwitchEnvironment runs.
        /// </summary>
        public static string Server_strMasterServerUrl = Server_strMasterServerUrl_Real;

        public static bool Server_bSwitchEnvironmentDebugEnable = false;
        /// <summary>
        /// Read only by Server_DoSwitchEnvironment, so its default of 1 selects Test only once that
        /// method is called.
        /// </summary>
        public static int Server_nSwitchEnvironment = 1; // 0: Real, 1: Test, 2: Debug
        /// <summary>
        /// Maps Server_nSwitchEnvironment to a URL: zero or any negative value gives Real, exactly
        /// 1 gives Test, and every value above 1 gives Debug, so 5 selects Debug. It also passes
        /// false to CMyClientTcp.DebugSetTimeOutForever for Real and true for the other two.
        /// </summary>
        public static void Server_DoSwitchEnvironment()
        {
            if (Server_nSwitchEnvironment <= 0)
            {
                // (-9999..0]==>Real
                Server_strMasterServerUrl = Server_strMasterServerUrl_Real;
                DraviNex.ClientUnity.HSocket.CMyClientTcp.DebugSetTimeOutForever(false);
            }
            else  if (Server_nSwitchEnvironment == 1)  
            {
                // If (Server_nSwitchEnvironment == 1) Return Test
                Server_strMasterServerUrl = Server_strMasterServerUrl_Test;
                DraviNex.ClientUnity.HSocket.CMyClientTcp.DebugSetTimeOutForever(true);
            }
                        else 
            {
                // Else Return Debug
                Server_strMasterServerUrl = Server_strMasterServerUrl_Debug;
                DraviNex.ClientUnity.HSocket.CMyClientTcp.DebugSetTimeOutForever(true);
            }
        }

        public static bool Network_bIsUseXSys = false;
        public static bool Network_bIsSetSocketTimeOutForever = true;
        #endregion

        #region DbfGame

        #region DbfChuan
        public static long Match_OfflineChipRuntime = 0;
        #endregion DbfChuan
        #endregion DbfGame
        #region Login

        public static string LoginCurr_AccName = null;
        public static string LoginOk_AccCode = null;
        /// <summary>
        /// These defaults are overwritten by whatever Cache_LoadLocalStorage reads, so they only
        /// matter before that call.
        /// </summary>
        public static string LoginOk_AccName = "Wizard";
        public static string LoginOk_AccPw = null; //Hash
        public static long LoginOk_AccAvatar = 10000;
        public static int LoginOk_AccLPLevel = 15;
        public static long LoginOk_AccExp = 100;
        public static long LoginOk_AccChip = 0;

        /// <summary>
        /// The LoginOk_Server* fields are set only by Cache_ServerCoreInfo and are not persisted.
        /// After a restart they stay null until that method runs again, and until then
        /// Cache_CkAndGetConnectInfo returns a null server address.
        /// </summary>
        public static string LoginOk_ServerCode = null;
        public static string LoginOk_ServerName = null;
        public static string LoginOk_ServerGroupCode = null;
        public static string LoginOk_ServerCoreAddr = null;
        public static string LoginOk_ServerPingAddr = null;
        public static string LoginOk_ServerXSysAddr = null;
        public static string LoginOk_ServerWSUrl = null;
        #endregion

        #region Local storage

        public static bool Cache_bIsLocalStorageLoaded = false;

        /// <summary>
        /// Copies the cached account from local storage into the LoginOk_Acc* fields and mirrors
        /// the name into LoginCurr_AccName; server fields are not restored.
        /// Cache_bIsLocalStorageLoaded is set last, so the flag turns true only after every read
        /// has returned.
        /// </summary>
        public static void Cache_LoadLocalStorage()
        {
            // Before a fixed cutoff date the beginner guide count is raised from 1 to 2. After
            // that date the field keeps its current value.
            var dtToCrossLoc = new DateTime(2019, 04, 1);
            if (DateTime.Now <= dtToCrossLoc)
            {
                Client_nCountShowGuideForBeginner = 2;
            }

            LoginOk_AccCode = LocalStorage.GetString("LSLOk_AccCode");
            LoginOk_AccName = LocalStorage.GetString("LSLOk_AccName");
            LoginOk_AccPw = LocalStorage.GetString("LSLOk_AccPw");
            LoginOk_AccAvatar = LocalStorage.GetInt64("LSLOk_AccAvatar");
            LoginOk_AccLPLevel = LocalStorage.GetInt32("LSLOk_AccLPLevel");
            LoginOk_AccExp = LocalStorage.GetInt64("LSLOk_AccExp");
            LoginOk_AccChip = LocalStorage.GetInt64("LSLOk_AccChip");

            LoginCurr_AccName = LoginOk_AccName;

            Cache_bIsLocalStorageLoaded = true;
        }

        /// <summary>
        /// Returns the cached account code and core-server address only when strAccName names the
        /// cached account, compared after ToUpper, so "wizard" matches "WIZARD". Both outputs are
        /// null when either name is null or empty or when the names differ. The address is also
        /// null if Cache_ServerCoreInfo has not run since startup.
        /// </summary>
        public static void Cache_CkAndGetConnectInfo(string strAccName, out string strAccCode, out string strServerCoreAddr)
        {
            strAccCode = null;
            strServerCoreAddr = null;
            if (string.IsNullOrEmpty(strAccName))
            {
                return;
            }
            if (string.IsNullOrEmpty(LoginOk_AccName))
            {
                return;
            }

            if (!string.Equals(strAccName.ToUpper(), LoginOk_AccName.ToUpper()))
            {
                return;
            }
            strAccCode = LoginOk_AccCode;
            strServerCoreAddr = LoginOk_ServerCoreAddr;
        }


        /// <summary>
        /// Replaces the whole cached account in memory and in local storage, then calls Flush so
        /// the values are written out. A null or empty name makes the call do nothing. The other
        /// arguments, including a null code or password, are stored exactly as given.
        /// </summary>
        public static void Cache_AccInfo(string strAccCode, string strAccName, string strAccPw,
           long nAccAvatar, int nAccLPLevel, long nAccExp, long nAccChip)
        {
            if (string.IsNullOrEmpty(strAccName))
            {
                return;
            }

            #region Phan Cache cho RAM
            LoginOk_AccCode = strAccCode;
            LoginOk_AccName = strAccName;
            LoginOk_AccPw = strAccPw;
            LoginOk_AccAvatar = nAccAvatar;
            LoginOk_AccLPLevel = nAccLPLevel;
            LoginOk_AccExp = nAccExp;
            LoginOk_AccChip = nAccChip;
            #endregion

            #region Phan Cache cho Local Storage
            LocalStorage.SetString("LSLOk_AccCode", strAccCode);
            LocalStorage.SetString("LSLOk_AccName", strAccName);
            LocalStorage.SetString("LSLOk_AccPw", strAccPw);
            LocalStorage.SetInt64("LSLOk_AccAvatar", nAccAvatar);
            LocalStorage.SetInt64("LSLOk_AccLPLevel", nAccLPLevel);
            LocalStorage.SetInt64("LSLOk_AccExp", nAccExp);
            LocalStorage.SetInt64("LSLOk_AccChip", nAccChip);
            LocalStorage.Flush();
            #endregion
        }
        /// <summary>
        /// Updates only avatar, level, exp and chip, and only when strAccName matches
        /// LoginOk_AccName after ToUpper. Updates for any other account, or made before any account
        /// is cached, are silently dropped, so one account's points never overwrite another's.
        /// </summary>
        public static void Cache_AccPointInfo(string strAccName,
           long nAccAvatar, int nAccLPLevel, long nAccExp, long nAccChip)
        {
            if (string.IsNullOrEmpty(strAccName))
            {
                return;
            }
            if (string.IsNullOrEmpty(LoginOk_AccName))
            {
                return;
            }

            if (!string.Equals(strAccName.ToUpper(), LoginOk_AccName.ToUpper()))
            {
                return;
            }

            #region Phan Cache cho RAM
            LoginOk_AccAvatar = nAccAvatar;
            LoginOk_AccLPLevel = nAccLPLevel;
            LoginOk_AccExp = nAccExp;
            LoginOk_AccChip = nAccChip;
            #endregion

            #region Phan Cache cho Local Storage
            LocalStorage.SetInt64("LSLOk_AccAvatar", nAccAvatar);
            LocalStorage.SetInt64("LSLOk_AccLPLevel", nAccLPLevel);
            LocalStorage.SetInt64("LSLOk_AccExp", nAccExp);
            LocalStorage.SetInt64("LSLOk_AccChip", nAccChip);
            LocalStorage.Flush();
            #endregion
        }

        /// <summary>
        /// Stores the chosen server's details in memory only. Unlike the account methods it has no
        /// name check, accepts nulls, and writes nothing to local storage.
        /// </summary>
        public static void Cache_ServerCoreInfo(string strServerCode, string strServerName, string strServerGroupCode,
           string strServerCoreAddr, string strServerPingAddr, string strServerXSysAddr, string strServerWSUrl)
        {
            #region Phan Cache cho RAM
            LoginOk_ServerCode = strServerCode;
            LoginOk_ServerName = strServerName;
            LoginOk_ServerGroupCode = strServerGroupCode;
            LoginOk_ServerCoreAddr = strServerCoreAddr;
            LoginOk_ServerPingAddr = strServerPingAddr;
            LoginOk_ServerXSysAddr = strServerXSysAddr;
            LoginOk_ServerWSUrl = strServerWSUrl;
            #endregion
        }
        #endregion



    }

}
