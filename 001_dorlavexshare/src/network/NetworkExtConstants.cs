/*
 * String command IDs for extension requests, grouped by feature. Each group has its own numeric
 * block: 1000s user, 1100s friend, 1250s entertainment, 1300s feed, 1350 love, 1400s chat, 1450s
 * gift, 1500s upgrade, 1600s rank, 1650 shop, 9000s system and 9100s analytics. Result codes and
 * one-letter server and client type tags follow the commands. All members are const, so their
 * values are compiled into any code that uses them, and a change only takes effect after that code
 * is rebuilt.
 */
namespace dorlavex.share.network
{
    public class NetworkExtConstants
    {
        // User
        public const string COMMAND_USER_GET_USER_INFO = "1001";

        public const string COMMAND_USER_UPDATE_BASIC_INFO = "1002";
        public const string COMMAND_USER_UPDATE_EXT_INFO = "1003";
        public const string COMMAND_USER_SET_AVATAR = "1004";

        public const string COMMAND_USER_UPDATE_GPS = "1005";

        public const string COMMAND_USER_SEARCH = "1006";

        // Friend
        public const string COMMAND_FRIEND_GET_LIST = "1100";

        public const string COMMAND_FRIENDABLE_GET_LIST = "1101";
        /// <summary>
        /// This command sits in the user block (1007) rather than the friend block, even though its
        /// name is a friend command.
        /// </summary>
        public const string COMMAND_FRIENDABLE_UPDATE_LIST = "1007";

        public const string COMMAND_FRIEND_REQUEST_MAKE = "1102";
        public const string COMMAND_FRIEND_REQUEST_DENY = "1103";
        public const string COMMAND_FRIEND_REQUEST_SPAM = "1104";
        public const string COMMAND_FRIEND_REQUEST_ACCEPT = "1105";

        public const string COMMAND_FRIEND_BREAK = "1106";


        // Entertainment
        public const string COMMAND_ENTERTAINMENT_ALBUM_GET_LIST = "1250";

        /// <summary>
        /// Album commands start at 1250; the values 1200 to 1249 are unused here.
        /// </summary>
        public const string COMMAND_ENTERTAINMENT_ALBUM_GET_BY_ID = "1251";

        // Feed
        public const string COMMAND_FEED_GET_LIST = "1300";
        public const string COMMAND_FEED_ADD = "1301";

        public const string COMMAND_FEED_GET = "1302";

        // Action - Love
        public const string COMMAND_LOVE_ADD = "1350";

        // Chat
        public const string COMMAND_CHAT_CHANNEL_GET_LIST = "1400";
        /// <summary>
        /// Chat commands run from 1400 to 1405. The global-channel register and unregister commands
        /// are a pair.
        /// </summary>
        public const string COMMAND_CHAT_GET_LIST = "1401";
        public const string COMMAND_CHAT_ADD = "1402";
        public const string COMMAND_CHAT_CLEAR_CHANNEL_UNREAD_COUNT = "1403";
        public const string COMMAND_CHAT_REGISTER_FOR_GLOBAL_CHANNEL = "1404";
        public const string COMMAND_CHAT_UNREGISTER_FOR_GLOBAL_CHANNEL = "1405";

        // Gift
        public const string COMMAND_GIFT_GET_CATEGORY_LIST = "1450";

        /// <summary>
        /// The gift codes skip 1453.
        /// </summary>
        public const string COMMAND_GIFT_GET_TASK_LIST = "1451";
        public const string COMMAND_GIFT_GET_MILESTONE_LIST = "1452";

        public const string COMMAND_GIFT_TAKE_GIFT = "1454";

        public const string COMMAND_GIFT_GET_RECEIVABLES_LIST = "1455";

        public const string COMMAND_GIFT_COMPLETE_TASK = "1456";
        
        /// <summary>
        /// TAKE_ALL_GIFTS is 1457, one above COMPLETE_TASK.
        /// </summary>
        public const string COMMAND_GIFT_TAKE_ALL_GIFTS = "1457";

        // Upgrade
        public const string COMMAND_UPGRADE_COMPLETE = "1500";

        public const string COMMAND_UPGRADE_GET_COMBO_LIST = "1501";

        // Rank
        public const string COMMAND_RANK_GET_TOP_LIST_MASTER = "1600";

        /// <summary>
        /// The two master-list rank commands are 1600 and 1601. The detail list is 1602.
        /// </summary>
        public const string COMMAND_RANK_GET_TOP_LIST_MASTER_FOR_CAO_THU = "1601";
        public const string COMMAND_RANK_GET_TOP_LIST_DETAIL = "1602";

        // Shop
        public const string COMMAND_SHOP_GET_ITEM_LIST = "1650";

        // System
        public const string COMMAND_SYSTEM_LOGIN = "9000";

        public const string COMMAND_SYSTEM_LOGOUT = "9001";
        /// <summary>
        /// The system codes skip 9004.
        /// </summary>
        public const string COMMAND_SYSTEM_CONFIG_GET = "9002";
        public const string COMMAND_SYSTEM_CONFIG_SAVE = "9003";

        public const string COMMAND_SYSTEM_SET_EXPERIENCE = "9005";
        public const string COMMAND_SYSTEM_SET_GEMCHIP = "9006";
        public const string COMMAND_SYSTEM_SET_STORAGE_TIME = "9007";

        // Analytics
        public const string COMMAND_ANALYTICS_TRACK_VIEW = "9100";

        public const string COMMAND_ANALYTICS_TRACK_ERROR = "9101";

        /// <summary>
        /// The spend and gain analytics commands are 9102 and 9103.
        /// </summary>
        public const string COMMAND_ANALYTICS_SPEND = "9102";
        public const string COMMAND_ANALYTICS_GAIN = "9103";

        /// <summary>
        /// This one is a byte, not a string command. It is the chat control value 0.
        /// </summary>
        public const byte EXT_SERVER_CONTROL_CHAT = 0;

        // Result
        public const int RESULT_OK = 0;
        /// <summary>
        /// Success is 0 and the generic failure is -1. Both are int, unlike the string commands.
        /// </summary>
        public const int ERROR_UNKNOWN = -1;

        /// <summary>
        /// Server types are single uppercase letters: master, core and X.
        /// </summary>
        public const string SERVER_TYPE_MASTER = "M";
        public const string SERVER_TYPE_CORE = "C";
        public const string SERVER_TYPE_X = "X";

        /// <summary>
        /// Client platforms are also single uppercase letters, one for each platform named.
        /// </summary>
        public const string CLIENT_TYPE_ANDROID = "A";
        public const string CLIENT_TYPE_IOS = "I";
        public const string CLIENT_TYPE_WINPHONE = "W";
        public const string CLIENT_TYPE_DESKTOP = "D";
        public const string CLIENT_TYPE_FACEBOOK = "F";

    }
}
