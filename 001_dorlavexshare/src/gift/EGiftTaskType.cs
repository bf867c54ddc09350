namespace dorlavex.share.gift
{
    /** Lo?i task.
     */
    public enum EGiftTaskType
    {
        /// <summary>
        /// None through TransferChip take implicit values 0 to 6. Inserting a member before
        /// TransferChip would shift every value after it.
        /// </summary>
        None,

        /** ??ng bài trên Facebook v?i hashtags.
         */
        PostFacebook,

        /** ??ng bài trong DORLAVEX.
         */
        PostDORLAVEX,

        /** M?i b?n sang DORLAVEX.
         */
        InviteDORLAVEX,

        /** Share félo bài trên Facebook.
         */
        ShareFacebook,

        /** Th?ng snet.
         */
        PlayWin,

        TransferChip,

        /// <summary>
        /// From here on the values are explicit, starting at 501.
        /// </summary>
        LikeFacebook = 501,

        LoginFacebook = 502,

        InviteFacebook = 503,

        RateStore = 504,

        FulfillProfile = 505,

        Topup = 506
    }
}
