/*
 * Lists album categories as explicit codes: None, All, Newest and Hot take 0 to 3, and the content
 * categories below step by 100.
 */
namespace dorlavex.share
{
    public enum EAlbumCategory
    {
        None = 0,
        All = 1,
        Newest = 2,
        Hot = 3,
        /// <summary>
        /// The content categories run from 100 to 1500 in steps of 100.
        /// </summary>
        SaoViet = 100,
        SaoTheGioi = 200,
        BikiniSexy = 300,
        Vietnam = 400,
        PhongCanh = 500,
        ConNguoi = 600,
        DongVat = 700,
        DiaDanh = 800,
        ThoiTrang = 900,
        CuocSong = 1000,
        TheThao = 1100,
        XeCo = 1200,
        QuanSu = 1300,
        VuTru = 1400,
        HaiHuoc = 1500
    }
}
