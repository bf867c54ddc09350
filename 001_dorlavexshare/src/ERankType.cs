/*
 * Lists ranking kinds numbered 1 to 12 in order, with None at 0 and Other at 99.
 */
namespace dorlavex.share
{
    public enum ERankType
    {
        None = 0,
        CaoThu = 1,
        DaiGia = 2,
        NhietTinh = 3,
        VinhDanh = 4,
        NangCap = 5,
        CayButVang = 6,
        ThanThien = 7,
        TrieuPhu = 8,
        BaiVietHay = 9,
        KetBan = 10,
        Love = 11,
        TrumNangCap = 12,
        Other = 99
    }
}
