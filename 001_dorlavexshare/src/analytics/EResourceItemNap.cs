namespace dorlavex.share.analytics
{
    /**
     * Ngu?n chip/gem/exp xu?t hi?n trong qu
     */
    public enum EResourceItemNap
    {
        /// <summary>
        /// Only the catch-all member exists. 99 follows the Other code used across these enums.
        /// </summary>
        Other = 99
    }
}
