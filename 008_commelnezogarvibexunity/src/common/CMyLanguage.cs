/*
 * Holds every user-facing string of the client in one static lookup table and chooses which
 * language fills it. Lg_InitAll must run first: it maps the device's Unity system language to one
 * of the language code strings, then Lg_dicAllMsg_Init rebuilds Lg_dicAllMsg by writing all
 * English texts and laying the chosen language's texts over them. Callers then pass one of the
 * message-code fields to GetMsg or GetMsgWithFormat, or read a Cm_ property, and get the localized
 * text back. A code with no entry, or any lookup made before initialization, comes back as the
 * code string itself, so the interface shows the code's name instead of throwing. All of this
 * state is static and shared by the whole process.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.melnezo.garvibex.core.share;
using DraviNex.ClientUnity.HSocket;
using DraviNex.ClientUnity.GamePolyline;
using DraviNex.ClientUnity.CmLib;

namespace com.melnezo.garvibex.unity.common
{
    /// <summary>
    /// Every member is static, so the class works as one process-wide string table and language
    /// switch rather than as an object callers create. Callers reach it only through Lg_InitAll,
    /// the two lookup methods and the Cm_ properties; the fill methods are private and run only
    /// from Lg_dicAllMsg_Init.
    /// </summary>
    public class CMyLanguage
    {
        /// <summary>
        /// Language codes stored in Lg_Current. Lg_dicAllMsg_Init compares them with string.Equals,
        /// which is ordinal and case-sensitive, so only these exact upper-case spellings select an
        /// overlay; a value such as "vi-vn" would match no branch and leave the table in English.
        /// </summary>
        public static readonly string Lg_EN_US = "EN-US";
        public static readonly string Lg_VI_VN = "VI-VN";
        public static readonly string Lg_JA_JP = "JA-JP";
        public static readonly string Lg_KO_KR = "KO-KR";
        public static readonly string Lg_RU_RU = "RU-RU";
        public static readonly string Lg_ZH_CN = "ZH-CN";

        /// <summary>
        /// Active language code, starting as EN-US. Lg_InitAll overwrites it from the device
        /// setting every time it runs, and the text only changes when Lg_dicAllMsg_Init reads it.
        /// Assigning it directly changes nothing in Lg_dicAllMsg until the next Lg_InitAll, and
        /// that call resets it from the device language again.
        /// </summary>
        public static string Lg_Current = Lg_EN_US;

        /// <summary>
        /// Maps a message code to its localized template. It stays null until Lg_InitAll runs, and
        /// GetMsg and GetMsgWithFormat then fall back to returning the code. Each initialization
        /// assigns a brand-new dictionary instead of clearing the old one, so a reference someone
        /// captured earlier keeps the texts it had.
        /// </summary>
        public static Dictionary<string, string> Lg_dicAllMsg = null;


        // All Message Code
        #region All Message Code

        public static string MT01_Title_GuideForBeginner = "MT01_Title_GuideForBeginner";

        /// <summary>
        /// Each code field holds its own name as its value. That value is both the dictionary key
        /// written by the fill methods and what GetMsg returns when no text exists, so a missing
        /// entry shows up on screen as, for example, "MT03_Title_WelcomeNewServer". The fields are
        /// not readonly; reassigning one after Lg_InitAll would make it name a key that no fill
        /// method wrote.
        /// </summary>
        public static string MT03_Title_WelcomeNewServer = "MT03_Title_WelcomeNewServer";

        public static string MT04_Title_WelcomeCommon = "MT04_Title_WelcomeCommon";


        /// <summary>
        /// M001 is the one long guide text in this group and takes no argument. The following M002
        /// ends in _P1 and its templates carry one placeholder, {0}, which holds the mail box shown
        /// to the player, so it has to go through GetMsgWithFormat to be filled in.
        /// </summary>
        public static string M001_Msg_GuildForUsingSpecialItem = "M001_Msg_GuildForUsingSpecialItem";

        public static string M002_Msg_GuildForCheckingEmailToResetPassword_P1 = "M002_Msg_GuildForCheckingEmailToResetPassword_P1";

        /// <summary>
        /// For the M1xx and M2xx codes the texts in every language start with the code in
        /// parentheses, such as "(M110)", so the code stays visible even in translated text. The
        /// M0xx texts, the MT titles, the button labels and the ST04 to ST06 captions carry no such
        /// prefix.
        /// </summary>
        public static string M110_HomeErr_MustCompleteOffline = "M110_HomeErr_MustCompleteOffline";

        public static string M111_HomeErr_ShouldViewHelpOrCompleteOffline = "M111_HomeErr_ShouldViewHelpOrCompleteOffline";

        public static string M112_HomeErr_CannotConnect = "M112_HomeErr_CannotConnect";

        /// <summary>
        /// M114 takes no argument; its text tells the player the installed build is too old for
        /// online play and names the store to reinstall from.
        /// </summary>
        public static string M114_HomeErr_VersionTooOld = "M114_HomeErr_VersionTooOld";

        /// <summary>
        /// M120 to M124 cover the ads bonus. M120 and M121 differ only in where they point the
        /// player to the Free Gold button. M122 takes a number of minutes in {0} and M124 the gold
        /// amount received in {0}; M123 takes nothing.
        /// </summary>
        public static string M120_HomeMsg_BonusFree = "M120_HomeMsg_BonusFree";

        public static string M121_RoomScrMsg_BonusFree = "M121_RoomScrMsg_BonusFree";

        public static string M122_AdsBonus_WaitALittle = "M122_AdsBonus_WaitALittle";

        public static string M123_AdsBonus_CannotLoadAds = "M123_AdsBonus_CannotLoadAds";

        public static string M124_AdsBonus_GotGold = "M124_AdsBonus_GotGold";

        /// <summary>
        /// M201 takes the player's current Gold in {0}. The 25K threshold is literal text in every
        /// language, so changing the amount shown means editing all five fill methods.
        /// </summary>
        public static string M201_ServerListErr_NotEnoughGold_P1 = "M201_ServerListErr_NotEnoughGold_P1";

        /// <summary>
        /// MX01 to MX17 are generic dialog pieces: app name, button labels, titles and status
        /// lines. Most have a Cm_ property below; MX12 and MX13 carry a placeholder and have none,
        /// so they are read through GetMsgWithFormat.
        /// </summary>
        public static string MX01_APP_NAME = "MX01_APP_NAME";

        public static string MX02_SYSTEM_BUTTON_OK = "MX02_SYSTEM_BUTTON_OK";

        public static string MX03_SYSTEM_BUTTON_CANCEL = "MX03_SYSTEM_BUTTON_CANCEL";

        public static string MX04_SYSTEM_BUTTON_YES = "MX04_SYSTEM_BUTTON_YES";

        public static string MX05_SYSTEM_BUTTON_NO = "MX05_SYSTEM_BUTTON_NO";

        public static string MX06_SYSTEM_BUTTON_IGNORE = "MX06_SYSTEM_BUTTON_IGNORE";

        public static string MX07_SYSTEM_BUTTON_ABORT = "MX07_SYSTEM_BUTTON_ABORT";

        public static string MX08_SYSTEM_BUTTON_RETRY = "MX08_SYSTEM_BUTTON_RETRY";

        public static string MX09_SYSTEM_TITLE_ALERT = "MX09_SYSTEM_TITLE_ALERT";

        public static string MX10_SYSTEM_TITLE_CONFIRM = "MX10_SYSTEM_TITLE_CONFIRM";

        public static string MX11_SYSTEM_TITLE_INFORM = "MX11_SYSTEM_TITLE_INFORM";

        /// <summary>
        /// MX12 expects the installed version in {0}, shown between square brackets; MX13 expects a
        /// prefix in {0} before its download question.
        /// </summary>
        public static string MX12_SYSTEM_MESSAGE_UPGRADE = "MX12_SYSTEM_MESSAGE_UPGRADE";

        public static string MX13_SYSTEM_MESSAGE_INSTALL = "MX13_SYSTEM_MESSAGE_INSTALL";

        public static string MX14_SYSTEM_MESSAGE_NETWORK_CONNECTING = "MX14_SYSTEM_MESSAGE_NETWORK_CONNECTING";

        public static string MX15_SYSTEM_MESSAGE_WAITING = "MX15_SYSTEM_MESSAGE_WAITING";

        public static string MX16_SYSTEM_MESSAGE_NO_DATA = "MX16_SYSTEM_MESSAGE_NO_DATA";

        public static string MX17_SYSTEM_MESSAGE_LOADING_DATA = "MX17_SYSTEM_MESSAGE_LOADING_DATA";


        /// <summary>
        /// SA codes cover connection and application state. SA01, SA05 and SA07 put a server
        /// description in {0}; SA00, SA02, SA03, SA04 and SA06 take nothing.
        /// </summary>
        public static string SA00_APP_NETWORK_UNAVAILABLE = "SA00_APP_NETWORK_UNAVAILABLE";

        public static string SA01_APP_NETWORK_CONNECT_ERROR = "SA01_APP_NETWORK_CONNECT_ERROR";

        public static string SA02_APP_NETWORK_DISCONNECT = "SA02_APP_NETWORK_DISCONNECT";

        public static string SA03_APP_SERVER_CONTROL_DISCONNECT = "SA03_APP_SERVER_CONTROL_DISCONNECT";

        public static string SA04_APP_SERVER_CONTROL_KICK = "SA04_APP_SERVER_CONTROL_KICK";

        public static string SA05_APP_NETWORK_DISCONNECTED = "SA05_APP_NETWORK_DISCONNECTED";

        public static string SA06_APP_LOADING_CONFIG = "SA06_APP_LOADING_CONFIG";

        public static string SA07_APP_LOADING_CONFIG_ERROR = "SA07_APP_LOADING_CONFIG_ERROR";

        /// <summary>
        /// SA09 takes two arguments: the gold amount in {0} and the account in {1}. The Russian,
        /// Japanese and Korean texts mention {1} before {0}, yet callers pass the same array in
        /// every language because the placeholders are numbered. SA10 takes an error detail in {0}.
        /// </summary>
        public static string SA09_SHOP_MESSAGE_INFORM_BUY_GOLD_SUCCESS = "SA09_SHOP_MESSAGE_INFORM_BUY_GOLD_SUCCESS";

        public static string SA10_SHOP_MESSAGE_INFORM_BUY_GOLD_Fail = "SA10_SHOP_MESSAGE_INFORM_BUY_GOLD_Fail";

        /// <summary>
        /// SL codes belong to login and registration. SL02 takes a name in {0}. SL04, SL05, SL10
        /// and SL11 take a minimum length in {0} and a maximum in {1}, so a call must pass both
        /// bounds in that order.
        /// </summary>
        public static string SL01_LOGIN_INPUT_PLAYER_NAME_TITLE = "SL01_LOGIN_INPUT_PLAYER_NAME_TITLE";

        public static string SL02_LOGIN_INPUT_PLAYER_NAME_DESCRIPTION = "SL02_LOGIN_INPUT_PLAYER_NAME_DESCRIPTION";

        public static string SL04_LOGIN_ERROR_INPUT_ACCOUNT_PATTERN = "SL04_LOGIN_ERROR_INPUT_ACCOUNT_PATTERN";

        public static string SL05_LOGIN_ERROR_INPUT_PASSWORD_PATTERN = "SL05_LOGIN_ERROR_INPUT_PASSWORD_PATTERN";

        public static string SL06_LOGIN_NETWORK_UNAVAILABLE_DESKTOP = "SL06_LOGIN_NETWORK_UNAVAILABLE_DESKTOP";

        public static string SL07_LOGIN_NETWORK_UNAVAILABLE_MOBILE = "SL07_LOGIN_NETWORK_UNAVAILABLE_MOBILE";

        public static string SL08_LOGIN_ERROR_SERVER_INVALID = "SL08_LOGIN_ERROR_SERVER_INVALID";

        public static string SL09_LOGIN_ERROR_SERVER_UNKNOWN = "SL09_LOGIN_ERROR_SERVER_UNKNOWN";

        public static string SL10_LOGIN_ERROR_INPUT_ACCOUNT_LENGTH = "SL10_LOGIN_ERROR_INPUT_ACCOUNT_LENGTH";

        public static string SL11_LOGIN_ERROR_INPUT_PASSWORD_LENGTH = "SL11_LOGIN_ERROR_INPUT_PASSWORD_LENGTH";

        /// <summary>
        /// SL12 and SL13 both take a recipient in {0} and the account name in {1}. The account name
        /// sits inside colour markers in every language.
        /// </summary>
        public static string SL12_LOGIN_FORGETPASSWORD_MESSAGE_CONFIRM = "SL12_LOGIN_FORGETPASSWORD_MESSAGE_CONFIRM";

        public static string SL13_LOGIN_FORGETPASSWORD_MESSAGE_ERROR = "SL13_LOGIN_FORGETPASSWORD_MESSAGE_ERROR";

        /// <summary>
        /// SL14 takes the account in {0} and the new password in {1}; both are wrapped in colour
        /// markers.
        /// </summary>
        public static string SL14_LOGIN_FORGETPASSWORD_MESSAGE_SUCCESS = "SL14_LOGIN_FORGETPASSWORD_MESSAGE_SUCCESS";

        public static string SL15_REGISTER_ERROR_SERVER_UNKNOWN = "SL15_REGISTER_ERROR_SERVER_UNKNOWN";

        public static string SL16_REGISTER_ERROR_SERVER_ACCOUNT_EXISTED = "SL16_REGISTER_ERROR_SERVER_ACCOUNT_EXISTED";

        public static string SL17_PasswordConfirmation_NotMatch = "SL17_PasswordConfirmation_NotMatch";

        public static string SL18_LOGIN_MESSAGE_SERVER_KICK = "SL18_LOGIN_MESSAGE_SERVER_KICK";

        public static string SL19_LOGIN_MESSAGE_SERVER_FORCE = "SL19_LOGIN_MESSAGE_SERVER_FORCE";

        /// <summary>
        /// SL20 takes a server description in {0} and an error code in {1}. SL23 takes only the
        /// error code, in {0}. SL24 to SL29 take no arguments.
        /// </summary>
        public static string SL20_LOGIN_MESSAGE_SERVER_CONNECT_ERROR = "SL20_LOGIN_MESSAGE_SERVER_CONNECT_ERROR";

        public static string SL23_LOGIN_ERROR_SIGNUP_UNKNOWN = "SL23_LOGIN_ERROR_SIGNUP_UNKNOWN";

        public static string SL24_LOGIN_ERROR_SIGNUP_ACCNAME_EXISTING = "SL24_LOGIN_ERROR_SIGNUP_ACCNAME_EXISTING";

        public static string SL25_LOGIN_ERROR_SIGNUP_ACCNAME_INVALID = "SL25_LOGIN_ERROR_SIGNUP_ACCNAME_INVALID";

        public static string SL26_LOGIN_ERROR_SIGNUP_ACCPW_INVALID = "SL26_LOGIN_ERROR_SIGNUP_ACCPW_INVALID";

        public static string SL27_LOGIN_ERROR_SIGNUP_UEMAIL_EXISTING = "SL27_LOGIN_ERROR_SIGNUP_UEMAIL_EXISTING";

        public static string SL28_LOGIN_ERROR_SIGNUP_CALL_XWEB = "SL28_LOGIN_ERROR_SIGNUP_CALL_XWEB";

        public static string SL29_LOGIN_ERROR_SIGNUP_EMAIL_INVALID = "SL29_LOGIN_ERROR_SIGNUP_EMAIL_INVALID";

        /// <summary>
        /// SP codes belong to play at a table. SP03 takes the required gold in {0} and the player's
        /// current gold in {1}; SP01, SP02, SP04 and SP06 take nothing.
        /// </summary>
        public static string SP01_PLAY_MESSAGE_LEAVE_REGISTRATION_FAILED = "SP01_PLAY_MESSAGE_LEAVE_REGISTRATION_FAILED";

        public static string SP02_PLAY_MESSAGE_ERROR_TAKE_SEAT_UNKNOWN = "SP02_PLAY_MESSAGE_ERROR_TAKE_SEAT_UNKNOWN";

        public static string SP03_PLAY_MESSAGE_ERROR_TABLE_JOIN_UNQUALIFIED = "SP03_PLAY_MESSAGE_ERROR_TABLE_JOIN_UNQUALIFIED";

        public static string SP04_PLAY_MESSAGE_EXIT_MATCH = "SP04_PLAY_MESSAGE_EXIT_MATCH";

        public static string SP06_PLAY_MESSAGE_TAKED_SEAT = "SP06_PLAY_MESSAGE_TAKED_SEAT";

        /// <summary>
        /// Several SR codes repeat the wording of other codes under their own key: SR02 matches
        /// SL11, SR05 matches SL12, SR06 matches SL17, SR01 matches ST14 and SR07 matches ST12 and
        /// M122, apart from the prefix. Each is written separately in every fill method, so a
        /// wording change has to be made for every matching key.
        /// </summary>
        public static string SR01_Room_MESSAGE_GOLD_FREE = "SR01_Room_MESSAGE_GOLD_FREE";

        public static string SR02_LOGIN_ERROR_INPUT_PASSWORD_PATTERN = "SR02_LOGIN_ERROR_INPUT_PASSWORD_PATTERN";

        public static string SR05_LOGIN_FORGETPASSWORD_MESSAGE_CONFIRM = "SR05_LOGIN_FORGETPASSWORD_MESSAGE_CONFIRM";

        public static string SR06_PasswordConfirmation_NotMatch = "SR06_PasswordConfirmation_NotMatch";

        /// <summary>
        /// SR07 takes a number of minutes in {0}.
        /// </summary>
        public static string SR07_ROOM_MESSAGE_GOLD_FREE_TIME = "SR07_ROOM_MESSAGE_GOLD_FREE_TIME";

        /// <summary>
        /// SS02 to SS05 belong to the server list and SS22 to SS27 to the shop. SS02 and SS22 carry
        /// the same text under different keys.
        /// </summary>
        public static string SS02_ServerList_NotEnough_GOLD = "SS02_ServerList_NotEnough_GOLD";

        /// <summary>
        /// SS03 takes the server change cost in {0}; the two-minute wait is literal text. SS04
        /// takes a server name in {0} and SS05 an error detail in {0}.
        /// </summary>
        public static string SS03_ServerList_INFORM_CHANGE_SEVER = "SS03_ServerList_INFORM_CHANGE_SEVER";

        public static string SS04_ServerList_CHANGE_SEVER_SUCCESS = "SS04_ServerList_CHANGE_SEVER_SUCCESS";

        public static string SS05_ServerList_CHANGE_SEVER_FAIL = "SS05_ServerList_CHANGE_SEVER_FAIL";

        public static string SS22_Shop_NotEnough_GOLD = "SS22_Shop_NotEnough_GOLD";

        public static string SS23_Shop_IS_BOUGHT = "SS23_Shop_IS_BOUGHT";

        public static string SS24_Shop_BUY_SUCCESS = "SS24_Shop_BUY_SUCCESS";

        public static string SS25_Shop_BUY_FAILED = "SS25_Shop_BUY_FAILED";

        public static string SS26_Shop_BUY_GOLD_SUCCESS = "SS26_Shop_BUY_GOLD_SUCCESS";

        public static string SS27_Shop_BUY_GOLD_FAILED = "SS27_Shop_BUY_GOLD_FAILED";

        /// <summary>
        /// ST codes belong to table creation and joining. ST04, ST05 and ST06 are screen captions
        /// and carry no code prefix in their texts.
        /// </summary>
        public static string ST02_TABLE_CREATION_ERROR_UNKNOWN = "ST02_TABLE_CREATION_ERROR_UNKNOWN";

        public static string ST03_TABLE_CREATION_ERROR_UNQUALIFIED = "ST03_TABLE_CREATION_ERROR_UNQUALIFIED";

        public static string ST04_TABLE_CREATION_POLYLINE_TITLE = "ST04_TABLE_CREATION_POLYLINE_TITLE";

        public static string ST05_TABLE_CREATION_Options_POLYLINE = "ST05_TABLE_CREATION_Options_POLYLINE";

        public static string ST06_TABLE_CREATION_PLACEHOLDER_PASSWORD = "ST06_TABLE_CREATION_PLACEHOLDER_PASSWORD";

        public static string ST07_TABLE_JOIN_ERROR_UNKNOWN = "ST07_TABLE_JOIN_ERROR_UNKNOWN";

        /// <summary>
        /// ST08 to ST11 take no arguments; ST12 takes minutes in {0} and ST14 a gold amount in {0}.
        /// </summary>
        public static string ST08_TABLE_JOIN_ERROR_SAME_IP = "ST08_TABLE_JOIN_ERROR_SAME_IP";

        public static string ST09_TABLE_JOIN_ERROR_INVALID_PASSWORD = "ST09_TABLE_JOIN_ERROR_INVALID_PASSWORD";

        public static string ST10_TABLE_JOIN_ERROR_UNQUALIFIED = "ST10_TABLE_JOIN_ERROR_UNQUALIFIED";

        public static string ST11_TABLE_CREATION_ERROR_WAIT = "ST11_TABLE_CREATION_ERROR_WAIT";

        public static string ST12_TABLE_MESSAGE_GOLD_FREE_TIME = "ST12_TABLE_MESSAGE_GOLD_FREE_TIME";

        public static string ST14_TABLE_MESSAGE_GOLD_FREE = "ST14_TABLE_MESSAGE_GOLD_FREE";

        /// <summary>
        /// ST20's English template has only {0}. The Japanese, Korean and Russian texts write the
        /// upper bound 20 as literal text, so only {0} is filled in any language, and that bound
        /// cannot be changed through arguments.
        /// </summary>
        public static string ST20_LOGIN_ERROR_INPUT_PASSWORD_PATTERN = "ST20_LOGIN_ERROR_INPUT_PASSWORD_PATTERN";

        public static string ST26_PasswordConfirmation_NotMatch = "ST26_PasswordConfirmation_NotMatch";

        #endregion

        /// <summary>
        /// Entry point that must run before any lookup returns real text. It picks Lg_Current from
        /// Application.systemLanguage and then always rebuilds Lg_dicAllMsg. Calling it again
        /// repeats both steps from scratch.
        /// </summary>
        public static void Lg_InitAll()
        {
            // Reset first so that a repeated call with an unmapped device language ends in English
            // instead of keeping the language chosen by an earlier call.
            Lg_Current = Lg_EN_US;
            try
            {
                // Built anew on every call. Exactly five SystemLanguage values are mapped; any
                // other device language, for example SystemLanguage.French or
                // SystemLanguage.Chinese, leaves Lg_Current at EN-US.
                Dictionary<SystemLanguage, string> UN_MapLgCodes = new Dictionary<SystemLanguage, string>();
                UN_MapLgCodes[SystemLanguage.English] = Lg_EN_US;
                UN_MapLgCodes[SystemLanguage.Vietnamese] = Lg_VI_VN;
                UN_MapLgCodes[SystemLanguage.Japanese] = Lg_JA_JP;
                UN_MapLgCodes[SystemLanguage.Korean] = Lg_KO_KR;
                UN_MapLgCodes[SystemLanguage.Russian] = Lg_RU_RU;

                // ContainsKey guards the lookup, so MyTryGetValue is only reached for a key
                // already known to be present. Example: a Korean device gives
                // SystemLanguage.Korean, which is found, and Lg_Current becomes KO-KR.
                if (UN_MapLgCodes.ContainsKey(Application.systemLanguage))
                {
                    Lg_Current = UN_MapLgCodes.MyTryGetValue(Application.systemLanguage);
                }
            }
            catch (Exception ex)
            {
                // Any exception in the detection block falls back to English and is logged through
                // LogManager with its message; the method still continues to build the table
                // below.
                Lg_Current = Lg_EN_US;
                LogManager.LogError("CMyLanguage.Lg_InitAll().Exception: " + ex.Message);
            }
            // Placed after the try/catch, so a failure while detecting the language does not skip
            // building the table; the table is built for whatever Lg_Current holds at this point.
            Lg_dicAllMsg_Init();

        }

        /// <summary>
        /// Creates a fresh dictionary, writes English for every code, then overwrites entries with
        /// the current language. Running the English pass first means an overlay could leave a key
        /// out and GetMsg would still return English for it instead of the bare code.
        /// </summary>
        private static void Lg_dicAllMsg_Init()
        {
            Lg_dicAllMsg = new Dictionary<string, string>();
            // ref passes the static field itself. The fill methods only write entries through the
            // indexer and never reassign the reference, so all writes land in the dictionary
            // created on the line above.
            MyFill_ForEnglish(ref Lg_dicAllMsg);
            // At most one of these four branches matches, since Lg_Current holds one value; for
            // EN-US none runs. Example: Lg_Current KO-KR writes English first, then
            // MyFill_ForKorean replaces each entry it sets. The indexer assignment overwrites an
            // existing key instead of throwing, which is what makes this overlay work.
            if (string.Equals(Lg_Current, Lg_VI_VN)) MyFill_ForVietnamese(ref Lg_dicAllMsg);
            if (string.Equals(Lg_Current, Lg_JA_JP)) MyFill_ForJapanese(ref Lg_dicAllMsg);
            if (string.Equals(Lg_Current, Lg_KO_KR)) MyFill_ForKorean(ref Lg_dicAllMsg);
            if (string.Equals(Lg_Current, Lg_RU_RU)) MyFill_ForRussian(ref Lg_dicAllMsg);
        }

        /// <summary>
        /// Returns the stored text for strMsgCode, or strMsgCode itself when there is none. The
        /// text is returned as stored, including any {0}-style placeholders, which GetMsg never
        /// fills.
        /// </summary>
        public static string GetMsg(string strMsgCode)
        {
            // Before Lg_InitAll, Lg_dicAllMsg is null and TryGetValue throws
            // NullReferenceException; a null strMsgCode makes Dictionary throw
            // ArgumentNullException. The catch turns both into returning strMsgCode, which is null
            // in the second case.
            try
            {
                string strMsgContent;
                // Despite its name, bErrorCode is true when the key is found and false when it is
                // missing.
                bool bErrorCode = Lg_dicAllMsg.TryGetValue(strMsgCode, out strMsgContent);
                // Example: GetMsg("NoSuchCode") returns "NoSuchCode";
                // GetMsg(MX02_SYSTEM_BUTTON_OK) after initialization returns "OK" in all five
                // languages.
                if (!bErrorCode) return strMsgCode;
                return strMsgContent;
            }
            catch { return strMsgCode; }
        }
        /// <summary>
        /// Looks up a template like GetMsg and then fills its placeholders from arrParams. Every
        /// failure, whether in the lookup or in formatting, ends in the catch and returns the code,
        /// not the unformatted template.
        /// </summary>
        public static string GetMsgWithFormat(string strMsgCode, params object[] arrParams)
        {
            try
            {
                string strMsgContent;
                // For a missing key the code comes back at once, and the arguments are dropped
                // without being formatted.
                bool bErrorCode = Lg_dicAllMsg.TryGetValue(strMsgCode, out strMsgContent);
                if (!bErrorCode) return strMsgCode;
                // Formatting is skipped for a null or empty argument array, so the raw template
                // comes back with its {0}-style markers still in it. A call written as
                // GetMsgWithFormat(code, null) binds arrParams itself to null and takes this skip
                // path.
                if (arrParams != null && arrParams.Length > 0)
                {
                    // The same argument array serves every language: the Japanese SL12 text and
                    // the Russian SA09 text place {1} before {0}, yet callers pass their arguments
                    // in one fixed order. If formatting throws, the catch returns strMsgCode.
                    strMsgContent = CMyUtils.MyFormatStr(strMsgContent, arrParams);
                }
                return strMsgContent;
            }
            catch { return strMsgCode; }
        }

        #region MessageCode EasyToUse
        /// <summary>
        /// Read-only shortcuts for the plain MX codes. Each get performs a fresh GetMsg, so the
        /// result follows the current Lg_dicAllMsg and is the code string itself before Lg_InitAll
        /// has run.
        /// </summary>
        public static string Cm_Sys_AppName
        {
            get { return GetMsg(MX01_APP_NAME); }
        }
        /// <summary>
        /// Cm_Sys_OK reads MX02, whose text is "OK" in every fill method.
        /// </summary>
        public static string Cm_Sys_OK
        {
            get { return GetMsg(MX02_SYSTEM_BUTTON_OK); }
        }
        public static string Cm_Sys_Cancel
        {
            get { return GetMsg(MX03_SYSTEM_BUTTON_CANCEL); }
        }
        /// <summary>
        /// Yes and No labels come from MX04 and MX05, looked up on each read.
        /// </summary>
        public static string Cm_Sys_Yes
        {
            get { return GetMsg(MX04_SYSTEM_BUTTON_YES); }
        }
        public static string Cm_Sys_No
        {
            get { return GetMsg(MX05_SYSTEM_BUTTON_NO); }
        }
        public static string Cm_Sys_Ignore
        {
            get { return GetMsg(MX06_SYSTEM_BUTTON_IGNORE); }
        }
        public static string Cm_Sys_Abort
        {
            get { return GetMsg(MX07_SYSTEM_BUTTON_ABORT); }
        }
        public static string Cm_Sys_Retry
        {
            get { return GetMsg(MX08_SYSTEM_BUTTON_RETRY); }
        }
        /// <summary>
        /// Cm_Sys_Alert reads MX09, whose English text is "Warning" even though the key says ALERT.
        /// </summary>
        public static string Cm_Sys_Alert
        {
            get { return GetMsg(MX09_SYSTEM_TITLE_ALERT); }
        }
        public static string Cm_Sys_Confirm
        {
            get { return GetMsg(MX10_SYSTEM_TITLE_CONFIRM); }
        }
        public static string Cm_Sys_Inform
        {
            get { return GetMsg(MX11_SYSTEM_TITLE_INFORM); }
        }
        /// <summary>
        /// Cm_Sys_NetworkConnecting reads MX14. SA02 holds near-identical text under a separate key
        /// with the "(SA02)" prefix, so the two are edited independently.
        /// </summary>
        public static string Cm_Sys_NetworkConnecting
        {
            get { return GetMsg(MX14_SYSTEM_MESSAGE_NETWORK_CONNECTING); }
        }
        public static string Cm_Sys_Waiting
        {
            get { return GetMsg(MX15_SYSTEM_MESSAGE_WAITING); }
        }
        public static string Cm_Sys_NoData
        {
            get { return GetMsg(MX16_SYSTEM_MESSAGE_NO_DATA); }
        }
        /// <summary>
        /// Cm_Sys_LoadingData is the last shortcut; MX12 and MX13 need arguments and have no
        /// property.
        /// </summary>
        public static string Cm_Sys_LoadingData
        {
            get { return GetMsg(MX17_SYSTEM_MESSAGE_LOADING_DATA); }
        }
        #endregion
        /// <summary>
        /// Base layer: writes an entry for every code field declared above, so after it runs GetMsg
        /// returns text, not a code, for each of them. The overlay methods below write the same
        /// codes and replace these texts.
        /// </summary>
        private static void MyFill_ForEnglish(ref Dictionary<string, string> dicmsg)
        {
            // Titles carry no code prefix; MT02 is not declared, so titles run from MT01 to MT04
            // with that gap.
            dicmsg[MT01_Title_GuideForBeginner] = "Guide for Beginner";
            dicmsg[MT03_Title_WelcomeNewServer] = "Welcome to new our server";
            dicmsg[MT04_Title_WelcomeCommon] = "Welcome to our game";

            // Texts carry bracketed colour markers such as [ffff00]…[-] and \r\n line breaks. This
            // class stores and returns them unchanged and leaves their interpretation to whatever
            // displays the text.
            dicmsg[M001_Msg_GuildForUsingSpecialItem] = "Wow, the dragon is very strong, you should use [ffff00]Special items (at the left)[-] to upgrade maximum your LifePoint, Power,... and use [ffff00]Combo-Attack[-] to fight the dragon.\r\n(For more: [ffff00]arcade.example[-])";
            // One placeholder, {0}, for the mail box; M002 is a _P1 code filled through
            // GetMsgWithFormat.
            dicmsg[M002_Msg_GuildForCheckingEmailToResetPassword_P1] = "Please check your mail box: {0} to reset password.";
            dicmsg[M110_HomeErr_MustCompleteOffline] = "(M110) You must complete at least one Offline stage before joining Online world.";
            dicmsg[M111_HomeErr_ShouldViewHelpOrCompleteOffline] = "(M111) You should watch [ffff00]Help[-], or Complete [ffff00]Offline stages[-] before joining Online world.";
            dicmsg[M112_HomeErr_CannotConnect] = "(M112) Please recheck your network and try to connect again.";
            dicmsg[M114_HomeErr_VersionTooOld] = "(M114) Your version is too old for OnlinePlaying.\r\nPlease uninstall and reinstall new version on Application Store or arcade.example";
            dicmsg[M120_HomeMsg_BonusFree] = "(M120) Please watch [ffff00]Ads Video[-] everywhere and Click on the [ffff00]Free Gold[-] button in Online mode to receive accumulated Gold bonus.";
            dicmsg[M121_RoomScrMsg_BonusFree] = "(M121) Please watch [ffff00]Ads Video[-] everywhere. And Click on the [ffff00]Free Gold[-] button (above) to receive accumulated Gold bonus.";
            // M122, SR07 and ST12 carry the same wording with different prefixes; each takes
            // minutes in {0}.
            dicmsg[M122_AdsBonus_WaitALittle] = "(M122) You will receive FreeGold after {0} minutes.";
            dicmsg[M123_AdsBonus_CannotLoadAds] = "(M123) Cannot load Ads Video. Please recheck your network to get [ffff00]Online Gold[-] bonus.";
            dicmsg[M124_AdsBonus_GotGold] = "(M124) You have received [ffff00]{0} Gold[-] accumulation from viewing [ffff00]Ads Videos[-]. Thank you.";
            // 25K is literal text here; only the player's Gold goes into {0}.
            dicmsg[M201_ServerListErr_NotEnoughGold_P1] = "(M201) You need at least 25K Gold to change Server.\r\nYour Gold is {0}.";

            // App name read by Cm_Sys_AppName; the Japanese, Korean and Russian overlays replace
            // it with their own value.
            dicmsg[MX01_APP_NAME] = "Polyline";
            dicmsg[MX02_SYSTEM_BUTTON_OK] = "OK";
            dicmsg[MX03_SYSTEM_BUTTON_CANCEL] = "Cancel";
            dicmsg[MX04_SYSTEM_BUTTON_YES] = "Yes";
            dicmsg[MX05_SYSTEM_BUTTON_NO] = "No";
            dicmsg[MX06_SYSTEM_BUTTON_IGNORE] = "Ignore";
            dicmsg[MX07_SYSTEM_BUTTON_ABORT] = "Abort";
            dicmsg[MX08_SYSTEM_BUTTON_RETRY] = "Retry";
            // The MX09 title reads "Warning", MX10 "Confirm" and MX11 "Inform".
            dicmsg[MX09_SYSTEM_TITLE_ALERT] = "Warning";
            dicmsg[MX10_SYSTEM_TITLE_CONFIRM] = "Confirm";
            dicmsg[MX11_SYSTEM_TITLE_INFORM] = "Inform";
            // MX12 takes a version in {0} shown inside brackets; MX13 takes a prefix in {0} before
            // its question.
            dicmsg[MX12_SYSTEM_MESSAGE_UPGRADE] = "Your application version [{0}] is too old.\r\nYou must update to latest version to continue playing.";
            dicmsg[MX13_SYSTEM_MESSAGE_INSTALL] = "{0} New version has already existed.\r\nDo you want to download and install ? ";
            dicmsg[MX14_SYSTEM_MESSAGE_NETWORK_CONNECTING] = "Connecting...";
            dicmsg[MX15_SYSTEM_MESSAGE_WAITING] = "Processing...";
            dicmsg[MX16_SYSTEM_MESSAGE_NO_DATA] = "No data found.";
            dicmsg[MX17_SYSTEM_MESSAGE_LOADING_DATA] = "Data loading...";
            // SA00 takes no argument; SA01, SA05 and SA07 embed a server description in {0}
            // between line breaks.
            dicmsg[SA00_APP_NETWORK_UNAVAILABLE] = "(SA00) Your device cannot connect to internet.\r\nPlease recheck your network.";
            dicmsg[SA01_APP_NETWORK_CONNECT_ERROR] = "(SA01) Cannot connect to server.\r\nPlease recheck your network and reconnect again.\r\nServer: {0}";
            // Same text as MX14 apart from the "(SA02)" prefix.
            dicmsg[SA02_APP_NETWORK_DISCONNECT] = "(SA02) Connecting...";
            dicmsg[SA03_APP_SERVER_CONTROL_DISCONNECT] = "(SA03) Server is maintaining.\r\nSorry for the inconvenience.";
            dicmsg[SA04_APP_SERVER_CONTROL_KICK] = "(SA04) Your account is logged in by another device.";
            dicmsg[SA05_APP_NETWORK_DISCONNECTED] = "(SA05) Cannot connect to server:\r\n{0}\r\nDo you want to reconnect?";
            dicmsg[SA06_APP_LOADING_CONFIG] = "(SA06) Loading config ...";
            dicmsg[SA07_APP_LOADING_CONFIG_ERROR] = "(SA07) Cannot connect to MasterServer:\r\n{0}\r\nPlease recheck your network and restart this application";
            // SA09 takes gold amount {0} and account {1}; SA10 takes an error detail in {0}.
            dicmsg[SA09_SHOP_MESSAGE_INFORM_BUY_GOLD_SUCCESS] = "(SA09) Buy Gold successfully.\r\nYou got {0} Gold for account {1}.";
            dicmsg[SA10_SHOP_MESSAGE_INFORM_BUY_GOLD_Fail] = "(SA10) Buy Gold failed.\r\nContact to our support: support@arcade.example.\r\nErr: {0}";
            dicmsg[SL01_LOGIN_INPUT_PLAYER_NAME_TITLE] = "(SL01) Register your NickName (a..Z,0..9)";
            dicmsg[SL02_LOGIN_INPUT_PLAYER_NAME_DESCRIPTION] = "(SL02) Please input the NickName (a..Z,0..9) that you want to use in {0}.";
            // SL04 and SL05 take the minimum length in {0} and the maximum in {1}; SL10 and SL11
            // repeat the same bounds after an "Invalid" line.
            dicmsg[SL04_LOGIN_ERROR_INPUT_ACCOUNT_PATTERN] = "(SL04) NickName is from {0} to {1} characters (a..Z,0..9).";
            dicmsg[SL05_LOGIN_ERROR_INPUT_PASSWORD_PATTERN] = "(SL05) Password is from {0} to {1} characters (a..Z,0..9).";
            dicmsg[SL06_LOGIN_NETWORK_UNAVAILABLE_DESKTOP] = "(SL06) Cannot connect to internet. Please recheck your network";
            dicmsg[SL07_LOGIN_NETWORK_UNAVAILABLE_MOBILE] = "(SL07) Cannot connect to internet. Do you want to open network setting?";
            dicmsg[SL08_LOGIN_ERROR_SERVER_INVALID] = "(SL08) NickName or password is incorrect. Please retry it again.";
            dicmsg[SL09_LOGIN_ERROR_SERVER_UNKNOWN] = "(SL09) Login error. Please retry again.\r\n Err:{0}";
            dicmsg[SL10_LOGIN_ERROR_INPUT_ACCOUNT_LENGTH] = "(SL10) Invalid NickName.\r\nNickName is from {0} to {1} characters (a..Z,0..9).";
            dicmsg[SL11_LOGIN_ERROR_INPUT_PASSWORD_LENGTH] = "(SL11) Invalid password.\r\nPassword is from {0} to {1} characters (a..Z,0..9).";
            // SL12 takes a recipient in {0} and the account in {1} wrapped in colour markers.
            dicmsg[SL12_LOGIN_FORGETPASSWORD_MESSAGE_CONFIRM] = "(SL12) Do you want to make request to {0} to reset password of account [ffff00]{1}[-]?";
            dicmsg[SL13_LOGIN_FORGETPASSWORD_MESSAGE_ERROR] = "(SL13) {0} cannot reset password because account [ffff00]{1}[-] is not registered by this device.";
            // SL14 puts the account in {0} and the new password in {1}, each in its own colour
            // marker.
            dicmsg[SL14_LOGIN_FORGETPASSWORD_MESSAGE_SUCCESS] = "(SL14) New password of account [ffff00]{0}[-] is [00ff00]{1}[-]";
            dicmsg[SL15_REGISTER_ERROR_SERVER_UNKNOWN] = "(SL15) Register new account error. Please retry it again.";
            dicmsg[SL16_REGISTER_ERROR_SERVER_ACCOUNT_EXISTED] = "(SL16) Your NickName is registered. Please retry with another NickName.";
            dicmsg[SL17_PasswordConfirmation_NotMatch] = "(SL17) Confirmation password is incorrect.";
            dicmsg[SL18_LOGIN_MESSAGE_SERVER_KICK] = "(SL18) Your account is logged in by another device.";
            dicmsg[SL19_LOGIN_MESSAGE_SERVER_FORCE] = "(SL19) Server is maintaining.\r\nSorry for the inconvenience.";
            // SL20 takes a server description in {0} and an error code in {1}; SL23 takes only the
            // error code in {0}.
            dicmsg[SL20_LOGIN_MESSAGE_SERVER_CONNECT_ERROR] = "(SL20) Cannot connect to server.\r\n{0}\r\nErrCode:{1}";
            dicmsg[SL23_LOGIN_ERROR_SIGNUP_UNKNOWN] = "(SL23) Register account error.\r\nErrCode:{0}";
            dicmsg[SL24_LOGIN_ERROR_SIGNUP_ACCNAME_EXISTING] = "(SL24) Register account error, NickName is existing";
            dicmsg[SL25_LOGIN_ERROR_SIGNUP_ACCNAME_INVALID] = "(SL25) Register new account failed, Invalid NickName (a..Z,0..9).";
            dicmsg[SL26_LOGIN_ERROR_SIGNUP_ACCPW_INVALID] = "(SL26) Register new account failed, Invalid Password (a..Z,0..9)";
            dicmsg[SL27_LOGIN_ERROR_SIGNUP_UEMAIL_EXISTING] = "(SL27) Register new account failed, Email is existed.";
            dicmsg[SL28_LOGIN_ERROR_SIGNUP_CALL_XWEB] = "(SL28) Register new account failed, Call XWeb failed.";
            // SL29 ends in a question, for a dialog offering to continue without an Email address.
            dicmsg[SL29_LOGIN_ERROR_SIGNUP_EMAIL_INVALID] = "(SL29) You should input Email in correct format to recovery account and receiving daily gift.\r\nDo you want to continue without Email?";

            // SP01, SP02, SP04 and SP06 take no arguments.
            dicmsg[SP01_PLAY_MESSAGE_LEAVE_REGISTRATION_FAILED] = "(SP01) Register leaving error. Please try again.";
            dicmsg[SP02_PLAY_MESSAGE_ERROR_TAKE_SEAT_UNKNOWN] = "(SP02) Take seat error. Please try again.";
            // SP03 takes required gold in {0} and current gold in {1}.
            dicmsg[SP03_PLAY_MESSAGE_ERROR_TABLE_JOIN_UNQUALIFIED] = "(SP03) You are not enough Gold.\r\nYou need at least {0} Gold units, your Gold is {1}";
            dicmsg[SP04_PLAY_MESSAGE_EXIT_MATCH] = "(SP04) Do you want to exit this match?";
            dicmsg[SP06_PLAY_MESSAGE_TAKED_SEAT] = "(SP06) You are taking a seat";
            // SR01 takes a gold amount in {0} wrapped in colour markers, like ST14.
            dicmsg[SR01_Room_MESSAGE_GOLD_FREE] = "(SR01) You got [ffff00]{0}[-] Gold for free. Good luck.";
            // SR02 repeats SL11's wording, and SR05 and SR06 repeat SL12 and SL17, each under its
            // own prefix.
            dicmsg[SR02_LOGIN_ERROR_INPUT_PASSWORD_PATTERN] = "(SR02) Invalid password.\r\nPassword is from {0} to {1} characters (a..Z,0..9).";
            dicmsg[SR05_LOGIN_FORGETPASSWORD_MESSAGE_CONFIRM] = "(SR05) Do you want to make request to {0} to reset password of account [ffff00]{1}[-]?";
            dicmsg[SR06_PasswordConfirmation_NotMatch] = "(SR06) Confirmation password is incorrect.";
            dicmsg[SR07_ROOM_MESSAGE_GOLD_FREE_TIME] = "(SR07) You will receive FreeGold after {0} minutes.";

            // SS02 and SS22 hold identical text under separate keys.
            dicmsg[SS02_ServerList_NotEnough_GOLD] = "(SS02) Not enough Gold.";
            // SS03 takes the cost in {0}; the two-minute wait is literal text.
            dicmsg[SS03_ServerList_INFORM_CHANGE_SEVER] = "(SS03) Cost for changing server is {0} Gold.\r\nApplication will be quited and you have to wait 2 minutes.\r\nDo you want to change server ?";
            dicmsg[SS04_ServerList_CHANGE_SEVER_SUCCESS] = "(SS04) Change Server :{0} successfully. System will quit automatically. Please wait a minute and restart application.";
            dicmsg[SS05_ServerList_CHANGE_SEVER_FAIL] = "(SS05) Change Server error. \r\nERR: {0}";
            dicmsg[SS22_Shop_NotEnough_GOLD] = "(SS22) Not enough Gold.";
            dicmsg[SS23_Shop_IS_BOUGHT] = "(SS23) This item is bought.";
            dicmsg[SS24_Shop_BUY_SUCCESS] = "(SS24) Buy item ... successfully.";
            dicmsg[SS25_Shop_BUY_FAILED] = "(SS25) Buy item ... failed.\r\nERR: {0}";
            dicmsg[SS26_Shop_BUY_GOLD_SUCCESS] = "(SS26) Thank you.\r\nBuy item {0} Gold ... successfully.";
            // SS26 takes an amount in {0}; SS27 takes an item in {0} and an error detail in {1}.
            dicmsg[SS27_Shop_BUY_GOLD_FAILED] = "(SS27) Sorry.\r\nBuy item {0} ... failed.\r\n ERR: {1}";

            // ST02, ST03 and ST07 to ST11 take no arguments.
            dicmsg[ST02_TABLE_CREATION_ERROR_UNKNOWN] = "(ST02) Create table error.";
            dicmsg[ST03_TABLE_CREATION_ERROR_UNQUALIFIED] = "(ST03) Not enough Gold to create table.";
            // ST04 to ST06 are captions without a code prefix; ST05's "Free For All" is kept
            // unchanged by the Japanese, Korean and Russian overlays.
            dicmsg[ST04_TABLE_CREATION_POLYLINE_TITLE] = "Create table";
            dicmsg[ST05_TABLE_CREATION_Options_POLYLINE] = "Free For All";
            dicmsg[ST06_TABLE_CREATION_PLACEHOLDER_PASSWORD] = "Table Password";
            dicmsg[ST07_TABLE_JOIN_ERROR_UNKNOWN] = "(ST07) This table is out of sync.\r\nPlease click Refresh and choose another table.";
            dicmsg[ST08_TABLE_JOIN_ERROR_SAME_IP] = "(ST08) Cannot play in this table because another player got same IP. Please join a table with password for playing same IP.";
            dicmsg[ST09_TABLE_JOIN_ERROR_INVALID_PASSWORD] = "(ST09) Incorrect table password.";
            dicmsg[ST10_TABLE_JOIN_ERROR_UNQUALIFIED] = "(ST10) Not enough Gold to play in this table.";
            dicmsg[ST11_TABLE_CREATION_ERROR_WAIT] = "(ST11) You cannot create table now.";
            dicmsg[ST12_TABLE_MESSAGE_GOLD_FREE_TIME] = "(ST12) You will receive FreeGold after {0} minutes.";
            dicmsg[ST14_TABLE_MESSAGE_GOLD_FREE] = "(ST14) You got [ffff00]{0}[-] Gold for free. Good luck.";
            // ST20 has one placeholder for the minimum length and no upper bound in English.
            dicmsg[ST20_LOGIN_ERROR_INPUT_PASSWORD_PATTERN] = "(ST20) Password is from {0} characters (a..Z,0..9).";
            dicmsg[ST26_PasswordConfirmation_NotMatch] = "(ST26) Confirmation password is incorrect.";
        }

        /// <summary>
        /// Vietnamese overlay: it writes the same set of codes as the English pass, so in
        /// Vietnamese mode every lookup returns Vietnamese text and no English entry is left
        /// behind.
        /// </summary>
        private static void MyFill_ForVietnamese(ref Dictionary<string, string> dicmsg)
        {
            dicmsg[MT01_Title_GuideForBeginner] = "Hướng dẫn người mới";
            dicmsg[MT03_Title_WelcomeNewServer] = "Chào đón khai trương Server";
            dicmsg[MT04_Title_WelcomeCommon] = "Chào mừng";

            // Colour markers and \r\n breaks appear in the same roles as in the English text; only
            // the words between them change.
            dicmsg[M001_Msg_GuildForUsingSpecialItem] = "Wow, Con rồng rất mạnh, bạn hãy hoá [ffff00]Bảo bối (phía trái)[-] để Nâng cấp Sức mạnh, Máu lên Max,... và sử dụng [ffff00]Tấn công liên hoàn (Combo)[-] để chiến thắng con rồng.\r\n(Chi tiết tại: [ffff00]arcade.example[-])";
            dicmsg[M002_Msg_GuildForCheckingEmailToResetPassword_P1] = "Xin hãy kiểm tra hòm Mail của bạn: {0} để thiết lập lại mật khẩu.";
            dicmsg[M110_HomeErr_MustCompleteOffline] = "(M110) Bạn cần hoàn thành tối thiểu 1 bài Offline trước khi gia nhập thế giới Online.";
            dicmsg[M111_HomeErr_ShouldViewHelpOrCompleteOffline] = "(M111) Bạn nên xem [ffff00]Hướng dẫn[-], hoặc [ffff00]chơi Offline[-] trước khi gia nhập thế giới Online.";
            dicmsg[M112_HomeErr_CannotConnect] = "(M112) Hãy kiểm tra lại mạng và kết nối lại.";
            dicmsg[M114_HomeErr_VersionTooOld] = "(M114) Phiên bản quá cũ để chơi Online.\r\nHãy gỡ và cài lại phiên bản mới trên Chợ Ứng Dụng hoặc vào arcade.example";
            dicmsg[M120_HomeMsg_BonusFree] = "(M120) Vui lòng xem [ffff00]Video quảng cáo[-] mọi nơi & Bấm vào nút [ffff00]Free Gold[-] trong chế độ Online để nhận tích luỹ Gold thưởng.";
            dicmsg[M121_RoomScrMsg_BonusFree] = "(M121) Vui lòng xem [ffff00]Video quảng cáo[-] mọi nơi & Bấm vào nút [ffff00]Free Gold[-] (phía trên) để nhận tích luỹ Gold thưởng.";
            dicmsg[M122_AdsBonus_WaitALittle] = "(M122) Bạn sẽ nhận được Gold miễn phí sau {0} phút nữa.";
            dicmsg[M123_AdsBonus_CannotLoadAds] = "(M123) Chưa tải được Quảng cáo. Vui lòng kiểm tra lại mạng của bạn để nhận thưởng [ffff00]Online Gold[-].";
            dicmsg[M124_AdsBonus_GotGold] = "(M124) Bạn đã nhận được tích luỹ [ffff00]{0} Gold[-] từ xem [ffff00]Video Quảng cáo[-]. Xin cảm ơn.";
            // 25K stays literal; {0} receives the player's Gold as in English.
            dicmsg[M201_ServerListErr_NotEnoughGold_P1] = "(M201) Bạn cần tối thiểu 25K Gold để chuyển Server.\r\nSố Gold của bạn là {0}.";

            // The app name and the OK label keep the English value in this overlay.
            dicmsg[MX01_APP_NAME] = "Polyline";
            dicmsg[MX02_SYSTEM_BUTTON_OK] = "OK";
            dicmsg[MX03_SYSTEM_BUTTON_CANCEL] = "Hủy";
            dicmsg[MX04_SYSTEM_BUTTON_YES] = "Có";
            dicmsg[MX05_SYSTEM_BUTTON_NO] = "Không";
            dicmsg[MX06_SYSTEM_BUTTON_IGNORE] = "Bỏ qua";
            dicmsg[MX07_SYSTEM_BUTTON_ABORT] = "Hủy bỏ";
            dicmsg[MX08_SYSTEM_BUTTON_RETRY] = "Thử lại";
            dicmsg[MX09_SYSTEM_TITLE_ALERT] = "Cảnh báo";
            dicmsg[MX10_SYSTEM_TITLE_CONFIRM] = "Xác nhận";
            dicmsg[MX11_SYSTEM_TITLE_INFORM] = "Thông báo";
            dicmsg[MX12_SYSTEM_MESSAGE_UPGRADE] = "Phiên bản của bạn [{0}] quá cũ.\r\nBạn phải cập nhật phiên bản mới nhất để tiếp tục chơi.";
            dicmsg[MX13_SYSTEM_MESSAGE_INSTALL] = "{0} Đã có ứng dụng chạy cho thiết bị của bạn.\r\nBạn có muốn tải và cài đặt không?";
            dicmsg[MX14_SYSTEM_MESSAGE_NETWORK_CONNECTING] = "Đang kết nối...";
            dicmsg[MX15_SYSTEM_MESSAGE_WAITING] = "Đang xử lý...";
            dicmsg[MX16_SYSTEM_MESSAGE_NO_DATA] = "Không có dữ liệu";
            dicmsg[MX17_SYSTEM_MESSAGE_LOADING_DATA] = "Đang tải dữ liệu...";
            dicmsg[SA00_APP_NETWORK_UNAVAILABLE] = "(SA00) Thiết bị của bạn không có kết nối tới internet.\r\nHãy kiểm tra lại mạng.";
            dicmsg[SA01_APP_NETWORK_CONNECT_ERROR] = "(SA01) Không thể kết nối tới máy chủ.\r\nHãy kiểm tra lại mạng và thử kết nối lại.\r\nMáy chủ: {0}";
            dicmsg[SA02_APP_NETWORK_DISCONNECT] = "(SA02) Đang kết nối...";
            dicmsg[SA03_APP_SERVER_CONTROL_DISCONNECT] = "(SA03) Máy chủ đang được bảo trì.\r\nXin lỗi bạn vì sự bất tiện này.";
            dicmsg[SA04_APP_SERVER_CONTROL_KICK] = "(SA04) Tài khoản của bạn vừa được đăng nhập từ thiết bị khác.";
            dicmsg[SA05_APP_NETWORK_DISCONNECTED] = "(SA05) Không thể kết nối tới máy chủ:\r\n{0}\r\nBạn có muốn thử kết nối lại không?";
            dicmsg[SA06_APP_LOADING_CONFIG] = "(SA06) Đang tải cấu hình...";
            dicmsg[SA07_APP_LOADING_CONFIG_ERROR] = "(SA07) Không thể kết nối tới MasterServer:\r\n{0}\r\nHãy kiểm tra kết nối mạng và chạy lại ứng dụng.";
            // Same argument order as English: gold amount {0}, then account {1}.
            dicmsg[SA09_SHOP_MESSAGE_INFORM_BUY_GOLD_SUCCESS] = "(SA09) Mua Gold thành công.\r\nBạn nhận được {0} Gold cho tài khoản {1}.";
            dicmsg[SA10_SHOP_MESSAGE_INFORM_BUY_GOLD_Fail] = "(SA10) Mua Gold thất bại.\r\nLiên hệ support@arcade.example để được hỗ trợ.\r\nErr: {0}.";
            dicmsg[SL01_LOGIN_INPUT_PLAYER_NAME_TITLE] = "(SL01) Đăng ký tên người chơi (a..Z,0..9)";
            dicmsg[SL02_LOGIN_INPUT_PLAYER_NAME_DESCRIPTION] = "(SL02) Vui lòng nhập tên tài khoản (NickName - a..Z,0..9) mà bạn muốn sử dụng trong {0}.";
            dicmsg[SL04_LOGIN_ERROR_INPUT_ACCOUNT_PATTERN] = "(SL04) Tên tài khoản phải có từ {0} tới {1} ký tự (a..Z,0..9).";
            dicmsg[SL05_LOGIN_ERROR_INPUT_PASSWORD_PATTERN] = "(SL05) Mật khẩu phải có từ {0} tới {1} ký tự (a..Z,0..9).";
            dicmsg[SL06_LOGIN_NETWORK_UNAVAILABLE_DESKTOP] = "(SL06) Không thể kết nối tới internet. Hãy kiểm tra lại mạng.";
            dicmsg[SL07_LOGIN_NETWORK_UNAVAILABLE_MOBILE] = "(SL07) Không thể kết nối tới internet. Bạn có muốn mở mục cấu hình mạng trên máy không?";
            dicmsg[SL08_LOGIN_ERROR_SERVER_INVALID] = "(SL08) Tài khoản hoặc mật khẩu của bạn không chính xác. Vui lòng nhập lại!";
            dicmsg[SL09_LOGIN_ERROR_SERVER_UNKNOWN] = "(SL09) Có lỗi khi đăng nhập. Vui lòng đăng nhập lại.\r\n Err:{0}";
            dicmsg[SL10_LOGIN_ERROR_INPUT_ACCOUNT_LENGTH] = "(SL10) Tài khoản không hợp lệ.\r\nĐộ dài phải từ {0} tới {1} ký tự (a..Z,0..9).";
            dicmsg[SL11_LOGIN_ERROR_INPUT_PASSWORD_LENGTH] = "(SL11) Mật khẩu không hợp lệ.\r\nĐộ dài phải từ {0} tới {1} ký tự (a..Z,0..9).";
            // SL12 keeps {0} before {1}, matching the English order.
            dicmsg[SL12_LOGIN_FORGETPASSWORD_MESSAGE_CONFIRM] = "(SL12) Bạn có chắc chắn muốn yêu cầu {0} thiết lập lại mật khẩu cho tài khoản [ffff00]{1}[-] không?";
            dicmsg[SL13_LOGIN_FORGETPASSWORD_MESSAGE_ERROR] = "(SL13) {0} không thể thiết lập lại mật khẩu do tài khoản [ffff00]{1}[-] không được đăng ký bởi thiết bị này.";
            dicmsg[SL14_LOGIN_FORGETPASSWORD_MESSAGE_SUCCESS] = "(SL14) Mật khẩu mới của tài khoản [ffff00]{0}[-] là [00ff00]{1}[-].";
            dicmsg[SL15_REGISTER_ERROR_SERVER_UNKNOWN] = "(SL15) Có lỗi khi đăng ký tài khoản mới. Vui lòng đăng ký lại.";
            dicmsg[SL16_REGISTER_ERROR_SERVER_ACCOUNT_EXISTED] = "(SL16) Tài khoản của bạn đã được đăng ký rồi! Vui lòng sử dụng tài khoản khác.";
            dicmsg[SL17_PasswordConfirmation_NotMatch] = "(SL17) Mật khẩu nhập lại không khớp với mật khẩu gốc.";
            dicmsg[SL18_LOGIN_MESSAGE_SERVER_KICK] = "(SL18) Tài khoản của bạn vừa được đăng nhập từ thiết bị khác!";
            dicmsg[SL19_LOGIN_MESSAGE_SERVER_FORCE] = "(SL19) Máy chủ đang được bảo trì.\r\nXin lỗi bạn vì sự bất tiện này.";
            dicmsg[SL20_LOGIN_MESSAGE_SERVER_CONNECT_ERROR] = "(SL20) Không thể kết nối tới máy chủ.\r\n{0}\r\nErrCode:{1}";
            dicmsg[SL23_LOGIN_ERROR_SIGNUP_UNKNOWN] = "(SL23) Lỗi khi đăng kí tài khoản.\r\nErrCode:{0}";
            dicmsg[SL24_LOGIN_ERROR_SIGNUP_ACCNAME_EXISTING] = "(SL24) Lỗi khi đăng kí tài khoản, NickName đã tồn tại.";
            dicmsg[SL25_LOGIN_ERROR_SIGNUP_ACCNAME_INVALID] = "(SL25) Lỗi khi đăng kí tài khoản, NickName không hợp lệ (a..Z,0..9).";
            dicmsg[SL26_LOGIN_ERROR_SIGNUP_ACCPW_INVALID] = "(SL26) Lỗi khi đăng kí tài khoản, Mật khẩu không hợp lệ (a..Z,0..9).";
            dicmsg[SL27_LOGIN_ERROR_SIGNUP_UEMAIL_EXISTING] = "(SL27) Lỗi khi đăng kí tài khoản, Email đã tồn tại.";
            dicmsg[SL28_LOGIN_ERROR_SIGNUP_CALL_XWEB] = "(SL28) Lỗi khi đăng kí tài khoản, Lỗi khi gọi XWeb.";
            dicmsg[SL29_LOGIN_ERROR_SIGNUP_EMAIL_INVALID] = "(SL29) Bạn cần nhập Email đúng khuôn dạng để phục hồi tài khoản và nhận quà hàng ngày.\r\nBạn vẫn muốn tiếp tục mà không cần Email?.";

            dicmsg[SP01_PLAY_MESSAGE_LEAVE_REGISTRATION_FAILED] = "(SP01) Có lỗi khi đăng ký rời bàn! Bạn vui lòng thử lại.";
            dicmsg[SP02_PLAY_MESSAGE_ERROR_TAKE_SEAT_UNKNOWN] = "(SP02) Có lỗi khi lấy ghế. Bạn vui lòng thử lại.";
            // SP03 takes required gold in {0} and current gold in {1}, as in English.
            dicmsg[SP03_PLAY_MESSAGE_ERROR_TABLE_JOIN_UNQUALIFIED] = "(SP03) Bạn không đủ Gold.\r\nBạn cần có ít nhất {0} Gold, Số Gold bạn đang có là {1}.";
            dicmsg[SP04_PLAY_MESSAGE_EXIT_MATCH] = "(SP04) Bạn chắc chắn muốn thoát ván đấu?";
            dicmsg[SP06_PLAY_MESSAGE_TAKED_SEAT] = "(SP06) Bạn đã ngồi ghế";
            dicmsg[SR01_Room_MESSAGE_GOLD_FREE] = "(SR01) Hệ thống tặng bạn [ffff00]{0}[-] Gold miễn phí. Chúc bạn chơi game vui vẻ!";
            dicmsg[SR02_LOGIN_ERROR_INPUT_PASSWORD_PATTERN] = "(SR02) Mật khẩu không hợp lệ.\r\nMật khẩu phải từ {0} tới {1} ký tự (a..Z,0..9).";
            dicmsg[SR05_LOGIN_FORGETPASSWORD_MESSAGE_CONFIRM] = "(SR05) Bạn có chắc chắn muốn yêu cầu {0} thiết lập lại mật khẩu cho tài khoản [ffff00]{1}[-] không?";
            dicmsg[SR06_PasswordConfirmation_NotMatch] = "(SR06) Mật khẩu nhập lại không khớp với mật khẩu gốc.";
            dicmsg[SR07_ROOM_MESSAGE_GOLD_FREE_TIME] = "(SR07) Bạn sẽ nhận được Gold miễn phí sau {0} phút nữa.";

            dicmsg[SS02_ServerList_NotEnough_GOLD] = "(SS02) Không đủ Gold.";
            // The two-minute wait is literal text here as well; only the cost is a placeholder.
            dicmsg[SS03_ServerList_INFORM_CHANGE_SEVER] = "(SS03) Chi phí chuyển server là {0} Gold.\r\nỨng dụng sẽ thoát và bạn phải chờ 2 phút.\r\nBạn đã chắc chắn muốn chuyển server?";
            dicmsg[SS04_ServerList_CHANGE_SEVER_SUCCESS] = "(SS04) Chuyển Server :{0} thành công. Hệ thống sẽ tự thoát. Bạn vui lòng đợi trong 2 phút Trước khi bật lại ứng dụng.";
            dicmsg[SS05_ServerList_CHANGE_SEVER_FAIL] = "(SS05) Chuyển Server thất bại. \r\nERR: {0}";
            dicmsg[SS22_Shop_NotEnough_GOLD] = "(SS22) Không đủ Gold.";
            dicmsg[SS23_Shop_IS_BOUGHT] = "(SS23) Bạn đã mua vật phẩm rồi.";
            dicmsg[SS24_Shop_BUY_SUCCESS] = "(SS24) Mua vật phẩm thành công.";
            dicmsg[SS25_Shop_BUY_FAILED] = "(SS25) Mua vật phẩm thất bại.\r\nERR: {0}";
            dicmsg[SS26_Shop_BUY_GOLD_SUCCESS] = "(SS26) Xin cảm ơn.\r\nBạn đã mua {0} Gold thành công.";
            dicmsg[SS27_Shop_BUY_GOLD_FAILED] = "(SS27) Xin lỗi.\r\nBạn mua {0} thất bại.\r\n ERR: {1}.";

            dicmsg[ST02_TABLE_CREATION_ERROR_UNKNOWN] = "(ST02) Có lỗi xảy ra khi tạo bàn!";
            dicmsg[ST03_TABLE_CREATION_ERROR_UNQUALIFIED] = "(ST03) Bạn không đủ Gold để tạo bàn!";
            dicmsg[ST04_TABLE_CREATION_POLYLINE_TITLE] = "Tạo bàn chơi";
            dicmsg[ST05_TABLE_CREATION_Options_POLYLINE] = "Tự do";
            dicmsg[ST06_TABLE_CREATION_PLACEHOLDER_PASSWORD] = "Mật khẩu";
            dicmsg[ST07_TABLE_JOIN_ERROR_UNKNOWN] = "(ST07) Bàn này bị mất đồng bộ dữ liệu.\r\nHãy bấm Refresh và chọn bàn khác.";
            dicmsg[ST08_TABLE_JOIN_ERROR_SAME_IP] = "(ST08) Bạn không chơi được bàn này vì có người cùng IP. Để chơi cùng IP, bạn hãy tạo bàn có mật khẩu.";
            dicmsg[ST09_TABLE_JOIN_ERROR_INVALID_PASSWORD] = "(ST09) Mật khẩu vào bàn không đúng.";
            dicmsg[ST10_TABLE_JOIN_ERROR_UNQUALIFIED] = "(ST10) Bạn không đủ Gold để chơi bàn này.";
            dicmsg[ST11_TABLE_CREATION_ERROR_WAIT] = "(ST11) Bạn Được phép tạo bàn lúc này.";
            dicmsg[ST12_TABLE_MESSAGE_GOLD_FREE_TIME] = "(ST12) Bạn sẽ nhận được Gold miễn phí sau {0} phút nữa.";
            dicmsg[ST14_TABLE_MESSAGE_GOLD_FREE] = "(ST14) Hệ thống tặng bạn [ffff00]{0}[-] Gold miễn phí. Chúc bạn chơi game vui vẻ!";
            // This ST20 text has one placeholder, {0}, like English.
            dicmsg[ST20_LOGIN_ERROR_INPUT_PASSWORD_PATTERN] = "(ST20) Mật khẩu phải có ít nhất {0} ký tự bao gồm cả chữ và số";
            dicmsg[ST26_PasswordConfirmation_NotMatch] = "(ST26) Mật khẩu nhập lại không khớp với mật khẩu gốc.";
        }

        /// <summary>
        /// Japanese overlay; like the others it replaces the English entries for the same set of
        /// codes.
        /// </summary>
        private static void MyFill_ForJapanese(ref Dictionary<string, string> dicmsg)
        {
            dicmsg[MT01_Title_GuideForBeginner] = "初心者のためのガイド";
            dicmsg[MT03_Title_WelcomeNewServer] = "新しいサーバーへようこそ";
            dicmsg[MT04_Title_WelcomeCommon] = "私たちのゲームへようこそ";

            // The colour markers enclose the translated item names; their positions differ from
            // English, but the markers themselves are unchanged.
            dicmsg[M001_Msg_GuildForUsingSpecialItem] = "うわー、ドラゴンは非常に強いです、あなたは最大のあなたのライフポイント、パワーをアップグレードするために [ffff00]特別なアイテム（左側にある）[-]を使うべきです... そして [ffff00]コンボアタック[-]を使ってドラゴンと戦ってください。\r\n （詳細は [ffff00]arcade.example[-]）";
            dicmsg[M002_Msg_GuildForCheckingEmailToResetPassword_P1] = "パスワードをリセットするためにあなたのメールボックス {0} をチェックしてください. ";
            dicmsg[M110_HomeErr_MustCompleteOffline] = "(M110) オンラインの世界に参加する前に、少なくとも1つのオフラインミッションを完了する必要があります. ";
            dicmsg[M111_HomeErr_ShouldViewHelpOrCompleteOffline] = "(M111) オンラインの世界に参加する前に、 [ffff00]ヘルプ[-]、または [ffff00]オフラインミッションを完了[-]してください. ";
            dicmsg[M112_HomeErr_CannotConnect] = "(M112) ネットワークを再確認して、もう一度接続してください. ";
            dicmsg[M114_HomeErr_VersionTooOld] = "(M114) あなたのバージョンはオンラインプレイには古すぎます. \r\n Application Storeまたはarcade.exampleから新しいバージョンをアンインストールして再インストールしてください. ";
            dicmsg[M120_HomeMsg_BonusFree] = "(M120) どこでも [ffff00]広告ビデオ[-] を見て、オンラインモードで [ffff00]Free Gold[-] ボタンをクリックして、累積されたゴールドボーナスを受けてください.";
            dicmsg[M121_RoomScrMsg_BonusFree] = "(M121) どこでも [ffff00]広告ビデオ[-] を見てください。 そして、上の [ffff00]Free Gold[-] ボタンをクリックして、累積されたゴールドボーナスを受け取ります.";
            dicmsg[M122_AdsBonus_WaitALittle] = "(M122) あなたは {0} 分後にFreeGoldを受け取るでしょう.";
            dicmsg[M123_AdsBonus_CannotLoadAds] = "(M123) 広告ビデオを読み込めません. [ffff00]OnlineGold[-] ボーナスを得るためにあなたのネットワークを再確認してください.";
            dicmsg[M124_AdsBonus_GotGold] = "(M124) [ffff00]広告ビデオ[-] の表示から [ffff00]{0} Gold[-] の累積を受け取りました。 ありがとうございました.";
            dicmsg[M201_ServerListErr_NotEnoughGold_P1] = "(M201) サーバーを変更するには最低 25K ゴールドが必要です. \r\nあなたの金は {0} です. ";

            // This overlay replaces the app name read by Cm_Sys_AppName.
            dicmsg[MX01_APP_NAME] = "ファンタジーポリライン";
            dicmsg[MX02_SYSTEM_BUTTON_OK] = "OK";
            dicmsg[MX03_SYSTEM_BUTTON_CANCEL] = "キャンセル";
            dicmsg[MX04_SYSTEM_BUTTON_YES] = "はい";
            dicmsg[MX05_SYSTEM_BUTTON_NO] = "いいえ";
            dicmsg[MX06_SYSTEM_BUTTON_IGNORE] = "無視する";
            dicmsg[MX07_SYSTEM_BUTTON_ABORT] = "アボート";
            dicmsg[MX08_SYSTEM_BUTTON_RETRY] = "リトライ";
            dicmsg[MX09_SYSTEM_TITLE_ALERT] = "警告";
            dicmsg[MX10_SYSTEM_TITLE_CONFIRM] = "確認する";
            dicmsg[MX11_SYSTEM_TITLE_INFORM] = "知らせる";
            dicmsg[MX12_SYSTEM_MESSAGE_UPGRADE] = "アプリケーションのバージョン[ {0} ]は古すぎます. \r\nプレイを続けるには最新バージョンにアップデートする必要があります. ";
            dicmsg[MX13_SYSTEM_MESSAGE_INSTALL] = " {0} 新しいバージョンは既に存在します. \r\nダウンロードしてインストールしますか？";
            dicmsg[MX14_SYSTEM_MESSAGE_NETWORK_CONNECTING] = "接続しています...";
            dicmsg[MX15_SYSTEM_MESSAGE_WAITING] = "処理...";
            dicmsg[MX16_SYSTEM_MESSAGE_NO_DATA] = "何もデータが見つかりませんでした. ";
            dicmsg[MX17_SYSTEM_MESSAGE_LOADING_DATA] = "データ読み込み中...";
            dicmsg[SA00_APP_NETWORK_UNAVAILABLE] = "(SA00) お使いのデバイスはインターネットに接続できません. \r\nネットワークを再確認してください. ";
            dicmsg[SA01_APP_NETWORK_CONNECT_ERROR] = "(SA01) サーバーに接続できません. \r\nネットワークを再確認して、もう一度再接続してください. \r\nサーバー： {0} ";
            dicmsg[SA02_APP_NETWORK_DISCONNECT] = "(SA02) システムが接続中です...";
            dicmsg[SA03_APP_SERVER_CONTROL_DISCONNECT] = "(SA03) サーバーはメンテナンス中です. \r\nご不便おかけしてすみません. ";
            dicmsg[SA04_APP_SERVER_CONTROL_KICK] = "(SA04) あなたのアカウントは他の端末によってログインされています. ";
            dicmsg[SA05_APP_NETWORK_DISCONNECTED] = "(SA05) サーバーに接続できません：\r\n  {0} . \r\n再接続しますか？";
            dicmsg[SA06_APP_LOADING_CONFIG] = "(SA06) 設定を読み込んでいます...";
            dicmsg[SA07_APP_LOADING_CONFIG_ERROR] = "(SA07)  MasterServerに接続できません：\r\n  {0} . \r\nネットワークを再確認して、このアプリケーションを再起動してください. ";
            // SA09 here mentions {1} before {0}; callers still pass the amount first and the
            // account second.
            dicmsg[SA09_SHOP_MESSAGE_INFORM_BUY_GOLD_SUCCESS] = "(SA09) 金を購入しました. \r\nアカウント {1} の {0} ゴールドを手に入れました. ";
            dicmsg[SA10_SHOP_MESSAGE_INFORM_BUY_GOLD_Fail] = "(SA10) 金の購入に失敗しました. \r\nサポートに連絡してください：support@arcade.example .\r\n Err： {0} ";
            dicmsg[SL01_LOGIN_INPUT_PLAYER_NAME_TITLE] = "(SL01)ニックネームを登録してください(a..Z,0..9)";
            dicmsg[SL02_LOGIN_INPUT_PLAYER_NAME_DESCRIPTION] = "(SL02){0}に使用したいニックネーム(a..Z,0..9)を入力してください. ";
            dicmsg[SL04_LOGIN_ERROR_INPUT_ACCOUNT_PATTERN] = "(SL04)ニックネームは{0}から{1}文字です(a..Z,0..9) ";
            dicmsg[SL05_LOGIN_ERROR_INPUT_PASSWORD_PATTERN] = "(SL05)パスワードは{0}から{1}文字までです(a..Z,0..9) ";
            dicmsg[SL06_LOGIN_NETWORK_UNAVAILABLE_DESKTOP] = "(SL06)インターネットに接続できません. ネットワークを再確認してください";
            dicmsg[SL07_LOGIN_NETWORK_UNAVAILABLE_MOBILE] = "(SL07)インターネットに接続できません. ネットワーク設定を開きますか？";
            dicmsg[SL08_LOGIN_ERROR_SERVER_INVALID] = "(SL08)ニックネームまたはパスワードが正しくありません (a..Z, 0..9) もう一度やり直してください. ";
            dicmsg[SL09_LOGIN_ERROR_SERVER_UNKNOWN] = "(SL09)ログインエラーもう一度やり直してください. .\r\nエラー：{0}";
            dicmsg[SL10_LOGIN_ERROR_INPUT_ACCOUNT_LENGTH] = "(SL10)ニックネームが無効です. .\r\nニックネームは{0}から{1}文字までです(a..Z,0..9) ";
            dicmsg[SL11_LOGIN_ERROR_INPUT_PASSWORD_LENGTH] = "(SL11)無効なパスワードです. .\r\nパスワードは{0}から{1}文字(a..Z,0..9)です. ";
            // SL12 places the account {1} before the recipient {0}; the call from the English
            // order still fills both.
            dicmsg[SL12_LOGIN_FORGETPASSWORD_MESSAGE_CONFIRM] = "(SL12)アカウント[ffff00]{1}[-]のパスワードをリセットするように{0}に要求しますか？";
            dicmsg[SL13_LOGIN_FORGETPASSWORD_MESSAGE_ERROR] = "(SL13)アカウント[ffff00]{1}[-]がこのデバイスに登録されていないため、{0}はパスワードをリセットできません. ";
            dicmsg[SL14_LOGIN_FORGETPASSWORD_MESSAGE_SUCCESS] = "(SL14)アカウント[ffff00]{0}[-]の新しいパスワードは[00ff00]{1}[-]です. ";
            dicmsg[SL15_REGISTER_ERROR_SERVER_UNKNOWN] = "(SL15)新規アカウント登録エラーもう一度やり直してください. ";
            dicmsg[SL16_REGISTER_ERROR_SERVER_ACCOUNT_EXISTED] = "(SL16)あなたのニックネームが登録されました. 別のニックネームで再試行してください. ";
            dicmsg[SL17_PasswordConfirmation_NotMatch] = "(SL17)確認パスワードが正しくありません. ";
            dicmsg[SL18_LOGIN_MESSAGE_SERVER_KICK] = "(SL18)あなたのアカウントは他の端末からログインしています. ";
            dicmsg[SL19_LOGIN_MESSAGE_SERVER_FORCE] = "(SL19)サーバーはメンテナンス中です. .\r\nご不便おかけしてすみません. ";
            dicmsg[SL20_LOGIN_MESSAGE_SERVER_CONNECT_ERROR] = "(SL20)サーバーに接続できません. .\r\n {0} .\r\n ErrCode：{1}";
            dicmsg[SL23_LOGIN_ERROR_SIGNUP_UNKNOWN] = "(SL23)アカウント登録エラーです. .\r\n ErrCode：{0}";
            dicmsg[SL24_LOGIN_ERROR_SIGNUP_ACCNAME_EXISTING] = "(SL24)アカウント登録エラー、ニックネームは存在します";
            dicmsg[SL25_LOGIN_ERROR_SIGNUP_ACCNAME_INVALID] = "(SL25)新しいアカウントの登録に失敗しました、無効なニックネーム(a..Z,0..9) ";
            dicmsg[SL26_LOGIN_ERROR_SIGNUP_ACCPW_INVALID] = "(SL26)新規アカウントの登録に失敗しました、無効なパスワード(a..Z,0..9)";
            dicmsg[SL27_LOGIN_ERROR_SIGNUP_UEMAIL_EXISTING] = "(SL27)新規アカウントの登録に失敗しました、Eメールが存在します. ";
            dicmsg[SL28_LOGIN_ERROR_SIGNUP_CALL_XWEB] = "(SL28)新規アカウントの登録に失敗し、XWebの呼び出しに失敗しました. ";
            dicmsg[SL29_LOGIN_ERROR_SIGNUP_EMAIL_INVALID] = "(SL29)回復口座に正しい形式でEメールを入力し、毎日の贈り物を受け取る必要があります. .\r\n Eメールなしで続行しますか？";

            dicmsg[SP01_PLAY_MESSAGE_LEAVE_REGISTRATION_FAILED] = "(SP01) テーブルを離れるときにエラーが発生しました.  もう一度やり直してください. ";
            dicmsg[SP02_PLAY_MESSAGE_ERROR_TAKE_SEAT_UNKNOWN] = "(SP02) 着席時のエラー もう一度やり直してください. ";
            dicmsg[SP03_PLAY_MESSAGE_ERROR_TABLE_JOIN_UNQUALIFIED] = "(SP03)あなたは十分な金ではありません.\r\n あなたは少なくとも{0}ゴールドのユニットが必要です、あなたのゴールドは{1}です";
            dicmsg[SP04_PLAY_MESSAGE_EXIT_MATCH] = "(SP04)この試合を終了しますか？";
            dicmsg[SP06_PLAY_MESSAGE_TAKED_SEAT] = "(SP06)あなたは着席しています";
            dicmsg[SR01_Room_MESSAGE_GOLD_FREE] = "(SR01)あなたは無料で [ffff00] {0} [-] Goldを手に入れた. がんばろう. ";
            dicmsg[SR02_LOGIN_ERROR_INPUT_PASSWORD_PATTERN] = "(SR02)無効なパスワードです. \r\nパスワードは {0} から {1} 文字(a..Z,0..9)です";
            dicmsg[SR05_LOGIN_FORGETPASSWORD_MESSAGE_CONFIRM] = "(SR05)アカウント [ffff00] {1} [-]のパスワードをリセットするように {0} に要求しますか？";
            dicmsg[SR06_PasswordConfirmation_NotMatch] = "(SR06)確認パスワードが正しくありません. ";
            dicmsg[SR07_ROOM_MESSAGE_GOLD_FREE_TIME] = "(SR07)あなたは {0} 分後にFreeGoldを受け取るでしょう. ";

            dicmsg[SS02_ServerList_NotEnough_GOLD] = "(SS02) 金が足りません. ";
            dicmsg[SS03_ServerList_INFORM_CHANGE_SEVER] = "(SS03) サーバーを変更するための費用は {0} ゴールドです. \r\n申し込みは終了し、2分待たなければなりません. サーバーを変更しますか？";
            dicmsg[SS04_ServerList_CHANGE_SEVER_SUCCESS] = "(SS04) サーバーの変更： {0} . システムは自動的に終了します. 少し待ってからアプリケーションを再起動してください. ";
            dicmsg[SS05_ServerList_CHANGE_SEVER_FAIL] = "(SS05) サーバーの変更エラー.\r\nエラー： {0} ";
            dicmsg[SS22_Shop_NotEnough_GOLD] = "(SS22) 金が足りません. ";
            dicmsg[SS23_Shop_IS_BOUGHT] = "(SS23) この商品は買いました. ";
            dicmsg[SS24_Shop_BUY_SUCCESS] = "(SS24) 商品を購入...成功しました. ";
            dicmsg[SS25_Shop_BUY_FAILED] = "(SS25) 商品を購入しました...失敗しました. \r\nエラー： {0} ";
            dicmsg[SS26_Shop_BUY_GOLD_SUCCESS] = "(SS26)  ありがとうございます.  商品を購入する： {0} ゴールドは無事終了しました. ";
            dicmsg[SS27_Shop_BUY_GOLD_FAILED] = "(SS27)  すみません. \r\n 商品を購入する： {0} ゴールドが失敗しました. \r\n ERR： {1} ";

            dicmsg[ST02_TABLE_CREATION_ERROR_UNKNOWN] = "(ST02)  テーブル作成時のエラー";
            dicmsg[ST03_TABLE_CREATION_ERROR_UNQUALIFIED] = "(ST03) テーブルを作成するのに十分なゴールドがありません. ";
            dicmsg[ST04_TABLE_CREATION_POLYLINE_TITLE] = "テーブルを作成";
            // ST05 keeps the English caption in this overlay.
            dicmsg[ST05_TABLE_CREATION_Options_POLYLINE] = "Free For All";
            dicmsg[ST06_TABLE_CREATION_PLACEHOLDER_PASSWORD] = "テーブルパスワード";
            dicmsg[ST07_TABLE_JOIN_ERROR_UNKNOWN] = "(ST07)  このテーブルは同期していません. \r\n [Refresh] ボタンをクリックしてから別のテーブルを選択してください. ";
            dicmsg[ST08_TABLE_JOIN_ERROR_SAME_IP] = "(ST08) 他のプレイヤーが同じIPを取得したため、このテーブルでプレーすることはできません. 同じIPをプレイするためのパスワードでテーブルに参加してください. ";
            dicmsg[ST09_TABLE_JOIN_ERROR_INVALID_PASSWORD] = "(ST09) テーブルパスワードが正しくありません. ";
            dicmsg[ST10_TABLE_JOIN_ERROR_UNQUALIFIED] = "(ST10) このテーブルでプレーするには金が足りません. ";
            dicmsg[ST11_TABLE_CREATION_ERROR_WAIT] = "(ST11) 今すぐテーブルを作成することはできません. ";
            dicmsg[ST12_TABLE_MESSAGE_GOLD_FREE_TIME] = "(ST12) あなたは {0} 分後にFreeGoldを受け取るでしょう. ";
            dicmsg[ST14_TABLE_MESSAGE_GOLD_FREE] = "(ST14) あなたは無料で [ffff00] {0} [-] Goldを手に入れた. がんばろう. ";
            // The maximum of 20 is literal text; only {0} is filled.
            dicmsg[ST20_LOGIN_ERROR_INPUT_PASSWORD_PATTERN] = "(ST20) パスワードは {0} から 20 文字(a..Z,0..9)です";
            dicmsg[ST26_PasswordConfirmation_NotMatch] = "(ST26) 確認パスワードが正しくありません. ";
        }

        /// <summary>
        /// Korean overlay; like the others it replaces the English entries for the same set of
        /// codes.
        /// </summary>
        private static void MyFill_ForKorean(ref Dictionary<string, string> dicmsg)
        {
            dicmsg[MT01_Title_GuideForBeginner] = "초보자를위한 가이드";
            dicmsg[MT03_Title_WelcomeNewServer] = "새 서버에 오신 것을 환영합니다.";
            dicmsg[MT04_Title_WelcomeCommon] = "우리 게임에 오신 것을 환영합니다";

            dicmsg[M001_Msg_GuildForUsingSpecialItem] = "와우, 드래곤이 매우 강하다. [ffff00]특수 아이템 (왼쪽)을[-] 사용하여 최대 생명력, 파워를 업그레이드해야합니다. 그리고 용과 싸우려면 [ffff00]콤보 어택 [-]을 사용하십시오.\r\n (더 많은 것을 위해: [ffff00]arcade.example [-])";
            dicmsg[M002_Msg_GuildForCheckingEmailToResetPassword_P1] = "메일 박스  {0} 을 확인하여 비밀번호를 재설정하십시오.";
            dicmsg[M110_HomeErr_MustCompleteOffline] = "(M110). 온라인 세계에 합류하기 전에 하나 이상의 오프라인 임무를 완수해야합니다.";
            dicmsg[M111_HomeErr_ShouldViewHelpOrCompleteOffline] = "(M111). 온라인 세계에 합류하기 전에 [ffff00]Help [-]를 보거나 오프라인 임무 [-]를 완료해야합니다.";
            dicmsg[M112_HomeErr_CannotConnect] = "(M112). 네트워크를 다시 확인하고 다시 연결하십시오.";
            dicmsg[M114_HomeErr_VersionTooOld] = "(M114). 버전이 너무 오래되어서 온라인 게임을 할 수 없습니다.\r\n Application Store 또는 arcade.example에서 새 버전을 제거한 다음 다시 설치하십시오.";
            dicmsg[M120_HomeMsg_BonusFree] = "(M120). 어디에서나 [ffff00]광고 비디오[-] 를 시청하십시오. 과 누적 된 골드 보너스를 받으려면 온라인 모드에서 [ffff00]Free Gold[-] 버튼을 클릭하십시오.";
            dicmsg[M121_RoomScrMsg_BonusFree] = "(M121). 어디에서나 [ffff00]광고 비디오[-] 를 시청하십시오. 과 누적 된 골드 보너스를 받으려면 [ffff00]Free Gold[-] 버튼 (위)을 클릭하십시오.";
            dicmsg[M122_AdsBonus_WaitALittle] = "(M122). {0} 분 후에 FreeGold를 받게됩니다.";
            dicmsg[M123_AdsBonus_CannotLoadAds] = "(M123). 광고 비디오를로드 할 수 없습니다. [ffff00]OnlineGold[-] 보너스를 받으려면 네트워크를 다시 확인하십시오.";
            dicmsg[M124_AdsBonus_GotGold] = "(M124). [ffff00]광고 동영상[-] 보기에서  [ffff00]{0} Gold[-] 누적을 받았습니다. 고맙습니다.";
            dicmsg[M201_ServerListErr_NotEnoughGold_P1] = "(M201). 서버를 변경하려면 최소 25K Gold가 필요합니다.\r\n 당신의 금은  {0} 입니다.";

            // This overlay replaces the app name read by Cm_Sys_AppName.
            dicmsg[MX01_APP_NAME] = "판타지 폴리 라인";
            dicmsg[MX02_SYSTEM_BUTTON_OK] = "OK";
            dicmsg[MX03_SYSTEM_BUTTON_CANCEL] = "취소";
            dicmsg[MX04_SYSTEM_BUTTON_YES] = "예";
            dicmsg[MX05_SYSTEM_BUTTON_NO] = "아니";
            dicmsg[MX06_SYSTEM_BUTTON_IGNORE] = "무시";
            dicmsg[MX07_SYSTEM_BUTTON_ABORT] = "중단";
            dicmsg[MX08_SYSTEM_BUTTON_RETRY] = "다시 해 보다";
            dicmsg[MX09_SYSTEM_TITLE_ALERT] = "경고";
            dicmsg[MX10_SYSTEM_TITLE_CONFIRM] = "확인";
            dicmsg[MX11_SYSTEM_TITLE_INFORM] = "정보 제공";
            dicmsg[MX12_SYSTEM_MESSAGE_UPGRADE] = "응용 프로그램 버전 [ {0} ]이 너무 오래되었습니다.\r\n 계속 재생하려면 최신 버전으로 업데이트해야합니다.";
            dicmsg[MX13_SYSTEM_MESSAGE_INSTALL] = " {0}  새 버전이 이미 존재했습니다 ..\r\n 다운로드하고 설치 하시겠습니까?";
            dicmsg[MX14_SYSTEM_MESSAGE_NETWORK_CONNECTING] = "연결 중 ...";
            dicmsg[MX15_SYSTEM_MESSAGE_WAITING] = "처리 중 ...";
            dicmsg[MX16_SYSTEM_MESSAGE_NO_DATA] = "데이터가 없습니다.";
            dicmsg[MX17_SYSTEM_MESSAGE_LOADING_DATA] = "데이터로드 중 ...";
            dicmsg[SA00_APP_NETWORK_UNAVAILABLE] = "(SA00). 장치가 인터넷에 연결할 수 없습니다 ..\r\n 네트워크를 다시 확인하십시오.";
            dicmsg[SA01_APP_NETWORK_CONNECT_ERROR] = "(SA01). 서버에 연결할 수 없습니다 ..\r\n 네트워크를 다시 확인하고 다시 연결하십시오.\r\n 서버:  {0} ";
            dicmsg[SA02_APP_NETWORK_DISCONNECT] = "(SA02). 시스템 연결 중 ...";
            dicmsg[SA03_APP_SERVER_CONTROL_DISCONNECT] = "(SA03). 서버가 유지 보수 중입니다 ..\r\n 불편을 드려 죄송합니다.";
            dicmsg[SA04_APP_SERVER_CONTROL_KICK] = "(SA04). 귀하의 계정은 다른 장치에 의해 로그인되었습니다.";
            dicmsg[SA05_APP_NETWORK_DISCONNECTED] = "(SA05). 서버에 연결할 수 없습니다:\r\n  {0} .\r\n 다시 연결 하시겠습니까?";
            dicmsg[SA06_APP_LOADING_CONFIG] = "(SA06). Config가로드 중입니다 ...";
            dicmsg[SA07_APP_LOADING_CONFIG_ERROR] = "(SA07). MasterServer에 연결할 수 없습니다:\r\n  {0} .\r\n 네트워크를 다시 확인하고이 응용 프로그램을 다시 시작하십시오.";
            // SA09 mentions account {1} before amount {0}, with the same argument order as
            // English.
            dicmsg[SA09_SHOP_MESSAGE_INFORM_BUY_GOLD_SUCCESS] = "(SA09). Gold 구입에 성공했습니다 ..\r\n 계정  {1} 에  {0}  Gold가 있습니다.";
            dicmsg[SA10_SHOP_MESSAGE_INFORM_BUY_GOLD_Fail] = "(SA10). Gold 구입 실패 ..\r\n Google 지원팀에 문의하십시오: support@arcade.example ..\r\n 오류:  {0} ";
            dicmsg[SL01_LOGIN_INPUT_PLAYER_NAME_TITLE] = "(SL01). 닉 이름 등록 (a..Z,0..9)";
            dicmsg[SL02_LOGIN_INPUT_PLAYER_NAME_DESCRIPTION] = "(SL02).  {0} 에서 사용하고자하는 별명 (a..Z,0..9)을 입력하십시오.";
            dicmsg[SL04_LOGIN_ERROR_INPUT_ACCOUNT_PATTERN] = "(SL04). 닉 이름은  {0} 에서  {1} 까지입니다 (a..Z,0..9).";
            dicmsg[SL05_LOGIN_ERROR_INPUT_PASSWORD_PATTERN] = "(SL05). 비밀번호는  {0} 에서  {1} 까지입니다 (a..Z,0..9).";
            dicmsg[SL06_LOGIN_NETWORK_UNAVAILABLE_DESKTOP] = "(SL06). 인터넷에 연결할 수 없습니다. 네트워크를 다시 확인하십시오.";
            dicmsg[SL07_LOGIN_NETWORK_UNAVAILABLE_MOBILE] = "(SL07). 인터넷에 연결할 수 없습니다. 네트워크 설정을 열시겠습니까?";
            dicmsg[SL08_LOGIN_ERROR_SERVER_INVALID] = "(SL08). 닉 이름 또는 비밀번호가 잘못되었습니다 (a..Z,0..9). 다시 시도하십시오.";
            dicmsg[SL09_LOGIN_ERROR_SERVER_UNKNOWN] = "(SL09). 로그인 오류. 다시 시도하십시오.\r\n. 오류 :  {0} ";
            dicmsg[SL10_LOGIN_ERROR_INPUT_ACCOUNT_LENGTH] = "(SL10). 닉 이름이 잘못되었습니다.\r\n. 닉 이름은  {0} 에서  {1} 까지입니다 (a..Z,0..9).";
            dicmsg[SL11_LOGIN_ERROR_INPUT_PASSWORD_LENGTH] = "(SL11). 잘못된 암호입니다.\r\n. 비밀번호는 {0} 에서  {1} 까지입니다 (a..Z,0..9).";
            // SL12 keeps {0} before {1} in this overlay.
            dicmsg[SL12_LOGIN_FORGETPASSWORD_MESSAGE_CONFIRM] = "(SL12).  {0} 으로 메일을 보내 [ffff00] {1} [-] 계좌의 비밀번호를 재설정 하시겠습니까?";
            dicmsg[SL13_LOGIN_FORGETPASSWORD_MESSAGE_ERROR] = "(SL13). 이 장치는 계정 [ffff00]  {1}  [-]이 (가) 등록되어 있지 않으므로  {0} 에서 암호를 재설정 할 수 없습니다.";
            dicmsg[SL14_LOGIN_FORGETPASSWORD_MESSAGE_SUCCESS] = "(SL14). 계정 [ffff00]  {0}  [-]의 새 비밀번호는 [00ff00]입니다  {1}  [-].";
            dicmsg[SL15_REGISTER_ERROR_SERVER_UNKNOWN] = "(SL15). 새로운 계정 오류를 등록하십시오. 다시 시도하십시오.";
            dicmsg[SL16_REGISTER_ERROR_SERVER_ACCOUNT_EXISTED] = "(SL16). 닉 이름이 등록되었습니다. 다른 Nick 이름으로 다시 시도하십시오.";
            dicmsg[SL17_PasswordConfirmation_NotMatch] = "(SL17). 확인 암호가 잘못되었습니다.";
            dicmsg[SL18_LOGIN_MESSAGE_SERVER_KICK] = "(SL18). 귀하의 계정은 다른 장치에 의해 로그인되었습니다.";
            dicmsg[SL19_LOGIN_MESSAGE_SERVER_FORCE] = "(SL19). 서버가 유지 보수 중입니다.\r\n. 불편을 드려 죄송합니다.";
            dicmsg[SL20_LOGIN_MESSAGE_SERVER_CONNECT_ERROR] = "(SL20). 서버에 연결할 수 없습니다.\r\n.  {0} .\r\n. ErrCode :  {1} ";
            dicmsg[SL23_LOGIN_ERROR_SIGNUP_UNKNOWN] = "(SL23). 계정 오류를 등록하십시오.\r\n. ErrCode :  {0} ";
            dicmsg[SL24_LOGIN_ERROR_SIGNUP_ACCNAME_EXISTING] = "(SL24). 계정 오류가 등록되었습니다. 닉네임이 존재합니다.";
            dicmsg[SL25_LOGIN_ERROR_SIGNUP_ACCNAME_INVALID] = "(SL25). 새 계정 등록 실패, 잘못된 별명 (a..Z,0..9)";
            dicmsg[SL26_LOGIN_ERROR_SIGNUP_ACCPW_INVALID] = "(SL26). 새 계정 등록 실패, 잘못된 암호 (a..Z,0..9)";
            dicmsg[SL27_LOGIN_ERROR_SIGNUP_UEMAIL_EXISTING] = "(SL27). 새로운 계정을 등록하지 못했습니다. 이메일이 존재합니다.";
            dicmsg[SL28_LOGIN_ERROR_SIGNUP_CALL_XWEB] = "(SL28). 새 계정 등록 실패, XWeb 호출 실패.";
            dicmsg[SL29_LOGIN_ERROR_SIGNUP_EMAIL_INVALID] = "(SL29). 복구 계정에 올바른 형식으로 이메일을 입력하고 일일 선물을받습니다.\r\n. 이메일없이 계속 하시겠습니까?";

            dicmsg[SP01_PLAY_MESSAGE_LEAVE_REGISTRATION_FAILED] = "(SP01). 테이블을 떠날 때 오류가 발생했습니다. 다시 시도하십시오.";
            dicmsg[SP02_PLAY_MESSAGE_ERROR_TAKE_SEAT_UNKNOWN] = "(SP02). 자리에 앉는 중 오류가 발생했습니다. 다시 시도하십시오.";
            dicmsg[SP03_PLAY_MESSAGE_ERROR_TABLE_JOIN_UNQUALIFIED] = "(SP03). 너는 충분하지 않은 금.\r\n 적어도  {0}  골드 유닛이 필요합니다. 골드는  {1} 입니다.";
            dicmsg[SP04_PLAY_MESSAGE_EXIT_MATCH] = "(SP04). 이 경기를 종료 하시겠습니까?";
            dicmsg[SP06_PLAY_MESSAGE_TAKED_SEAT] = "(SP06). 너는 착석하고있다.";
            dicmsg[SR01_Room_MESSAGE_GOLD_FREE] = "(SR01). [ffff00] {0} [-] Gold를 무료로 받으 셨습니다. 행운을 빕니다.";
            dicmsg[SR02_LOGIN_ERROR_INPUT_PASSWORD_PATTERN] = "(SR02). 잘못된 암호입니다.\r\n 비밀번호는  {0}  -  {1}  문자 (a..Z,0..9) 사이 여야합니다.";
            dicmsg[SR05_LOGIN_FORGETPASSWORD_MESSAGE_CONFIRM] = "(SR05).  {0} 으로 이메일을 보내 계정 [ffff00] {1} [-]의 비밀번호를 재설정 하시겠습니까?";
            dicmsg[SR06_PasswordConfirmation_NotMatch] = "(SR06). 확인 암호가 잘못되었습니다.";
            dicmsg[SR07_ROOM_MESSAGE_GOLD_FREE_TIME] = "(SR07).  {0}  분 후에 FreeGold를 받게됩니다.";

            dicmsg[SS02_ServerList_NotEnough_GOLD] = "(SS02). 골드가 충분하지 않습니다.";
            dicmsg[SS03_ServerList_INFORM_CHANGE_SEVER] = "(SS03). 서버 변경 비용은  {0}  Gold입니다.\r\n 신청서가 종료되며 2 분을 기다려야합니다.\r\n 서버를 변경 하시겠습니까?";
            dicmsg[SS04_ServerList_CHANGE_SEVER_SUCCESS] = "(SS04). 서버 변경:  {0}  성공적으로. 시스템이 자동으로 종료됩니다. 잠시 후 응용 프로그램을 다시 시작하십시오.";
            dicmsg[SS05_ServerList_CHANGE_SEVER_FAIL] = "(SS05). 서버를 변경할 때 오류가 발생했습니다.\r\n ERR:  {0} ";
            dicmsg[SS22_Shop_NotEnough_GOLD] = "(SS22). 골드가 충분하지 않습니다.";
            dicmsg[SS23_Shop_IS_BOUGHT] = "(SS23). 이 제품은 구매되었습니다.";
            dicmsg[SS24_Shop_BUY_SUCCESS] = "(SS24). 아이템 구매... 성공적입니다.";
            dicmsg[SS25_Shop_BUY_FAILED] = "(SS25). 제품 구매 실패....\r\n ERR:  {0} ";
            dicmsg[SS26_Shop_BUY_GOLD_SUCCESS] = "(SS26). 고맙습니다.\r\n 제품 구입:  {0}  Gold가 성공적으로 구매되었습니다.";
            dicmsg[SS27_Shop_BUY_GOLD_FAILED] = "(SS27). 죄송합니다..\r\n 제품 구입:  {0}  골드가 실패했습니다.\r\n ERR:  {1} ";

            dicmsg[ST02_TABLE_CREATION_ERROR_UNKNOWN] = "(ST02). 테이블을 만들 때 오류가 발생했습니다.";
            dicmsg[ST03_TABLE_CREATION_ERROR_UNQUALIFIED] = "(ST03). 테이블을 만들 정도로 골드가 부족합니다.";
            dicmsg[ST04_TABLE_CREATION_POLYLINE_TITLE] = "표 만들기";
            // ST05 keeps the English caption here as well.
            dicmsg[ST05_TABLE_CREATION_Options_POLYLINE] = "Free For All";
            dicmsg[ST06_TABLE_CREATION_PLACEHOLDER_PASSWORD] = "테이블 암호";
            dicmsg[ST07_TABLE_JOIN_ERROR_UNKNOWN] = "(ST07). 이 테이블은 동기화되지 않았습니다.\r\n [Refresh] 버튼을 클릭 한 후 다른 테이블을 선택하십시오.";
            dicmsg[ST08_TABLE_JOIN_ERROR_SAME_IP] = "(ST08). 다른 플레이어가 동일한 IP를 가지고 있기 때문에이 테이블에서 재생할 수 없습니다. 동일한 IP를 재생하기 위해 비밀번호가있는 테이블에 가입하십시오.";
            dicmsg[ST09_TABLE_JOIN_ERROR_INVALID_PASSWORD] = "(ST09). 잘못된 테이블 암호.";
            dicmsg[ST10_TABLE_JOIN_ERROR_UNQUALIFIED] = "(ST10). 이 테이블에서 플레이 할 골드가 충분하지 않습니다.";
            dicmsg[ST11_TABLE_CREATION_ERROR_WAIT] = "(ST11). 지금 표를 작성할 수 없습니다.";
            dicmsg[ST12_TABLE_MESSAGE_GOLD_FREE_TIME] = "(ST12).  {0}  분 후에 FreeGold를 받게됩니다.";
            dicmsg[ST14_TABLE_MESSAGE_GOLD_FREE] = "(ST14). [ffff00] {0} [-] Gold를 무료로 받으 셨습니다. 행운을 빕니다.";
            // The upper bound 20 is literal text, as in the Japanese and Russian overlays.
            dicmsg[ST20_LOGIN_ERROR_INPUT_PASSWORD_PATTERN] = "(ST20). 비밀번호는  {0}  - 20 문자 (a..Z,0..9) 사이 여야합니다.";
            dicmsg[ST26_PasswordConfirmation_NotMatch] = "(ST26). 확인 암호가 잘못되었습니다.";
        }

        /// <summary>
        /// Russian overlay and the last language branch in Lg_dicAllMsg_Init; it writes the same
        /// set of codes as the other overlays.
        /// </summary>
        private static void MyFill_ForRussian(ref Dictionary<string, string> dicmsg)
        {
            dicmsg[MT01_Title_GuideForBeginner] = "Руководство";
            dicmsg[MT03_Title_WelcomeNewServer] = "Добро пожаловать на новый наш сервер";
            dicmsg[MT04_Title_WelcomeCommon] = "Добро пожаловать в нашу игру";

            dicmsg[M001_Msg_GuildForUsingSpecialItem] = "Вау, дракон очень сильный, вы должны использовать [ffff00]Специальные предметы (слева)[-], чтобы максимально улучшить вашу Жизненную Точку, Силу,... И используйте [ffff00]Combo-Attack[-], чтобы сразиться с драконом..\r\n (Подробнее: [ffff00]arcade.example[-])";
            dicmsg[M002_Msg_GuildForCheckingEmailToResetPassword_P1] = "Пожалуйста, проверьте свой почтовый ящик  {0} , чтобы сбросить пароль.";
            dicmsg[M110_HomeErr_MustCompleteOffline] = "(М110). Вы должны выполнить хотя бы одну автономную миссию, прежде чем присоединиться к онлайн-миру.";
            dicmsg[M111_HomeErr_ShouldViewHelpOrCompleteOffline] = "(М111). Вы должны посмотреть [ffff00]Помощь[-] или Выполнить [ffff00]Автономные миссии[-], прежде чем присоединиться к онлайн-миру.";
            dicmsg[M112_HomeErr_CannotConnect] = "(M112). Пожалуйста, перепроверьте вашу сеть и попробуйте подключиться снова.";
            dicmsg[M114_HomeErr_VersionTooOld] = "(М114). Ваша версия слишком старая для онлайн-игры..\r\n Пожалуйста, удалите и переустановите новую версию в магазине приложений или arcade.example";
            dicmsg[M120_HomeMsg_BonusFree] = "(M120). Пожалуйста, смотрите [ffff00]Рекламное видео[-] везде. И нажмите кнопку [ffff00]Free Gold[-] в режиме онлайн-игры, чтобы получить накопленный золотой бонус.";
            dicmsg[M121_RoomScrMsg_BonusFree] = "(M121). Пожалуйста, смотрите [ffff00]Рекламное видео[-] везде. И нажмите на кнопку [ffff00]Free Gold[-] (выше), чтобы получить накопленный Золотой бонус.";
            dicmsg[M122_AdsBonus_WaitALittle] = "(M122). Вы получите FreeGold через  {0}  минут.";
            dicmsg[M123_AdsBonus_CannotLoadAds] = "(M123). Не удается загрузить рекламное видео. Пожалуйста, перепроверьте свою сеть, чтобы получить бонус [ffff00]OnlineGold[-].";
            dicmsg[M124_AdsBonus_GotGold] = "(M124). Вы получили накопление [ffff00]{0} Gold[-] от просмотра  [ffff00]Рекламного видео[-]. Спасибо.";
            dicmsg[M201_ServerListErr_NotEnoughGold_P1] = "(M201). Чтобы сменить сервер, вам нужно минимум 25 тысяч золота.\r\n Ваше золото  {0} .";

            // This overlay replaces the app name read by Cm_Sys_AppName.
            dicmsg[MX01_APP_NAME] = "Фэнтезийная полилиния";
            dicmsg[MX02_SYSTEM_BUTTON_OK] = "OK";
            dicmsg[MX03_SYSTEM_BUTTON_CANCEL] = "отменить";
            dicmsg[MX04_SYSTEM_BUTTON_YES] = "да";
            dicmsg[MX05_SYSTEM_BUTTON_NO] = "нет";
            dicmsg[MX06_SYSTEM_BUTTON_IGNORE] = "игнорировать";
            dicmsg[MX07_SYSTEM_BUTTON_ABORT] = "выкинуть";
            // The Retry label keeps its English text in this overlay.
            dicmsg[MX08_SYSTEM_BUTTON_RETRY] = "Retry";
            dicmsg[MX09_SYSTEM_TITLE_ALERT] = "Предупреждение";
            dicmsg[MX10_SYSTEM_TITLE_CONFIRM] = "подтвердить";
            dicmsg[MX11_SYSTEM_TITLE_INFORM] = "Сообщить";
            dicmsg[MX12_SYSTEM_MESSAGE_UPGRADE] = "Версия вашего приложения [ {0} ] слишком старая..\r\n Вы должны обновить до последней версии, чтобы продолжить игру.";
            dicmsg[MX13_SYSTEM_MESSAGE_INSTALL] = " {0}  Новая версия уже существует..\r\n Хотите скачать и установить?";
            dicmsg[MX14_SYSTEM_MESSAGE_NETWORK_CONNECTING] = "Подключение...";
            dicmsg[MX15_SYSTEM_MESSAGE_WAITING] = "Обработка...";
            dicmsg[MX16_SYSTEM_MESSAGE_NO_DATA] = "Данные не найдены.";
            dicmsg[MX17_SYSTEM_MESSAGE_LOADING_DATA] = "Загрузка данных...";
            dicmsg[SA00_APP_NETWORK_UNAVAILABLE] = "(SA00). Ваше устройство не может подключиться к Интернету..\r\n Пожалуйста, перепроверьте вашу сеть.";
            dicmsg[SA01_APP_NETWORK_CONNECT_ERROR] = "(SA01). Не удается подключиться к серверу..\r\n Пожалуйста, перепроверьте вашу сеть и снова подключитесь..\r\n Сервер:  {0} ";
            dicmsg[SA02_APP_NETWORK_DISCONNECT] = "(SA02). Система подключается...";
            dicmsg[SA03_APP_SERVER_CONTROL_DISCONNECT] = "(SA03). Сервер находится на обслуживании.\r\n Приносим извинения за неудобства.";
            dicmsg[SA04_APP_SERVER_CONTROL_KICK] = "(SA04). Ваш аккаунт авторизован другим устройством.";
            dicmsg[SA05_APP_NETWORK_DISCONNECTED] = "(SA05). Не удается подключиться к серверу:\r\n  {0} .\r\n. Хотите переподключиться к серверу?";
            dicmsg[SA06_APP_LOADING_CONFIG] = "(SA06). Конфиг загружается...";
            dicmsg[SA07_APP_LOADING_CONFIG_ERROR] = "(SA07). Не удается подключиться к MasterServer:\r\n  {0} .\r\n. Пожалуйста, перепроверьте свою сеть и перезапустите это приложение.";
            // SA09 names account {1} before amount {0}; the argument order stays the same as in
            // English.
            dicmsg[SA09_SHOP_MESSAGE_INFORM_BUY_GOLD_SUCCESS] = "(SA09). Купите золото успешно.. Аккаунт  {1}  получил  {0}  Gold.";
            dicmsg[SA10_SHOP_MESSAGE_INFORM_BUY_GOLD_Fail] = "(SA10). Купить золото не удалось.. Обратитесь в нашу службу поддержки: support@arcade.example..\r\n Ошибка:  {0} ";
            dicmsg[SL01_LOGIN_INPUT_PLAYER_NAME_TITLE] = "(SL01). Зарегистрируйте свой ник (a..Z,0..9)";
            dicmsg[SL02_LOGIN_INPUT_PLAYER_NAME_DESCRIPTION] = "(SL02). Пожалуйста, введите псевдоним (a..Z,0..9), который вы хотите использовать в  {0} .";
            dicmsg[SL04_LOGIN_ERROR_INPUT_ACCOUNT_PATTERN] = "(SL04). Псевдоним от  {0}  до  {1}  символов (a..Z,0..9)";
            dicmsg[SL05_LOGIN_ERROR_INPUT_PASSWORD_PATTERN] = "(SL05). Пароль от  {0}  до  {1}  символов (a..Z,0..9)";
            dicmsg[SL06_LOGIN_NETWORK_UNAVAILABLE_DESKTOP] = "(SL06). Не удается подключиться к интернету. Пожалуйста, перепроверьте вашу сеть";
            dicmsg[SL07_LOGIN_NETWORK_UNAVAILABLE_MOBILE] = "(SL07). Не удается подключиться к интернету. Хотите открыть настройки сети?";
            dicmsg[SL08_LOGIN_ERROR_SERVER_INVALID] = "(SL08). Ник или пароль неверны (a..Z,0..9). Пожалуйста, повторите это снова.";
            dicmsg[SL09_LOGIN_ERROR_SERVER_UNKNOWN] = "(SL09). Ошибка входа. Пожалуйста, повторите попытку.\r\n Err:  {0} ";
            dicmsg[SL10_LOGIN_ERROR_INPUT_ACCOUNT_LENGTH] = "(SL10). Неверное никнейм.\r\n Псевдоним от  {0}  до  {1}  символов (a..Z,0..9)";
            dicmsg[SL11_LOGIN_ERROR_INPUT_PASSWORD_LENGTH] = "(SL11). Неверный пароль.\r\n Пароль от  {0}  до  {1}  символов (a..Z,0..9)";
            dicmsg[SL12_LOGIN_FORGETPASSWORD_MESSAGE_CONFIRM] = "(SL12). Вы хотите отправить письмо на  {0} , чтобы сбросить пароль учетной записи [ffff00] {1} [-]?";
            dicmsg[SL13_LOGIN_FORGETPASSWORD_MESSAGE_ERROR] = "(SL13).  {0}  не может сбросить пароль, поскольку учетная запись [ffff00] {1} [-] не зарегистрирована этим устройством.";
            // SL14 wraps both the account {0} and the password {1} in colour markers.
            dicmsg[SL14_LOGIN_FORGETPASSWORD_MESSAGE_SUCCESS] = "(SL14). Новый пароль учетной записи [ffff00] {0} [-]: [ffff00] {1} [-].";
            dicmsg[SL15_REGISTER_ERROR_SERVER_UNKNOWN] = "(SL15). Ошибка регистрации нового аккаунта. Пожалуйста, повторите это снова.";
            dicmsg[SL16_REGISTER_ERROR_SERVER_ACCOUNT_EXISTED] = "(SL16). Ваш ник зарегистрирован. Пожалуйста, повторите попытку с другим именем Ника.";
            dicmsg[SL17_PasswordConfirmation_NotMatch] = "(SL17). Пароль подтверждения неверен.";
            dicmsg[SL18_LOGIN_MESSAGE_SERVER_KICK] = "(SL18). Ваш аккаунт авторизован другим устройством.";
            dicmsg[SL19_LOGIN_MESSAGE_SERVER_FORCE] = "(SL19). Сервер находится на обслуживании.\r\n Приносим извинения за неудобства.";
            dicmsg[SL20_LOGIN_MESSAGE_SERVER_CONNECT_ERROR] = "(SL20). Не удается подключиться к серверу.\r\n  {0} .\r\n Err:  {1} ";
            dicmsg[SL23_LOGIN_ERROR_SIGNUP_UNKNOWN] = "(SL23). Ошибка регистрации учетной записи.\r\n Err:  {0} ";
            dicmsg[SL24_LOGIN_ERROR_SIGNUP_ACCNAME_EXISTING] = "(SL24). Ошибка регистрации учетной записи, псевдоним существует";
            dicmsg[SL25_LOGIN_ERROR_SIGNUP_ACCNAME_INVALID] = "(SL25). Регистрация новой учетной записи не удалась, Неверное имя пользователя (a..Z,0..9)";
            dicmsg[SL26_LOGIN_ERROR_SIGNUP_ACCPW_INVALID] = "(SL26). Регистрация новой учетной записи не удалась, неверный пароль (a..Z,0..9)";
            dicmsg[SL27_LOGIN_ERROR_SIGNUP_UEMAIL_EXISTING] = "(SL27). Регистрация новой учетной записи не удалась, адрес электронной почты существует.";
            dicmsg[SL28_LOGIN_ERROR_SIGNUP_CALL_XWEB] = "(SL28). Не удалось зарегистрировать новую учетную запись. Ошибка вызова XWeb.";
            dicmsg[SL29_LOGIN_ERROR_SIGNUP_EMAIL_INVALID] = "(SL29). Вы должны ввести адрес электронной почты в правильном формате для восстановления учетной записи и получения ежедневного подарка.\r\n Вы хотите продолжить без электронной почты?";

            dicmsg[SP01_PLAY_MESSAGE_LEAVE_REGISTRATION_FAILED] = "(SP01). Ошибка при выходе из таблицы. Пожалуйста, попробуйте еще раз.";
            dicmsg[SP02_PLAY_MESSAGE_ERROR_TAKE_SEAT_UNKNOWN] = "(SP02). Ошибка при занятии места. Пожалуйста, попробуйте еще раз.";
            dicmsg[SP03_PLAY_MESSAGE_ERROR_TABLE_JOIN_UNQUALIFIED] = "(SP03). Вам не хватает золота.\r\n Вам нужно как минимум  {0}  единиц золота, ваше золото  {1} ";
            dicmsg[SP04_PLAY_MESSAGE_EXIT_MATCH] = "(SP04). Вы хотите выйти из этого матча?";
            dicmsg[SP06_PLAY_MESSAGE_TAKED_SEAT] = "(SP06). Вы садитесь.";
            dicmsg[SR01_Room_MESSAGE_GOLD_FREE] = "(SR01). Вы получили [ffff00] {0} [-] Gold бесплатно. Удачи.";
            dicmsg[SR02_LOGIN_ERROR_INPUT_PASSWORD_PATTERN] = "(SR02). Неверный пароль.\r\n Пароль от  {0}  до  {1}  символов (a..Z,0..9)";
            dicmsg[SR05_LOGIN_FORGETPASSWORD_MESSAGE_CONFIRM] = "(SR05). Вы хотите отправить письмо на  {0} , чтобы сбросить пароль учетной записи [ffff00] {1} [-]?";
            dicmsg[SR06_PasswordConfirmation_NotMatch] = "(SR06). Пароль подтверждения неверен.";
            dicmsg[SR07_ROOM_MESSAGE_GOLD_FREE_TIME] = "(SR07). Вы получите FreeGold через  {0}  минут.";

            dicmsg[SS02_ServerList_NotEnough_GOLD] = "(SS02). Недостаточно золота.";
            dicmsg[SS03_ServerList_INFORM_CHANGE_SEVER] = "(SS03). Стоимость смены сервера:  {0}  Gold.\r\n Приложение будет закрыто, и вам придется ждать 2 минуты.\r\n Вы хотите сменить сервер?";
            dicmsg[SS04_ServerList_CHANGE_SEVER_SUCCESS] = "(SS04). Изменить сервер:  {0}  успешно. Система выйдет автоматически. Пожалуйста, подождите минуту и \u200B\u200Bперезапустите приложение.";
            dicmsg[SS05_ServerList_CHANGE_SEVER_FAIL] = "(SS05). Ошибка при смене сервера.\r\n ERR:  {0} ";
            dicmsg[SS22_Shop_NotEnough_GOLD] = "(SS22). Недостаточно золота.";
            dicmsg[SS23_Shop_IS_BOUGHT] = "(SS23). Этот предмет куплен.";
            dicmsg[SS24_Shop_BUY_SUCCESS] = "(SS24). Купить товар... успешно.";
            dicmsg[SS25_Shop_BUY_FAILED] = "(SS25). Купить товар... не удалось.\r\n ERR:  {0} ";
            dicmsg[SS26_Shop_BUY_GOLD_SUCCESS] = "(SS26). Спасибо.. Купить товар:  {0}  Gold успешно.";
            dicmsg[SS27_Shop_BUY_GOLD_FAILED] = "(SS27). Извините..\r\n Купить товар:  {0}  gold не удалось.\r\n ERR:  {1} ";

            dicmsg[ST02_TABLE_CREATION_ERROR_UNKNOWN] = "(ST02). Ошибка при создании таблицы.";
            dicmsg[ST03_TABLE_CREATION_ERROR_UNQUALIFIED] = "(ST03). Недостаточно золота для создания таблицы.";
            dicmsg[ST04_TABLE_CREATION_POLYLINE_TITLE] = "Создать таблицу";
            // ST05 keeps the English caption.
            dicmsg[ST05_TABLE_CREATION_Options_POLYLINE] = "Free For All";
            dicmsg[ST06_TABLE_CREATION_PLACEHOLDER_PASSWORD] = "Пароль таблицы";
            dicmsg[ST07_TABLE_JOIN_ERROR_UNKNOWN] = "(ST07). Эта таблица не синхронизирована.\r\n Пожалуйста, нажмите [Refresh], а затем выберите другую таблицу.";
            dicmsg[ST08_TABLE_JOIN_ERROR_SAME_IP] = "(ST08). Невозможно играть в этой таблице, потому что другой игрок получил тот же IP. Пожалуйста, присоединитесь к таблице с паролем для воспроизведения того же IP.";
            dicmsg[ST09_TABLE_JOIN_ERROR_INVALID_PASSWORD] = "(ST09). Неверный пароль таблицы.";
            dicmsg[ST10_TABLE_JOIN_ERROR_UNQUALIFIED] = "(ST10). У вас недостаточно золота, чтобы играть за этим столом.";
            dicmsg[ST11_TABLE_CREATION_ERROR_WAIT] = "(ST11). Вы не можете создать таблицу сейчас.";
            dicmsg[ST12_TABLE_MESSAGE_GOLD_FREE_TIME] = "(ST12). Вы получите FreeGold через  {0}  минут.";
            dicmsg[ST14_TABLE_MESSAGE_GOLD_FREE] = "(ST14). Вы получили [ffff00] {0} [-] Gold бесплатно. Удачи.";
            // The range ends at a literal 20; only the minimum goes into {0}.
            dicmsg[ST20_LOGIN_ERROR_INPUT_PASSWORD_PATTERN] = "(ST20). Пароль от  {0}  до 20 символов (a..Z,0..9)";
            dicmsg[ST26_PasswordConfirmation_NotMatch] = "(ST26). Пароль подтверждения неверен.";
        }
    }
}
