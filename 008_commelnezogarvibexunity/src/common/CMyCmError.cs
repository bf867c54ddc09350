/*
 * Holds string identifiers for command error cases, grouped by command: account server change,
 * login, password change, chip credit, asset purchase and gift. Each value is identical to its
 * field name. The number in the name places the entry in its group: the entry whose number ends in
 * 10 names the group, and higher numbers in the same hundred name its specific cases.
 */
namespace com.melnezo.garvibex.unity.common {
    /// <summary>
    /// Has only static fields, so instances made with the public constructor carry nothing to use.
    /// The fields are static readonly rather than const, so other assemblies read each value at run
    /// time instead of copying it in at compile time.
    /// </summary>
    public class CMyCmError {
        public   CMyCmError     () {}
        
        // ErrorCode_PrcCmd_4010:AccChangeServer
        public   static readonly  string  PrcCmd_4010_AccChangeServer                     = "PrcCmd_4010_AccChangeServer";
        /// <summary>
        /// The server-change cases run from 4015 to 4040 in steps of 5, all below the login group's
        /// 4110.
        /// </summary>
        public   static readonly  string  PrcCmd_4015_AccChangeServer_AccCacheNotFound    = "PrcCmd_4015_AccChangeServer_AccCacheNotFound";
        public   static readonly  string  PrcCmd_4020_AccChangeServer_NotEnoughChip       = "PrcCmd_4020_AccChangeServer_NotEnoughChip";
        public   static readonly  string  PrcCmd_4025_AccChangeServer_CallMasterWebFailed = "PrcCmd_4025_AccChangeServer_CallMasterWebFailed";
        public   static readonly  string  PrcCmd_4030_AccChangeServer_CallDestinationXWebFailed = "PrcCmd_4030_AccChangeServer_CallDestinationXWebFailed";
        public   static readonly  string  PrcCmd_4035_AccChangeServer_SameLocation        = "PrcCmd_4035_AccChangeServer_SameLocation";
        public   static readonly  string  PrcCmd_4040_AccChangeServer_TooQuick            = "PrcCmd_4040_AccChangeServer_TooQuick";

        // ErrorCode_PrcCmd_4110:AccLogin
        public   static readonly  string  PrcCmd_4110_AccLogin                            = "PrcCmd_4110_AccLogin";
        /// <summary>
        /// Login cases do not keep a fixed step: 4112, 4115 and 4116 sit close together, and 4140
        /// is skipped between 4135 and 4145.
        /// </summary>
        public   static readonly  string  PrcCmd_4112_AccLogin_AccCodeNotExist            = "PrcCmd_4112_AccLogin_AccCodeNotExist";
        public   static readonly  string  PrcCmd_4115_AccLogin_AccNameNotExist            = "PrcCmd_4115_AccLogin_AccNameNotExist";
        public   static readonly  string  PrcCmd_4116_AccLogin_AccNameNotMatch            = "PrcCmd_4116_AccLogin_AccNameNotMatch";
        public   static readonly  string  PrcCmd_4120_AccLogin_InvalidPassword            = "PrcCmd_4120_AccLogin_InvalidPassword";
        public   static readonly  string  PrcCmd_4125_AccLogin_AccNotActive               = "PrcCmd_4125_AccLogin_AccNotActive";
        public   static readonly  string  PrcCmd_4130_AccLogin_ReLoginNotSameSession      = "PrcCmd_4130_AccLogin_ReLoginNotSameSession";
        public   static readonly  string  PrcCmd_4135_AccLogin_ReLoginNotSameAccInfo      = "PrcCmd_4135_AccLogin_ReLoginNotSameAccInfo";
        public   static readonly  string  PrcCmd_4145_AccLogin_InvalidInputServerType     = "PrcCmd_4145_AccLogin_InvalidInputServerType";

        // ErrorCode_PrcCmd_4510:AccChangePw
        public   static readonly  string  PrcCmd_4510_AccChangePw                         = "PrcCmd_4510_AccChangePw";
        /// <summary>
        /// The password-change cases skip 4525, going from 4520 straight to 4530.
        /// </summary>
        public   static readonly  string  PrcCmd_4515_AccChangePw_AccCodeNotExist         = "PrcCmd_4515_AccChangePw_AccCodeNotExist";
        public   static readonly  string  PrcCmd_4520_AccChangePw_InvalidPasswordOld      = "PrcCmd_4520_AccChangePw_InvalidPasswordOld";
        public   static readonly  string  PrcCmd_4530_AccChangePw_NotSupportAccOss        = "PrcCmd_4530_AccChangePw_NotSupportAccOss";

        // ErrorCode_PrcCmd_7110:ChipCredit
        public   static readonly  string  PrcCmd_7110_ChipCredit                          = "PrcCmd_7110_ChipCredit";
        /// <summary>
        /// Chip-credit cases run from 7115 to 7130 in steps of 5.
        /// </summary>
        public   static readonly  string  PrcCmd_7115_ChipCredit_InvalidChipCreditCode    = "PrcCmd_7115_ChipCredit_InvalidChipCreditCode";
        public   static readonly  string  PrcCmd_7120_ChipCredit_InvalidAuditInfo         = "PrcCmd_7120_ChipCredit_InvalidAuditInfo";
        public   static readonly  string  PrcCmd_7125_ChipCredit_DuplicateTransactionCode = "PrcCmd_7125_ChipCredit_DuplicateTransactionCode";
        public   static readonly  string  PrcCmd_7130_ChipCredit_TransactionTooOld         = "PrcCmd_7130_ChipCredit_TransactionTooOld";

        // ErrorCode_PrcCmd_7210:BuyAsset
        public   static readonly  string  PrcCmd_7210_BuyAsset                            = "PrcCmd_7210_BuyAsset";
        /// <summary>
        /// A NotEnoughChip case appears both here and in the 4010 group, each with its own distinct
        /// string, so the two never compare equal.
        /// </summary>
        public   static readonly  string  PrcCmd_7215_BuyAsset_InvalidAssetCode           = "PrcCmd_7215_BuyAsset_InvalidAssetCode";
        public   static readonly  string  PrcCmd_7220_BuyAsset_NotEnoughChip              = "PrcCmd_7220_BuyAsset_NotEnoughChip";

        // ErrorCode_PrcCmd_7510:GetGift
        public   static readonly  string  PrcCmd_7510_GetGift                             = "PrcCmd_7510_GetGift";
        /// <summary>
        /// Identifiers are plain strings, so a match against them with == is exact and
        /// case-sensitive.
        /// </summary>
        public   static readonly  string  PrcCmd_7515_GetGift_NotEnoughDuration           = "PrcCmd_7515_GetGift_NotEnoughDuration";
        public   static readonly  string  PrcCmd_7520_GetGift_AccAccountNull              = "PrcCmd_7520_GetGift_AccAccountNull";
    }
}
