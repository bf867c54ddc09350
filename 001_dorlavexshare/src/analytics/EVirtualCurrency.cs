namespace dorlavex.share.analytics
{
    /**
     * Ti?n o trong game
     */
    public enum EVirtualCurrency
    {
        /// <summary>
        /// Numeric currency codes, with 99 as the catch-all like the other analytics enums.
        /// </summary>
        Gem = 1,

        Chip = 2,

        /** Kinh nghi?m
         */
        Experience = 3,

        Other = 99
    }
}
