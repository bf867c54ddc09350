namespace dorlavex.share.analytics
{
    /**
     * Ngu?n d?ng vào
     */
    public enum EResourceItemType
    {
        /** Chi chip/... ?? nâng c?p
         */
        NangCap = 1,

        /** Chi chip/... ?? mua s?m c?a hàng
         */
        CuaHang = 2,

        /** Chi chip/... ?? mua d?ch v?
         */
        DichVu = 3,

        /**
         * @see EResourceItemKhoiTao
         */
        KhoiTao = 4,

        /// <summary>
        /// Codes from 50 form a separate block from the spending codes 1 to 4, and 70 to 72 form
        /// another. New members should keep to their block.
        /// </summary>
        Choi = 50,

        /** Thanh toán ti?n
         * @see EResourceItemNap
         */
        Nap = 51,

        /** Chip/gem/exp t? h? th?ng
         */
        Thuong = 52,

        LayChip = 70,

        /**
         * Hoàn thành nâng c?p nh?n chip.
         */
        HoanThanhNangCap = 71,

        TranChip = 72,

        Other = 99
    }
}
