/*
 * Presents one account's public profile as a subscription keyed by "LACC" plus the account code,
 * with numeric field indexes grouped by range: 500s for account data, 550s for table membership,
 * 1000s for resources and counters, and 2000s for per-game experience. Accessors read fields
 * through the base class's GetValueString, GetValueInt32 and GetValueInt64, passing 0 as the
 * numeric fallback. Table fields are pipe-delimited strings that are parsed into
 * Definition.TableNoInfo, and denied tables are dropped from the playing and viewing lists. The
 * table parsers send exceptions to ExceptionManager and return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.client.network.subscription;
using com.melnezo.garvibex.core.share.extensions;
using dorlavex.share;
using com.melnezo.garvibex.core.share;

namespace com.melnezo.garvibex.unity.common.data
{
    public class UserPublicInfoSubscription : Subscription
    {
        public const short ACCOUNT_CODE = 500;
        public const short ACCOUNT_NAME = 501;
        public const short ACCOUNT_CONNECTION_STATUS = 502;
        public const short ACCOUNT_AVATAR_ID = 503;
        public const short ACCOUNT_AVATAR_DEFAULT_ID = 504;        		
		public const short ACCOUNT_TIME_BONUS = 506;
		
		/// <summary>
		/// The table fields hold raw strings; the playing, viewing and denied fields are
		/// pipe-separated lists of table numbers, while TABLE_ME holds a single pipe-separated
		/// record read by GetMyTables.
		/// </summary>
		public const short TABLE_JOIN_PLAYING = 550;
		public const short TABLE_JOIN_VIEWING = 551;
		public const short TABLE_DENIED = 552;
        public const short TABLE_ME = 555;

        public const short GEM_CURRENT = 1000;

        public const short CHIP_LEVEL = 1010;
        public const short CHIP_MAX = 1011;
        public const short CHIP_CURRENT = 1012;
        public const short CHIP_AVAILABLE = 1013;
        public const short CHIP_OVERFLOW_TIME = 1015;
        public const short CHIP_OVERFLOW_VALUE = 1016;

        public const short LP_LEVEL = 1017;
        public const short LP_VAL_MAX = 1018;

        public const short SPEED_LEVEL = 1020;
        public const short SPEED_MAX = 1021;

        public const short STORAGE_LEVEL = 1030;
        public const short STORAGE_MAX = 1031;        
        public const short STORAGE_TIME = 1032;

        public const short EXP_VAL = 1045;
        public const short MATCH_COUNT = 1046;
        public const short MATCH_WIN_COUNT = 1047;

        /// <summary>
        /// GetExperienceInfo picks one of these indexes through Definition.GetExpFieldIndex, so
        /// this class never references them directly.
        /// </summary>
        public const short EXPALL = 2000;
        public const short EXPGP = 2001;
        public const short EXPGS = 2002;
        public const short EXPGM = 2003;
        public const short EXPGK = 2004;
        public const short EXPGX = 2005;
        public const short EXPGB = 2006;
        public const short EXPGI = 2007;
        public const short EXPGL = 2008;

        public UserPublicInfoSubscription(AbstractNetworkManager networkManager, string accountCode)
            : this(networkManager, accountCode, SubscriptionMode.LISTENING_AND_POLLING) { }

        /// <summary>
        /// The subscription key is "LACC" concatenated with the code, so a null accountCode yields
        /// the key "LACC" alone.
        /// </summary>
        public UserPublicInfoSubscription(AbstractNetworkManager networkManager, string accountCode, SubscriptionMode mode)
            : base(networkManager, "LACC" + accountCode, mode)
        {        
            this.AccountCode = accountCode;
        }

        public string AccountCode { get; private set; }

        /// <summary>
        /// A null or empty field means not playing; otherwise membership is a substring test on the
        /// raw field rather than an exact match against the split entries.
        /// </summary>
        public bool IsPlayingTable(string tableNo)
        {
            string playing = this.GetValueString(TABLE_JOIN_PLAYING);
            if (string.IsNullOrEmpty(playing))
            {
                return false;
            }
            // string.Contains throws ArgumentNullException when tableNo is null, because this line
            // runs whenever the field is non-empty.
            return playing.Contains(tableNo);
        }

        public bool IsMyTable(string tableNo)
        {
            string tableme = this.GetValueString(TABLE_ME);
            if (string.IsNullOrEmpty(tableme))
            {
                return false;
            }
            return tableme.Contains(tableNo);
        }

        public bool IsViewingTable(string tableNo)
        {
            string viewing = this.GetValueString(TABLE_JOIN_VIEWING);
            if (string.IsNullOrEmpty(viewing))
            {
                return false;
            }
            return viewing.Contains(tableNo);
        }

        public bool IsDeniedTable(string tableNo)
        {
            string denied = this.GetValueString(TABLE_DENIED);
            if (string.IsNullOrEmpty(denied))
            {
                return false;
            }
            return denied.Contains(tableNo);
        }
               
        /// <summary>
        /// An empty or missing custom avatar falls back to the default avatar field, which may
        /// itself be null or empty.
        /// </summary>
        public string GetAvatar()
        {
            String avatar = this.GetValueString(ACCOUNT_AVATAR_ID);
            if (string.IsNullOrEmpty(avatar)) return this.GetValueString(ACCOUNT_AVATAR_DEFAULT_ID);
            return avatar;
        }

        /// <summary>
        /// The field index depends on the game type, and the Parse call below returns a zero-filled
        /// ExperienceInfo instead of null when the field is missing.
        /// </summary>
        public ExperienceInfo GetExperienceInfo(EGameType gameType)
        {
            return ExperienceInfo.Parse(this.GetValueString(Definition.GetExpFieldIndex(gameType)));
        }

        public int GetGemCurrent() {
            return this.GetValueInt32(GEM_CURRENT, 0);
        }

        public int GetChipLevel() {
            return this.GetValueInt32(CHIP_LEVEL, 0);
        }

        public int GetChipMax() {
            return this.GetValueInt32(CHIP_MAX, 0);
        }

        public int GetChipCurrent() {
            return this.GetValueInt32(CHIP_CURRENT, 0);
        }
        public int GetChipAvailable() {
            return this.GetValueInt32(CHIP_AVAILABLE, 0);
        }

        public int GetStorageLevel() {
            return this.GetValueInt32(STORAGE_LEVEL, 0);
        }

        public int GetStorageMax() {
            return this.GetValueInt32(STORAGE_MAX, 0);
        }

        /// <summary>
        /// A missing or unparsable value makes DateTime.TryParse fail, so the result is null.
        /// Parsing follows the current culture's date format.
        /// </summary>
        public DateTime? GetStorageTime() {
            string value = this.GetValueString(STORAGE_TIME);
            DateTime time;
            if (DateTime.TryParse(value, out time)) {
                return time;
            }
            return null;
        }

        /// <summary>
        /// Computes the storage amount produced since STORAGE_TIME at SPEED_MAX per hour, capped at
        /// STORAGE_MAX. The result is 0 when either time is unknown. For example, 3 hours elapsed
        /// at speed 10 gives 30, and a cap of 25 returns 25.
        /// </summary>
        public int GetStorageProducedTime() {
            int value = 0;

            DateTime? storageTime = this.GetStorageTime();
            if (storageTime != null && storageTime.HasValue) {
                if (this.ServerTime != null) {
                    if (this.ServerTime.HasValue) {
                        DateTime seerverTime = this.ServerTime.Value;
                        // ServerTime comes from the base subscription. If the storage time is
                        // later than the server time, hours is negative.
                        double hours = (seerverTime - storageTime.Value).TotalHours;
                        int speedMax = GetSpeedMax();
                        int storageMax = GetStorageMax();

                        // Negative or zero elapsed time produces nothing rather than a negative
                        // amount. Convert.ToInt32 rounds half to even, so 7.5 becomes 8 and 6.5
                        // becomes 6.
                        int generated = hours > 0 ? Convert.ToInt32((speedMax * hours)) : 0;
                        value = Math.Min(storageMax, generated);
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Returns null when the field is empty, when splitting yields nothing, or when an
        /// exception is caught. Returns an empty list when every entry is skipped.
        /// </summary>
        public List<Definition.TableNoInfo> GetPlayingTables()
        {
            try
            {
                string tablesvalue = this.GetValueString(TABLE_JOIN_PLAYING);
                if (string.IsNullOrEmpty(tablesvalue))
                {
                    return null;
                }
                string[] tables = Definition.SplitEx(tablesvalue, "|");
                if (tables == null || tables.Length <= 0)
                {
                    return null;
                }

                string tablesdenied = this.GetValueString(TABLE_DENIED);
                List<Definition.TableNoInfo> list = new List<Definition.TableNoInfo>();
                foreach(string tableNo in tables)
                {
                    if (string.IsNullOrEmpty(tableNo))
                    {
                        continue;
                    }

                    // The denied check is a substring test against the raw TABLE_DENIED string,
                    // matching the test in IsDeniedTable.
                    if(!string.IsNullOrEmpty(tablesdenied) && tablesdenied.Contains(tableNo))
                    {
                        continue;
                    }

                    // Entries that Definition.ParseTableNo cannot turn into a TableNoInfo are
                    // skipped rather than added as null.
                    Definition.TableNoInfo tableNoInfo = Definition.ParseTableNo(tableNo);
                    if(tableNoInfo == null)
                    {
                        continue;
                    }

                    list.Add(tableNoInfo);
                }
                return list;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e, null);
            }
            return null;
        }

        /// <summary>
        /// Expects at least five pipe-separated parts in TABLE_ME: table number, seat number, small
        /// bill, table option and table pass. Any extra parts are ignored. Shorter records, an
        /// empty table number, or any exception all give null.
        /// </summary>
        public Definition.TableNoInfo GetMyTables()
        {
            try
            {
                string tableMeValue = this.GetValueString(TABLE_ME);
                if (string.IsNullOrEmpty(tableMeValue))
                {
                    return null;
                }
                string[] arr = Definition.SplitEx(tableMeValue, "|");
                if (arr == null || arr.Length < 5)
                {
                    return null;
                }


                string tableNo = arr[0];
                if (string.IsNullOrEmpty(tableNo))
                {
                    return null;
                }

                // The parsed table number supplies the base TableNoInfo, and the remaining four
                // parts are copied onto it.
                Definition.TableNoInfo tableInfo = Definition.ParseTableNo(tableNo);
                // int.MinValue and long.MinValue are passed as the conversion fallbacks, so an
                // unparsable seat or bill stays distinguishable from a real 0.
                tableInfo.SeatNo = arr[1].ToInt32(int.MinValue);
                tableInfo.SmallBill = arr[2].ToInt64(long.MinValue);
                tableInfo.TableOption = arr[3];
                tableInfo.Tablepass = arr[4];
                return tableInfo;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e, null);
            }
            return null;
        }

        /// <summary>
        /// Builds the list the same way as GetPlayingTables, but from TABLE_JOIN_VIEWING. Entries
        /// listed in TABLE_DENIED are removed here as well.
        /// </summary>
        public List<Definition.TableNoInfo> GetViewingTables()
        {
            try
            {
                string tablesvalue = this.GetValueString(TABLE_JOIN_VIEWING);
                if (string.IsNullOrEmpty(tablesvalue))
                {
                    return null;
                }
                string[] tables = Definition.SplitEx(tablesvalue, "|");
                if (tables == null || tables.Length <= 0)
                {
                    return null;
                }

                string tablesdenied = this.GetValueString(TABLE_DENIED);
                List<Definition.TableNoInfo> list = new List<Definition.TableNoInfo>();
                foreach (string tableNo in tables)
                {
                    if (string.IsNullOrEmpty(tableNo))
                    {
                        continue;
                    }

                    if (!string.IsNullOrEmpty(tablesdenied) && tablesdenied.Contains(tableNo))
                    {
                        continue;
                    }

                    Definition.TableNoInfo tableNoInfo = Definition.ParseTableNo(tableNo);
                    if (tableNoInfo == null)
                    {
                        continue;
                    }

                    list.Add(tableNoInfo);
                }
                return list;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e, null);
            }
            return null;
        }


        /// <summary>
        /// SPEED_MAX is the hourly rate that GetStorageProducedTime multiplies by the elapsed
        /// hours.
        /// </summary>
        public int GetSpeedMax() {
            return this.GetValueInt32(SPEED_MAX, 0);
        }

        public int GetLPLevel() {
            return this.GetValueInt32(LP_LEVEL, 0);
        }

        public int GetLPValMax() {
            return this.GetValueInt32(LP_VAL_MAX, 0);
        }

        /// <summary>
        /// The experience and match counters are read as 64-bit values, unlike the 32-bit fields in
        /// ExperienceInfo.
        /// </summary>
        public long GetExpVal() {
            return this.GetValueInt64(EXP_VAL, 0);
        }

        public long GetMatchCount() {
            return this.GetValueInt64(MATCH_COUNT, 0);
        }

        public long GetMatchWinCount() {
            return this.GetValueInt64(MATCH_WIN_COUNT, 0);
        }

        /// <summary>
        /// Holds one game type's experience score and match counts, and stays all zeros when its
        /// source field is missing or malformed.
        /// </summary>
        public class ExperienceInfo
        {
            public int ExpScore = 0;

            public int PlayedMatch = 0;

            public int WinMatch = 0;

            public ExperienceInfo()
            {

            }

            /// <summary>
            /// Needs at least four pipe-separated parts and ignores the first. For example,
            /// "a|120|10|4" gives ExpScore 120, PlayedMatch 10 and WinMatch 4. Any part that fails
            /// to convert becomes 0, and the method never returns null.
            /// </summary>
            public static ExperienceInfo Parse(string text)
            {
                ExperienceInfo ret = new ExperienceInfo();
                if (string.IsNullOrEmpty(text))
                {
                    return ret;
                }

                string[] arr = Definition.SplitEx(text, "|");
                if (arr == null || arr.Length < 4)
                {
                    return ret;
                }

                ret.ExpScore = arr[1].ToInt32(0);
                ret.PlayedMatch = arr[2].ToInt32(0);
                ret.WinMatch = arr[3].ToInt32(0);
                return ret;
            }
        }

    }
}
