namespace dorlavex.share.analytics
{
    /**
     * Ngu?n chip/gem/exp xu?t hi?n trong game do các nguyên nhân khác
     */
    public enum EResourceItemOther
    {
        /// <summary>
        /// Codes are numeric and should stay fixed. 99 is the shared catch-all.
        /// </summary>
        CoreSysOther = 1,

        CoreSysUpgradeBonus = 2,

        Support = 4,

        Bot = 3,

        Other = 99
    }
}
