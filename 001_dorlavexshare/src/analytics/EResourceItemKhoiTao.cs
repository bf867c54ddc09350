namespace dorlavex.share.analytics
{
    /**
     * Ngu?n chip/gem/exp xu?t hi?n l?n ??u trong game do ng??i ch?i khi t?o acc. V?i khi ?ó thì game có t?ng 0 chip/gem, ng??i ch?i s?
     * ???c game t?ng thêm chip/gem/exp ?? trong ng??ng D1 ?? game có th? th?c hi?n ???c.
     */
    public enum EResourceItemKhoiTao
    {
        /// <summary>
        /// These codes are numeric and may be stored or logged, so keep existing values fixed when
        /// adding members.
        /// </summary>
        Normal = 1,

        Facebook = 2,

        Other = 99
    }
}
