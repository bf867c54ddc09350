namespace dorlavex.share
{
    public enum EScreen
    {
        /// <summary>
        /// Declaration order does not follow value order. Compare by value, never by position in
        /// the list.
        /// </summary>
        None = 0,
        SanhServer = 1,
        SanhBan = 2,
        BanChoi = 12,
        Tuong = 3,
        BanBe = 4,
        CuaHang = 5,
        HopQua = 6,
        XepHang = 7,
        Anh = 8,
        Truyen = 9,
        Xoso = 10,
        DHBC = 11,
        ThemBan = 19,
        Linh = 98,
        Other = 99,
        Unknown = 100,

        /// <summary>
        /// The game's own screen names: new values for App, Home, Login, the lobby screens (rooms,
        /// tables, top ranks), the play table (COMPONENT) and popups.
        /// </summary>
        App = 13,
        Home = 14,
        Login = 15,
        LOBBY = 16,
        COMPONENT = 17,
        popup = 18
    }
}
