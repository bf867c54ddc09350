/*
 * Short string key codes, grouped by name into general settings, app versions, card, SMS and
 * in-app price and promotion lists, store entries, social settings and per-game bot small-blind
 * limits. They are compile-time constants, so C# copies their values into each calling assembly,
 * and a changed value takes effect there only after those callers are rebuilt.
 */
namespace dorlavex.share
{
	public class MemcacheClientConstants
	{
		public const string CONFIG_KEY_ANALYTICS_ERROR_MAX = "S001";
		public const string CONFIG_KEY_CHIP_UPGRADE_REWARD_RATIO = "S002";
		public const string CONFIG_KEY_GEM_TO_CHIP_RATIO = "S003";

		public const string CONFIG_KEY_TOPUP_IAP_ANDROID_APP_VERSION = "S120";
		public const string CONFIG_KEY_TOPUP_IAP_IOS_APP_VERSION = "S121";

		/// <summary>
		/// The card keys use S100 to S105, with each carrier's list and promotion side by side. The
		/// SMS keys below use S106 to S109 for lists and S110 to S113 for promotions, so the
		/// numbers do not follow declaration order.
		/// </summary>
		public const string CONFIG_KEY_TOPUP_CARD_PRICE_LIST_VIETTEL = "S100";
		public const string CONFIG_KEY_TOPUP_CARD_PROMOTION_VIETTEL = "S101";
		public const string CONFIG_KEY_TOPUP_CARD_PRICE_LIST_MOBI = "S102";
		public const string CONFIG_KEY_TOPUP_CARD_PROMOTION_MOBI = "S103";
		public const string CONFIG_KEY_TOPUP_CARD_PRICE_LIST_VINA = "S104";
		public const string CONFIG_KEY_TOPUP_CARD_PROMOTION_VINA = "S105";

		public const string CONFIG_KEY_TOPUP_SMS_LIST_VIETTEL = "S106";
		public const string CONFIG_KEY_TOPUP_SMS_PROMOTION_VIETTEL = "S110";
		public const string CONFIG_KEY_TOPUP_SMS_LIST_MOBI = "S107";
		public const string CONFIG_KEY_TOPUP_SMS_PROMOTION_MOBI = "S111";
		public const string CONFIG_KEY_TOPUP_SMS_LIST_VINA = "S108";
		public const string CONFIG_KEY_TOPUP_SMS_PROMOTION_VINA = "S112";
		public const string CONFIG_KEY_TOPUP_SMS_LIST_OTHER = "S109";
		public const string CONFIG_KEY_TOPUP_SMS_PROMOTION_OTHER = "S113";

		/// <summary>
		/// The in-app keys continue at S114 to S117, and the version keys above sit at S120 and
		/// S121. Nothing checks that codes are unique, so a new key must be checked against every
		/// value in this class.
		/// </summary>
		public const string CONFIG_KEY_TOPUP_IAP_PRICE_LIST_APPLE = "S114";
		public const string CONFIG_KEY_TOPUP_IAP_PROMOTION_APPLE = "S115";
		public const string CONFIG_KEY_TOPUP_IAP_PRICE_LIST_GOOGLE = "S116";
		public const string CONFIG_KEY_TOPUP_IAP_PROMOTION_GOOGLE = "S117";

		public const string CONFIG_KEY_STORE_ANDROID_MAIN_APP = "S150";
		public const string CONFIG_KEY_STORE_IOS_MAIN_APP = "S160";
		public const string CONFIG_KEY_STORE_WINDOWS_MAIN_APP = "S170";

		public const string CONFIG_KEY_SOCIAL_MAX_QUERY_COUNT = "S200";
		public const string CONFIG_KEY_SOCIAL_HELP_FAQ = "S250";
		public const string CONFIG_KEY_SOCIAL_HELP_TERM = "S251";
		public const string CONFIG_KEY_SOCIAL_HELP_PRIVATE_POLICY = "S252";

		public const string CONFIG_KEY_BOT_PHOM_MAX_SMALLBLIND = "GP01";
		public const string CONFIG_KEY_BOT_SAM_MAX_SMALLBLIND = "GS01";
		public const string CONFIG_KEY_BOT_TLMN_MAX_SMALLBLIND = "GM01";
		public const string CONFIG_KEY_BOT_BINH_MAX_SMALLBLIND = "GB01";
		public const string CONFIG_KEY_BOT_POKER_MAX_SMALLBLIND = "GK01";
		public const string CONFIG_KEY_BOT_XITO_MAX_SMALLBLIND = "GX01";
		public const string CONFIG_KEY_BOT_POLYLINE_MAX_SMALLBLIND = "GY01";
		public const string CONFIG_KEY_BOT_BA_CAY_MAX_SMALLBLIND = "GI01";
		public const string CONFIG_KEY_BOT_LIENG_MAX_SMALLBLIND = "GL01";
		public const string CONFIG_KEY_BOT_TAMCUC_MAX_SMALLBLIND = "GT01";
		public const string CONFIG_KEY_BOT_CHAN_MAX_SMALLBLIND = "GC01";
	}
}
