/*
 * Enumerates asset kinds as explicit integer codes grouped into numeric bands. Three base kinds
 * sit at 100 to 300, numbered series (Avatar, KinhNghiem, LamDayChip) start at 10000, Other is
 * 29999, and the NangCap series start at 990000. Within each numbered series, member n sits at its
 * band's base plus n, and two series end in a Final marker.
 */
namespace dorlavex.share
{
    public enum EAssetType
    {
        None = 0,
        TK = 100,
        Kho = 200,
        Toc = 300,

        /// <summary>
        /// Avatar n equals 10000 + n, so Avatar17 is 10017; values 10031 to 10098 are unassigned
        /// between Avatar30 and AvatarFinal at 10099.
        /// </summary>
        Avatar0 = 10000,
        Avatar1 = 10001,
        Avatar2 = 10002,
        Avatar3 = 10003,
        Avatar4 = 10004,
        Avatar5 = 10005,
        Avatar6 = 10006,
        Avatar7 = 10007,
        Avatar8 = 10008,
        Avatar9 = 10009,
        Avatar10 = 10010,
        Avatar11 = 10011,
        Avatar12 = 10012,
        Avatar13 = 10013,
        Avatar14 = 10014,
        Avatar15 = 10015,
        Avatar16 = 10016,
        Avatar17 = 10017,
        Avatar18 = 10018,
        Avatar19 = 10019,
        Avatar20 = 10020,
        Avatar21 = 10021,
        Avatar22 = 10022,
        Avatar23 = 10023,
        Avatar24 = 10024,
        Avatar25 = 10025,
        Avatar26 = 10026,
        Avatar27 = 10027,
        Avatar28 = 10028,
        Avatar29 = 10029,
        Avatar30 = 10030,
        AvatarFinal = 10099,

        ChongDuoi = 10100,
        ChoPhepDuoi = 10200,

        /// <summary>
        /// KinhNghiem n equals 10300 + n, so KinhNghiem41 is 10341; KinhNghiemFinal at 10399 closes
        /// the band, leaving 10342 to 10398 unassigned.
        /// </summary>
        KinhNghiem0 = 10300,
        KinhNghiem1 = 10301,
        KinhNghiem2 = 10302,
        KinhNghiem3 = 10303,
        KinhNghiem4 = 10304,
        KinhNghiem5 = 10305,
        KinhNghiem6 = 10306,
        KinhNghiem7 = 10307,
        KinhNghiem8 = 10308,
        KinhNghiem9 = 10309,
        KinhNghiem10 = 10310,
        KinhNghiem11 = 10311,
        KinhNghiem12 = 10312,
        KinhNghiem13 = 10313,
        KinhNghiem14 = 10314,
        KinhNghiem15 = 10315,
        KinhNghiem16 = 10316,
        KinhNghiem17 = 10317,
        KinhNghiem18 = 10318,
        KinhNghiem19 = 10319,
        KinhNghiem20 = 10320,
        KinhNghiem21 = 10321,
        KinhNghiem22 = 10322,
        KinhNghiem23 = 10323,
        KinhNghiem24 = 10324,
        KinhNghiem25 = 10325,
        KinhNghiem26 = 10326,
        KinhNghiem27 = 10327,
        KinhNghiem28 = 10328,
        KinhNghiem29 = 10329,
        KinhNghiem30 = 10330,
        KinhNghiem31 = 10331,
        KinhNghiem32 = 10332,
        KinhNghiem33 = 10333,
        KinhNghiem34 = 10334,
        KinhNghiem35 = 10335,
        KinhNghiem36 = 10336,
        KinhNghiem37 = 10337,
        KinhNghiem38 = 10338,
        KinhNghiem39 = 10339,
        KinhNghiem40 = 10340,
        KinhNghiem41 = 10341,
        KinhNghiemFinal = 10399,

        /// <summary>
        /// Two LamDayChip series follow. The K-suffixed members count up from 10400 and the
        /// PT-suffixed ones count up from 10500, each in declaration order.
        /// </summary>
        LamDayChip10K = 10400,
        LamDayChip20K = 10401,
        LamDayChip50K = 10402,
        LamDayChip100K = 10403,

        LamDayChip10PT = 10500,
        LamDayChip20PT = 10501,
        LamDayChip30PT = 10502,
        LamDayChip40PT = 10503,
        LamDayChip50PT = 10504,
        LamDayChip60PT = 10505,
        LamDayChip70PT = 10506,

        Other = 29999,

        /// <summary>
        /// NangCap members use a range from 990000, above every other member including Other. The
        /// TK, Kho and Toc groups start at 990000, 990201 and 990300, and NangCapByChip stands
        /// alone at 990100.
        /// </summary>
        NangCapTK1 = 990000,
        NangCapTK2 = 990001,
        NangCapTK3 = 990002,
        NangCapTK100K = 990003,
        NangCapTK300K = 990004,
        NangCapTK500K = 990005,
        NangCapTK1M = 990006,
        NangCapTK2M = 990007,
        NangCapTK3M = 990008,
        NangCapTK5M = 990009,
        NangCapTK7M = 990010,
        NangCapTK10M = 990011,

        NangCapByChip = 990100,

        NangCapKho1 = 990201,
        NangCapKho2 = 990202,
        NangCapKho3 = 990203,
        NangCapKho15K = 990204,
        NangCapKho30K = 990205,
        NangCapKho50K = 990206,
        NangCapKho70K = 990207,
        NangCapKho100K = 990208,

        NangCapToc1 = 990300,
        NangCapToc2 = 990301,
        NangCapToc3 = 990302,
        NangCapToc5K = 990303,
        NangCapToc10K = 990304,
        NangCapToc15K = 990305,
        NangCapToc20K = 990306,
        NangCapToc30K = 990307,
        NangCapToc40K = 990308
    }
}
