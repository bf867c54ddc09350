/*
 * Holds the client's shared constants (scene names, storage keys, action codes and option bit
 * flags) together with static helpers, most of them extension methods on strings, numbers, game
 * types and NGUI widgets. Money rules are built from a few fixed ratios: GetMaxTableSmallBlind and
 * GetMinMoneyToJoinTable both go through GetMinTableSmallBlind and the private ratio getters, so
 * changing one ratio moves both. Table numbers are written by GetTableNo and read back by
 * ParseTableNo. A purchase record goes from GetTransactionID into GetIAPAuditInfo, and pending
 * records sit in one comma-terminated LocalStorage string that the three queue methods share.
 * Screen size is computed on first use from the first UIRoot and then cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using dorlavex.share;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.unity.table;
using UnityEngine;
using Language = com.melnezo.garvibex.unity.table.Language;
using DraviNex.ClientUnity.CmLib;
using UnityEngine.UI;
using TMPro;

namespace com.melnezo.garvibex.unity.common {
	public static class Definition {

		public const String CONFIG_KEY_AUTO_PLAY = "AutoPlay";
		public const String CONFIG_KEY_AUTO_SHUFFLE = "AutoShuffle";

		// agentID must be always define correctly
		public const String AGENTID_ROOT = "0";
        /// <summary>
        /// Unlike the const fields, this is a static field. It copies
        /// CMyGlobalData.Client_strVersionCode once, when the class is first initialised, so a
        /// later change to that source is not seen here.
        /// </summary>
        public static string CLIENT_VERSION = CMyGlobalData.Client_strVersionCode; // for all agents

        // Les app info
        public const String CHAT_APP_ID = "YOUR_CHAT_APP_ID";
		public const String CHAT_APP_VERSION = "1.0";

        // agent info
        public const String CLIENT_HOTLINE = "0123456789"; // for all agents
        public const String CLIENT_WEBSITE_MAIN = "https://gamesite.example"; // for all agents
        public const String CLIENT_WEBSITE_HELPVIDEO = "https://youtu.be/VIDEO_ID_PLACEHOLDER?t=33"; // for all agents
        public const String CLIENT_WEBSITE_BUY_GOLD = "https://pm.gamesite.example/Paypal"; // for all agents
        public const String CLIENT_EMAIL = "contact@gamesite.example"; // for all agents


        public const String SCENE_APP = "App";
		public const String SCENE_LOGIN = "Login";
		public const String SCENE_GAMES = "Games";
		public const String SCENE_ENTERTAINMENT_ALBUM = "Album";
		public const String SCENE_SOCIAL_TIMELINE = "Timeline";
		public const String SCENE_SOCIAL_FRIEND_LIST = "Friend";
		public const String SCENE_SOCIAL_FRIEND_ADD = "AddFriend";
		public const String SCENE_GIFT = "Gift";
		public const String SCENE_RANK = "Rank";
		public const String SCENE_ROOM = "Room";
		public const String SCENE_HOME = "Home";
		public const String SCENE_TABLE = "Table";
		public const String SCENE_SEAT = "Seat";
		public const String SCENE_PLAY = "Play";
		public const String SCENE_SHOP = "Shop";
		public const String SCENE_TOP = "Top";
        public const String SCENE_SEVER = "Sever";

        /// <summary>
        /// Frames per second the client asks of the engine (vSync is off).
        /// </summary>
        public const int Frame_Rate = 60;

		public const String SEPARATE_ITEM = "|";
		public const String TAG_ROOT = "_myroot_";

		public const long PARAM_BUY_IN_ALL = -1;

		public const int PARAM_TAKE_SEAT_AUTO = -1;
		public const bool PARAM_JOIN_TABLE_AUTO_TAKE_SEAT_YES = true;
		public const bool PARAM_JOIN_TABLE_AUTO_TAKE_SEAT_NO = false;

		public const bool PARAM_BUY_IN_FLAG_YES = true;
		public const bool PARAM_BUY_IN_FLAG_NO = false;

		/// <summary>
		/// These are two separate sentinels. int.MinValue marks a seat number that has not been
		/// set, while -1 is the distinct SEATNO_FROM_SERVER marker, so tests for the two must stay
		/// apart.
		/// </summary>
		public const int SEATNO_UNDEFINED = int.MinValue;
		public const int SEATNO_FROM_SERVER = -1;

		public const String STORAGE_SETTINGS_SOUND_OFF = "SS";
		public const String STORAGE_SETTINGS_VIBRATION_OFF = "SV";

		public const String STORAGE_TOPUP_CARD = "TU"; // Prefix for data "USERNAME.TU"

		public const int DEFAULT_ANIMATION_DURATION_TIME = 125;
		public const int DEFAULT_SOCIAL_MAX_QUERY = 99;

		/// <summary>
		/// The static constructor fills this with the 1-2-5 series from 1,000 to 500,000,000. It
		/// stays null if that constructor fails.
		/// </summary>
		public static readonly int[] MONEY_STEPS;
		// Rank Display
		private const long RANKING_MIN_MONEY = 25000;
        private const float RANKING_RATE = 2f;
        private static readonly Color[] STAR_COLORS = {
			new Color(1f, 1f, 1f, .5f), // New Game
			new Color(.4f, .69803923f, 1f), // Intermediate
			new Color(1f, 0f, 0f), // Pro
			new Color(.4f, 0f, .8f), // Elite Pro
			new Color(1f, 1f, 0f), // Legendary
			new Color(0f, 1f, 0f) // Kakushi
		};

		// Init number formater
		private static NumberFormatter _formatterPercentage = 
			new NumberFormatter(2, true, 0, false, ",", ".");



		//=====================================================
		//	CONFIGURE
		//-----------------------------------------------------
		// DO NOT modify from month of Ap-09-2013
		// PRIMARY_KEY <= 100
		// ACTION_CODE <= 9999
		//=====================================================
        public const string ACTION_CODE_BAT_DAU_VAN = "C";
        public const string ACTION_CODE_CHIEM_GHE_CHOI = "B"; // ngoi vao ghe co san. khong yeu cau tro choi
        public const string ACTION_CODE_ROI_GHE_CHOI = "J"; // roi ban choi
        public const string ACTION_CODE_CHOT_DANH_SACH_GHE = "F"; // bat dau choi,
        public const string ACTION_CODE_CHANGE_CHARACTER_ID = "CI";
        public const string ACTION_CODE_TRU_TIEN = "P8";
        public const string ACTION_CODE_CONG_TIEN = "P9";
        public const string ACTION_CODE_CHIA_BAI = "P0";
        public const string ACTION_CODE_CHIA_LAI_BAI = "PR";
        public const string ACTION_CODE_CHET = "PT";
        public const string ACTION_CODE_TAN_CONG_THUONG = "PA";
        public const string ACTION_CODE_TAN_CONG_CHEO = "PC";
        public const string ACTION_CODE_DUNG_BAO_BOI = "PI";
        public const string ACTION_CODE_KET_THUC_VAN = "PX";

        // Danh sach ghe choi
        public const string ACTION_CODE_BEGIN_PROCESS_ACTION = "__00"; // Chuan bi
        public const string ACTION_CODE_END_PROCESS_ACTION = "__99"; // ket thuc van
        public const string ACTION_CODE_MY_SEAT_ACTION = "__98"; // Vi tri cua minh
        public const string ACTION_CODE_BI_TAN_CONG ="__97"; // Bi tan cong
        public const string ACTION_CODE_CHANGE_BLOOD_OFFSET = "__96";
        public const string ACTION_CODE_CHANGE_DAMAGE_RATIO = "__95";
        public const string ACTION_CODE_CHANGE_SPECIAL_RATIO = "__94";
        public const string ACTION_CODE_CHANGE_BALBLOOD_OFFSET = "__93";

		// Option
		public const int OPTION_ALL_GA = 0x01;
		/// <summary>
		/// From here on the flags are per game, and their values repeat across games. For example,
		/// 0x02 means U_TRON for PHOM, THOI_HAI for TLMN and SAM, and F for POLYLINE, so a mask can
		/// only be read together with its game type. The 0x01 flag above is the only one not tied
		/// to a game.
		/// </summary>
		public const int OPTION_PHOM_U_TRON = 0x02;
		public const int OPTION_PHOM_KHONG_GUI = 0x04;
		public const int OPTION_PHOM_NHAN_DOI = 0x08;

		public const int OPTION_TLMN_THOI_HAI = 0x02;
		public const int OPTION_TLMN_THOI_HANG = 0x04;

		public const int OPTION_SAM_THOI_HAI = 0x02;
		public const int OPTION_SAM_THOI_TUQUY = 0x04;

		public const int OPTION_POLYLINE_F = 0x02;
		public const int OPTION_POLYLINE_S = 0x04;
		public const int OPTION_POLYLINE_C = 0x08;

		//-----------------------------------------------------
		// LocalStorage key
		//-----------------------------------------------------
		// Home-Last completed OFFLINE stage
		public const string LSto_Home_LAST_COMPLETED_OFFLINE_STAGE = "LS_HOME_OS";
		// Home-Online-ACC-registered
		public const string LSto_Home_IsOnlineRegistered = "LSTO_HOME_ISONLINEREGISTERED";
		// Offline-Best score <--- Don't change this KEY. It is used to recover purchases [0001][0010][0011] on RecoveryInAppPurchase()
		public const string LSto_Offline_HIGHEST_SCORE = "LS_OFF_HS_{0}";
		/// <summary>
		/// These are format templates: {0} must be filled, for example with string.Format, before
		/// the string is used as a storage key.
		/// </summary>
		public const string LSto_Offline_HIGHEST_DATE = "LS_OFF_HS_{0}";
		// Offline-Best Time
		public const string LSto_Offline_BESTTIME = "LS_OFF_BT_{0}";
		// Login - User Email
		public const string LSto_Login_USER_EMAIL = "LSL_EM";
		// IAP-Transactions to be recovered record
		public const string LSto_IAP_RecoveryQueue = "LSIAP_RQ";


		public const string LSto_GgAdmob_BonusAccumChip = "LSto_GgAdmob_BonusAccumChip"; // Chip of banner view

		public const string LSto_LoginOk_AccCode = "LSLOk_AccCode";
        public const string LSto_LoginOk_AccName = "LSLOk_AccName";
        public const string LSto_LoginOk_AccPw = "LSLOk_AccPw";
        public const string LSto_LoginOk_IsSavePw = "LSLOk_IsSavePw";

        public const string LSto_LoginOk_AccAvatar = "LSLOk_AccAvatar";
        public const string LSto_LoginOk_AccLPLevel = "LSLOk_AccLPLevel";
        public const string LSto_LoginOk_AccExp = "LSLOk_AccExp";
        public const string LSto_LoginOk_AccChip = "LSLOk_AccChip";

        public const string LSto_LoginOk_ServerCode = "LSLOk_SvCode";
        public const string LSto_LoginOk_ServerName = "LSLOk_SvName";
        public const string LSto_LoginOk_ServerGroupCode = "LSLOk_SvGroupCode";
        public const string LSto_LoginOk_ServerCoreAddr = "LSLOk_SvCoreAddr";
        public const string LSto_LoginOk_ServerPingAddr = "LSLOk_SvPingAddr";
        public const string LSto_LoginOk_ServerXSysAddr = "LSLOk_SvXSysAddr";
        public const string LSto_LoginOk_ServerWSUrl = "LSLOk_SvWSUrl";


        // Usage TimeBonus
        public const string LSto_USER_TIMEBONUS = "US_TBN";
		// Last time seat number
		public const string LSto_MATCH_USER_SEATNO = "LSL_USN";

		public const string LSto_OPTION_BGMusic = "LSO_BGMusic";
		public const string LSto_OPTION_SimpleSound = "LSO_SSound";
		public const string LSto_OPTION_VIBRATION = "LSO_V";
		public const string LSto_OPTION_NEW_LOGIN = "LSO_N"; // the flag to check new login
		// ------------------------
		// END-OF-CONFIGURE
		// ------------------------

        public static readonly DateTime DATETIME_BASE = new DateTime(2010, 1, 1);

		/// <summary>
		/// Builds MONEY_STEPS as 1, 2 and 5 times each power of ten from 10^3 to 10^8. Range 3
		/// gives 1000, 2000 and 5000, and range 8 ends at 500,000,000, for 18 ascending values that
		/// all fit in int. Exceptions are handed to ExceptionManager so they do not escape, because
		/// an exception leaving a static constructor makes the whole class unusable.
		/// </summary>
		static Definition() {
            try
            {
                var list = new List<int>();
                for (var range = 3; range < 9; range++) {
                    for (var i = 1; i < 10; i++) {
                        if (i == 1 || i == 2 || i == 5) {
                            list.Add((int)(i * Math.Pow(10, range)));
                        }
                    }
                }
                MONEY_STEPS = list.ToArray();
            } catch (Exception ex) {
				ExceptionManager.ProcessException(ex);
			}
        }

        /// <summary>
        /// Splits on a whole separator string ("|" by default) and keeps empty pieces, so "a||b"
        /// gives three items with an empty middle one. A null value throws, because Split is called
        /// on it.
        /// </summary>
        public static string[] SplitEx(this String value, String separation = SEPARATE_ITEM) {
			return value.Split(new[] { separation }, StringSplitOptions.None);
		}

		/// <summary>
		/// Both overloads use the shared NumberShortenFormat.FORMATTER, so money text looks the
		/// same whether the amount is an int or a long.
		/// </summary>
		public static String FormatMoney(this long value) {
			return NumberShortenFormat.FORMATTER.Format(value);
		}

		public static String FormatMoney(this int value) {
			return NumberShortenFormat.FORMATTER.Format(value);
		}

		public static String FormatPercentage(this float value) {
			return "{0}%".FormatWith(_formatterPercentage.Format(value));
		}

		/// <summary>
		/// Integer division by 100 drops the last two digits of the enum value: 2305 gives 23, and
		/// any value below 100 gives 0.
		/// </summary>
		public static short GetAssetTypePrimaryKey(this EAssetType assetType) {
			return (short) ((int) assetType / 100);
		}

		public static GameObject AddChildEx(this MonoBehaviour parent, MonoBehaviour go) {
			if (go == null || parent == null) {
				return null;
			}
			return AddChildEx(parent.gameObject, go.gameObject);
		}

		/// <summary>
		/// Assigning transform.parent keeps the child's world pose, so the local position, rotation
		/// and scale are reset afterwards to place the child exactly at the parent's origin at unit
		/// scale. The layer is copied only to this object, not to its descendants. Returns null
		/// when either argument is null, and the MonoBehaviour overload above forwards to this one.
		/// </summary>
		public static GameObject AddChildEx(this GameObject parent, GameObject go) {
			if (go == null || parent == null) {
				return null;
			}
			var t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
			return go;
		}

		/// <summary>
		/// Changes only the width through SetDimensions and keeps the current height; SetHeight
		/// below does the reverse. A null widget is ignored.
		/// </summary>
		public static void SetWidth(this UIWidget w, int width) {
			if (w == null) {
				return;
			}
			w.SetDimensions(width, w.height);
		}

		public static void SetHeight(this UIWidget w, int height) {
			if (w == null) {
				return;
			}
			w.SetDimensions(w.width, height);
		}

		// force scrollview back to its topmost
		public static void Wakeup(this UIScrollView scrollView) {
			// Sends the panel to a point 0.1 units below its current local position using
			// SpringPanel with strength 0.5. Returns quietly when the scroll view or its panel is
			// missing.
			if (scrollView == null || scrollView.panel == null) {
				return;
			}
			SpringPanel.Begin(scrollView.panel.cachedGameObject,
				scrollView.panel.cachedTransform.localPosition - new Vector3(0, 0.1f, 0), 0.5f);
		}

		/// <summary>
		/// Builds "yyyyMMdd.HHmmss|AccCode|AccName" from local time. GetIAPAuditInfo parses the
		/// first field back with the same pattern, so the two formats must stay identical. A code
		/// or name that contains "|" adds extra fields.
		/// </summary>
		public static string GetTransactionID(string AccCode, string AccName) {
			String str = DateTime.Now.ToString("yyyyMMdd.HHmmss");
			return str + "|" + AccCode + "|" + AccName;
		}

		/// <summary>
		/// Add item IAP charge queue
		/// </summary>
		/// <param name="itemQueue"></param>
		public static void AddQueueItemGold(string itemQueue) {
			// Entries are kept as one comma-terminated string, such as "a,b,". Locking on the
			// const string locks on its interned literal, the same object RemoveQueueItemGold
			// locks on. When nothing is stored yet, null plus the text gives just the new entry
			// and its comma.
			lock (LSto_IAP_RecoveryQueue) {
				var listOfQueue = LocalStorage.GetString(LSto_IAP_RecoveryQueue, null);
				listOfQueue += itemQueue + ",";
                LocalStorage.SetString(LSto_IAP_RecoveryQueue, listOfQueue, true);
			}
		}
		/// <summary>
		/// Get list of items in the IAP charge queue
		/// </summary>
		public static List<string> GetListQueueItemGold()
		{
			List<string> listOfQueue = new List<string>();
			var strItems = LocalStorage.GetString(LSto_IAP_RecoveryQueue, null);
			if(string.IsNullOrEmpty(strItems)) {
				return listOfQueue;
			}
			// Splitting "a,b," yields "a", "b" and a trailing empty string, which is then dropped.
			// A missing or empty value returns an empty list.
			listOfQueue = strItems.Split(',').ToList();
			if (listOfQueue.Count > 0) {
				listOfQueue.RemoveAt(listOfQueue.Count-1); // == Remove last ","
            }
			return listOfQueue;
		}

        /// <summary>
        /// SERVER RESPONSED CHARGE-GOLD, the serer need to remove item from list queue
        /// </summary>
        /// <param name="itemQueue"></param>
        public static void RemoveQueueItemGold(string itemQueue) {
			List<string> listOfQueue = new List<string>();
			lock (LSto_IAP_RecoveryQueue) {
				var strItems = LocalStorage.GetString(LSto_IAP_RecoveryQueue, null);
				if (string.IsNullOrEmpty(strItems)) {
					return;
				}
				listOfQueue = strItems.Split(',').ToList();
				if (listOfQueue.Count > 1) {
					listOfQueue.RemoveAt(listOfQueue.Count-1); // == Remove last ","
				}
				if (listOfQueue.Contains(itemQueue) == false) {
					return;
				}
				// List.Remove takes out only the first match, so duplicate copies of the same item
				// stay in the queue.
				listOfQueue.Remove(itemQueue);

				// build Queue object
				strItems = null;
				// Rebuilds the comma-terminated form. When the list ends up empty, strItems stays
				// null and null is what gets stored.
				foreach(var sGold in listOfQueue) {
					strItems += sGold + ",";
                }
				LocalStorage.SetString(LSto_IAP_RecoveryQueue, strItems, true);
            }
		}

		/// <summary>
		/// Get auditinfo IAP
		/// </summary>
		/// <param name="strbdBuffPublic"></param>
		/// <param name="strTransactionCode"></param>
		/// <param name="strChipCreditCode"></param>
		/// <returns></returns>
		public static string GetIAPAuditInfo(ref StringBuilder strbdBuffPublic, string strTransactionCode, string strChipCreditCode) {
			// Get UTCTime
			var arrItem = strTransactionCode.Split('|');
			// Reads the time back from the first field written by GetTransactionID and turns it
			// into whole seconds since CMyDateTime.DateRoot. That count is the key passed to
			// EncryptData.
			DateTime sendDt = CMyCommonBaseExtension.MyParseDateTime(arrItem[0], "yyyyMMdd.HHmmss");
			int UTCTime = (int)(sendDt - CMyDateTime.DateRoot).TotalSeconds;

			// Clears the caller's builder before reusing it, so whatever it held is lost. The
			// plaintext becomes transactionCode|chipCreditCode.
			strbdBuffPublic.Length = 0;
			string buffUserData = strbdBuffPublic.Append(strTransactionCode).Append("|")
				.Append(strChipCreditCode).ToString();
			byte[] byteBody = CMyEncryptBase.GetBytes(buffUserData);
			// EncryptData changes byteBody in place over its full length, and the changed bytes
			// are what get Base64-encoded.
			CMyEncryptBase.EncryptData(UTCTime, byteBody, 0, byteBody.Length);
			string retStr = System.Convert.ToBase64String(byteBody);
			return retStr;
		}


		/// <summary>
		/// Get the url type
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public static EUrlType GetUrlType(this String url)
		{
			// Null or empty counts as Url. Otherwise "http" in any letter case, anywhere in the
			// string, makes it a Url, so https links qualify too; anything else is a Scene.
			if (string.IsNullOrEmpty(url))
				return EUrlType.Url;

			return ((url.ToLower().Contains("http")) ? EUrlType.Url : EUrlType.Scene);
		}

		/// <summary>
		///  Get MaxPlayer
		/// </summary>
		/// <param name="gameType"></param>
		/// <returns></returns>
		public static byte GetMaxPlayer(this EGameType gameType)
		{
			// PHOM, TLMN, SAM, BINH and POLYLINE seat four players and POKER seats seven. Any
			// other type, such as BACAY or XITO, throws.
			if (gameType == EGameType.PHOM || gameType == EGameType.TLMN || gameType == EGameType.SAM || gameType == EGameType.BINH || gameType == EGameType.POLYLINE)
			{
				return 4;
			}
			if (gameType == EGameType.POKER)
			{
				return 7;
			}

			throw new ArgumentOutOfRangeException("gameType");
		}

		/// <summary>
		/// The advance argument is not read. A null type gives 0, POLYLINE gives OPTION_POLYLINE_F
		/// (0x02), and every other type throws.
		/// </summary>
		public static short GetOptions(this EGameType gameType, bool advance)
		{
			if (gameType == null)
			{
				return 0;
			}
            if (gameType == EGameType.POLYLINE)
            {
                return (short)OPTION_POLYLINE_F;
            }

			throw new ArgumentOutOfRangeException("gameType");
		}

		/// <summary>
		/// True when options shares a bit with the game's flags. For POLYLINE, options 0x06 gives
		/// 0x06 &amp; 0x02 = 2, so the result is true. It throws for the same types GetOptions
		/// rejects.
		/// </summary>
		public static bool IsAdvanceOptions(this EGameType gameType, short options)
		{
			return ((options & gameType.GetOptions(true)) != (short)0);
		}

		/// <summary>
		/// Gives the largest small blind the player can create or join at, with a minimum of 100.
		/// To create a table, myMoney 5000 / 20 = 250, which is returned. With 1800 the division
		/// gives 90, below the minimum, but 1800 &gt;= 100 * 15, so 100 is returned; with 1000 the
		/// result is 0. Joining uses ratio 20 and small ratio 10, so 1500 still qualifies for 100.
		/// Results above int.MaxValue are clamped.
		/// </summary>
		public static int GetMaxTableSmallBlind(this EGameType gameType, long myMoney, bool isToCreateTable) {
			int min = gameType.GetMinTableSmallBlind();

			if (isToCreateTable) {
				long maxBigTable = (long) (myMoney/GetMinRatioToCreateBigTable(gameType));
				if (maxBigTable >= min) {
					return (maxBigTable > int.MaxValue) ? int.MaxValue : (int) maxBigTable;
				}

				return (myMoney >= min*GetMinRatioToCreateSmallTable(gameType)) ? min : 0;
			}

			long maxTable = (long) (myMoney/GetMinRatioToJoinBigTable(gameType));
			if (maxTable >= min) {
				return (maxTable > int.MaxValue) ? int.MaxValue : (int) maxTable;
			}

			return (myMoney >= min*GetMinRatioToJoinSmallTable(gameType)) ? min : 0;
		}

		public static int GetMinTableSmallBlind(this EGameType gameType) {
			return 100;
		}

		/// <summary>
		/// A blind at or below the minimum needs 10 times the blind, and a larger blind needs 20
		/// times: 100 gives 1000 and 500 gives 10000.
		/// </summary>
		public static long GetMinMoneyToJoinTable(this EGameType gameType, long smallblind) {
			return smallblind*((smallblind <= gameType.GetMinTableSmallBlind())
				? gameType.GetMinRatioToJoinSmallTable()
				: gameType.GetMinRatioToJoinBigTable());
		}

		/// <summary>
		/// None of the four ratio getters reads its gameType argument, so every game shares the
		/// values 15, 20, 10 and 20.
		/// </summary>
		private static int GetMinRatioToCreateSmallTable(this EGameType gameType) {
			
			return 15;
		}

		private static int GetMinRatioToCreateBigTable(this EGameType gameType) {
			return 20;
		}

		private static int GetMinRatioToJoinSmallTable(this EGameType gameType) {
			return 10;
		}

		private static int GetMinRatioToJoinBigTable(this EGameType gameType) {
			return 20;
		}

		public static bool GetTableCreationFastPlayEnable(this EGameType gameType) {
			return true;
		}

		public static long GetTableCreationBuyinMoney(this EGameType gameType) {
			return 0;
		}

		/// <summary>
		/// Builds "LT&lt;code&gt;.&lt;room&gt;.&lt;sequence&gt;", the form ParseTableNo reads back.
		/// </summary>
		public static String GetTableNo(EGameType gameType, byte roomID, int tableSequence) {
			return "LT{0}.{1}.{2}".FormatWith(gameType.Code, roomID, tableSequence);
		}

		/// <summary>
		/// The constructor sets only the three parsed parts. SeatNo, Tablepass, TableOption and
		/// SmallBill keep their default values until a caller assigns them.
		/// </summary>
		public class TableNoInfo {
			public EGameType GameType;
			public byte RoomID;
			public byte TableSequence;
			public int SeatNo;

			public String Tablepass;
			public String TableOption;
			public long SmallBill;

			public TableNoInfo(EGameType gameType, byte roomID, byte tableSequence) {
				GameType = gameType;
				RoomID = roomID;
				TableSequence = tableSequence;
			}
		}

		/// <summary>
		/// Reverses GetTableNo. The input must split on '.' into exactly three pieces; the first
		/// two characters of the first piece are dropped without being checked. Room and sequence
		/// must parse as bytes other than 255, the value passed as the parse fallback, so
		/// "LT&lt;code&gt;.3.12" gives room 3 and sequence 12. A sequence of 255 or more, which
		/// GetTableNo accepts as an int, cannot be read back. An exception is reported and returns
		/// null, like every failed check.
		/// </summary>
		public static TableNoInfo ParseTableNo(this String tableNo) {
			try {
				if (String.IsNullOrEmpty(tableNo)) return null;
				String[] items = SplitEx(tableNo, ".");
				if (items == null || items.Length != 3) return null;

				// Parse GameType
				EGameType gameType = EGameType.Parse(items[0].Substring(2));
				if (gameType == null) return null;

				// Parse RoomID
				byte roomID = items[1].ToByte(0xFF);
				if (roomID == 0xFF) return null;

				// Parse TableSequence
				byte tableSequence = items[2].ToByte(0xFF);
				if (tableSequence == 0xFF) return null;

				return new TableNoInfo(gameType, roomID, tableSequence);
			} catch (Exception ex) {
				ExceptionManager.ProcessException(ex);
				return null;
			}
		}

		/// <summary>
		/// Builds a new array of eight types on each call, so a caller may modify it safely.
		/// POLYLINE is not among them.
		/// </summary>
		public static EGameType[] GetAllGameTypes() {
			return new[] {
				EGameType.BACAY, EGameType.BINH, EGameType.LIENG, EGameType.PHOM,
				EGameType.POKER, EGameType.SAM, EGameType.TLMN, EGameType.XITO
			};
		}

		/// <summary>
		/// Each listed type has its own index from 2001 to 2008, null maps to 2000, and any other
		/// type throws. The score, match-played and match-win getters below all return this same
		/// index.
		/// </summary>
		public static short GetExpFieldIndex(this EGameType gameType) {
			// TCL, all pt game type
			if (gameType == null) return 2000;

			if (EGameType.PHOM == gameType) return 2001;
			if (EGameType.SAM == gameType) return 2002;
			if (EGameType.TLMN == gameType) return 2003;
			if (EGameType.POKER == gameType) return 2004;
			if (EGameType.XITO == gameType) return 2005;
			if (EGameType.BINH == gameType) return 2007;
			if (EGameType.BACAY == gameType) return 2006;
			if (EGameType.LIENG == gameType) return 2008;

			throw new ArgumentOutOfRangeException("gameType");
		}

		public static short GetExpScoreFieldIndex(this EGameType gameType) {
			return gameType.GetExpFieldIndex();
		}

		public static short GetExpMatchPlayedFieldIndex(this EGameType gameType) {
			return gameType.GetExpFieldIndex();
		}

		public static short GetExpMatchWinFieldIndex(this EGameType gameType) {
			return gameType.GetExpFieldIndex();
		}

		public static String GetTableCreationTitleText(this EGameType gameType, Language language) {
			if (gameType == EGameType.POLYLINE) {
				return CMyLanguage.GetMsg(CMyLanguage.ST04_TABLE_CREATION_POLYLINE_TITLE);
			}
			throw new ArgumentOutOfRangeException("gameType");
		}

        public static string GetTableCreationOptionChickenText(this EGameType gameType, Language language) {
            if (gameType == EGameType.POLYLINE) {
                return CMyLanguage.GetMsg(CMyLanguage.ST05_TABLE_CREATION_Options_POLYLINE);
            }

			throw new ArgumentOutOfRangeException("gameType");
        }

        /// <summary>
        /// Rounds up to the next multiple: RoundUp(1250, 500) gives 1500, and an exact multiple
        /// comes back unchanged. multiple must not be zero, because % and / would then throw.
        /// </summary>
        public static long RoundUp(long money, long multiple)
		{
			if ( (money % multiple) == 0 ) return money;
			else return ((money / multiple) + 1) * multiple;
        }

		/// <summary>
		/// Uses truncating division: RoundDown(1250, 500) gives 1000. For negative money C# rounds
		/// toward zero, so -1250 gives -1000.
		/// </summary>
		public static long RoundDown(long money, long multiple) {
			return (money / multiple) * multiple;
		}

		/// <summary>
		/// Puts "|" only between items, so ("a", "b") gives "a|b" and an empty array gives "". A
		/// null item adds no text but still gets its separator.
		/// </summary>
		public static string ConCat(params string[] args) {
			if (args == null) return null;

			StringBuilder finalString = new StringBuilder();
			bool isFirstElement = true;
			foreach (string s in args) {
				if (!isFirstElement) {
					finalString.Append(SEPARATE_ITEM);
				}
				finalString.Append(s);

				isFirstElement = false;
			}

			return finalString.ToString();
		}
		public static void SetFocus(GameObject obj)
		{
		}

		#region Calculate Screen
		/// <summary>
		/// -1 means the size has not been computed yet. The properties below keep calling
		/// CalculateScreenSize until it succeeds.
		/// </summary>
		private static int _screenWidth = -1;
		private static int _screenHeight = -1;

		/// <summary>
		/// Converts the physical screen into the UI's virtual units using the first non-null
		/// UIRoot, with scale = activeHeight / Screen.height. A 1080 x 2340 screen with
		/// activeHeight 720 gives 1560 x 720. With no root the fields stay -1, and the next
		/// property read tries again. Once set, the values are not refreshed here if the screen
		/// size changes.
		/// </summary>
		public static void CalculateScreenSize() {
			try {
				if (UIRoot.list == null) return;
				UIRoot temp = null;
				foreach (UIRoot root in UIRoot.list) {
					if (root != null) {
						temp = root;
						break;
					}
				}
				if (temp == null) return;
				float actualHeight = ((float) temp.activeHeight/Screen.height);
				_screenWidth = Mathf.RoundToInt(Screen.width*actualHeight);
				_screenHeight = Mathf.RoundToInt(Screen.height*actualHeight);
			} catch (Exception ex) {
				ExceptionManager.ProcessException(ex);
			}
		}

		public static int ScreenWidth {
			get {
				if (_screenWidth < 0) {
					CalculateScreenSize();
				}
				return _screenWidth;
			}
		}

		public static int ScreenHeight {
			get {
				if (_screenHeight < 0) {
					CalculateScreenSize();
				}
				return _screenHeight;
			}
		}
		#endregion


		public static GameObject AppTabPanel = null;

		/// <summary>
		/// Both overloads wrap NGUITools.GetActive and treat a null component or object as
		/// inactive.
		/// </summary>
		public static bool GetActive(this Component c) {
			return c != null && NGUITools.GetActive(c.gameObject);
		}

		public static bool GetActive(GameObject c) {
			return c != null && NGUITools.GetActive(c);
		}
	}
}
