namespace dorlavex.share.gift
{
    public enum EGiftCategoryType
    {
        /// <summary>
        /// Codes start at 10000, apart from the task codes in EGiftTaskType.
        /// </summary>
        None = 10000,

        /** Th??ng hàng ngày.
         */
        Daily = 10001,

        /** Thông báo ??n l?.
         */
        Single = 10002,

        /** Nh?n chip/gem
         */
        GemChip = 10003,

        /** Kho báu
         */
        Treasure = 10004,

        /** Huy ch??ng.
         */
        Medal = 10005,

        Other = 10099,
    }
}
