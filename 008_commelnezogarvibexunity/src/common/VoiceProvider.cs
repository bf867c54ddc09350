/*
 * Builds the relative paths of voice clips for chat phrases and card-game events as plain strings.
 * Each path is a fixed name under "Voices/chat/" or "Voices/act/" placed after the result of
 * getServerPath. Because getServerPath returns an empty string for any build number, every
 * returned value is the relative path alone, for example "Voices/chat/C003". Single-clip getters
 * return one string. List getters build a new List on each call holding the candidate clips for an
 * event, with some entries repeated and some added only when a flag is set. Several game sections
 * delegate to another section's getters so their clip sets stay identical, and since no state is
 * kept, calls may come in any order.
 */
using System;
using System.Collections.Generic;
using com.melnezo.garvibex.core.share;
using UnityEngine;
using com.melnezo.garvibex.unity.common;

namespace com.melnezo.garvibex.unity.common
{
    /// <summary>
    /// Holds only static getters. Nothing is cached, so each call rebuilds its strings and lists.
    /// </summary>
    public class VoiceProvider
    {
        /// <summary>
        /// Supplies the prefix placed before every relative clip path. The buildNo argument is not
        /// read, so callers passing 1 and callers passing 4 get the same empty prefix.
        /// </summary>
        private static string getServerPath(int buildNo)
        {
            try
            {
                // An empty prefix makes each concatenation yield only the relative path. For
                // example, "" + "Voices/act/222-Baosam" gives "Voices/act/222-Baosam".
                return string.Empty;
            }
            catch (Exception e)
            {
                // An exception is handed to ExceptionManager.ProcessException with a null second
                // argument, and then the same empty prefix is returned as on the normal path.
                ExceptionManager.ProcessException(e, null);
                return string.Empty;
            }
        }

        /// <summary>
        /// Each chat getter returns one fixed path under "Voices/chat/". Trailing digits such as
        /// the "2" in "C15-Galam2" are part of the file name, not a parameter.
        /// </summary>
        public static string getChatNgon() { return getServerPath(1) + "Voices/chat/C003"; }
        public static string getChatGaLam() { return getServerPath(1) + "Voices/chat/C15-Galam2"; }
        public static string getChatDanhGaVat() { return getServerPath(1) + "Voices/chat/C027"; }
        public static string getChatTuongChuTheNao() { return getServerPath(1) + "Voices/chat/C006-Tuongchuthenao2"; }
        public static string getChatConXanhVaNonLam() { return getServerPath(1) + "Voices/chat/C014"; }
        public static string getChatCaoThuKinhPhucDay() { return getServerPath(1) + "Voices/chat/C007-Caothukinhphuc1"; }
        public static string getChatQuaKhen() { return getServerPath(1) + "Voices/chat/C008"; }
        public static string getChatLagVaiLua() { return getServerPath(1) + "Voices/chat/C004-Lagvailua2"; }
        public static string getChatDenVaiLua() { return getServerPath(1) + "Voices/chat/C19-Denvailua2"; }
        public static string getChatSonThe() { return getServerPath(1) + "Voices/chat/D019-"; }
        public static string getChatXuanThiDungHoi() { return getServerPath(1) + "Voices/chat/C21-Xuanthidunghoi1"; }
        /// <summary>
        /// Passes 4 rather than 1 to getServerPath. Since buildNo is not read, the prefix is still
        /// empty and the result is "Voices/chat/C009-Nhanhtaycacthimoi1".
        /// </summary>
        public static string getChatNhanhTayLenCacThimOi() { return getServerPath(4) + "Voices/chat/C009-Nhanhtaycacthimoi1"; }
        /// <summary>
        /// As on the line above, the argument 4 does not change the prefix.
        /// </summary>
        public static string getChatBinhTinhKhongVoiDuocDau() { return getServerPath(4) + "Voices/chat/C013-binhtinhkovoidcdau"; }
        /// <summary>
        /// getPhomU, getTlmnU, getSamBatSam and getLiengU also call this getter, so its chat-folder
        /// path appears in those lists next to "Voices/act/" entries.
        /// </summary>
        public static string getChatGaOiVeDayVoiAnhNao() { return getServerPath(1) + "Voices/chat/C24-Gaoivedayvoianhnao1"; }
        public static string getChatConGaBeo() { return getServerPath(1) + "Voices/chat/C25-Congabeo2"; }
        public static string getChatMatToiConGaRoi() { return getServerPath(1) + "Voices/chat/C26-Mattoicongaroi1"; }
        public static string getChatHiCaNha() { return getServerPath(1) + "Voices/chat/C001-Hicanha3"; }
        public static string getChatByeBye() { return getServerPath(1) + "Voices/chat/C016"; }
        public static string getChatThemChipDiEm() { return getServerPath(1) + "Voices/chat/C029"; }
        public static string getChatDenQuaToan1Voi2() { return getServerPath(1) + "Voices/chat/D001-Denquatoan1voihai2"; }
        public static string getChatChoXin1CayNao() { return getServerPath(1) + "Voices/chat/344-Choxin1caynao2"; }
        public static string getChatMomDi() { return getServerPath(1) + "Voices/chat/196"; }
        public static string getChatMomMatRoi() { return getServerPath(1) + "Voices/chat/D10-Mommatroi1"; }
        public static string getChatToXaLangDe() { return getServerPath(1) + "Voices/chat/D008-Toxalangdi2"; }
        public static string getChatMuaPhaiDat() { return getServerPath(1) + "Voices/chat/D009"; }
        public static string getChatDatCungMua() { return getServerPath(1) + "Voices/chat/284-Datcungmua2"; }
		/// <summary>
		/// The bool nam picks the file-name suffix: true appends "1", false appends "2", and the
		/// trailing empty string adds nothing. So getCardRankHai(true) yields "Voices/act/021-Hai1"
		/// and getCardRankHai(false) yields "Voices/act/021-Hai2". The rank clips are numbered 021
		/// through 033 in the order of these methods.
		/// </summary>
		public static string getCardRankHai(bool nam) { return getServerPath(1) + "Voices/act/021-Hai" + (nam ? "1" : "2") + ""; }
        public static string getCardRankBa(bool nam) { return getServerPath(1) + "Voices/act/022-Ba" + (nam ? "1" : "2") + ""; }
        public static string getCardRankBon(bool nam) { return getServerPath(1) + "Voices/act/023-Bon" + (nam ? "1" : "2") + ""; }
        public static string getCardRankNam(bool nam) { return getServerPath(1) + "Voices/act/024-Nam" + (nam ? "1" : "2") + ""; }
        public static string getCardRankSau(bool nam) { return getServerPath(1) + "Voices/act/025-Sau" + (nam ? "1" : "2") + ""; }
        public static string getCardRankBay(bool nam) { return getServerPath(1) + "Voices/act/026-Bay" + (nam ? "1" : "2") + ""; }
        public static string getCardRankTam(bool nam) { return getServerPath(1) + "Voices/act/027-Tam" + (nam ? "1" : "2") + ""; }
        public static string getCardRankChin(bool nam) { return getServerPath(1) + "Voices/act/028-Chin" + (nam ? "1" : "2") + ""; }
        public static string getCardRankMuoi(bool nam) { return getServerPath(1) + "Voices/act/029-Muoi" + (nam ? "1" : "2") + ""; }
        public static string getCardRankJ(bool nam) { return getServerPath(1) + "Voices/act/030-J" + (nam ? "1" : "2") + ""; }
        public static string getCardRankQ(bool nam) { return getServerPath(1) + "Voices/act/031-Q" + (nam ? "1" : "2") + ""; }
        public static string getCardRankK(bool nam) { return getServerPath(1) + "Voices/act/032-K" + (nam ? "1" : "2") + ""; }
        /// <summary>
        /// The method name and the file name differ here: the path uses "033-A".
        /// </summary>
        public static string getCardRankAt(bool nam) { return getServerPath(1) + "Voices/act/033-A" + (nam ? "1" : "2") + ""; }
        /// <summary>
        /// The suit clips follow the same suffix rule and are numbered 017 to 020, just before the
        /// ranks.
        /// </summary>
        public static string getCardSuitCo(bool nam) { return getServerPath(1) + "Voices/act/017-Co" + (nam ? "1" : "2") + ""; }
        public static string getCardSuitRo(bool nam) { return getServerPath(1) + "Voices/act/018-Ro" + (nam ? "1" : "2") + ""; }
        public static string getCardSuitBich(bool nam) { return getServerPath(1) + "Voices/act/019-Bich" + (nam ? "1" : "2") + ""; }
        public static string getCardSuitTep(bool nam) { return getServerPath(1) + "Voices/act/020-Tep" + (nam ? "1" : "2") + ""; }
        /// <summary>
        /// Clips 290 to 298 use the same nam suffix rule, so getMauThau(false) gives
        /// "Voices/act/290-Mauthau2". The Binh list getters below hard-code these same "2"
        /// variants, such as "291-Doi2".
        /// </summary>
        public static string getMauThau(bool nam) { return getServerPath(1) + "Voices/act/290-Mauthau" + (nam ? "1" : "2") + ""; }
        public static string getDoi(bool nam) { return getServerPath(1) + "Voices/act/291-Doi" + (nam ? "1" : "2") + ""; }
        public static string getThu(bool nam) { return getServerPath(1) + "Voices/act/292-Thu" + (nam ? "1" : "2") + ""; }
        public static string getSam(bool nam) { return getServerPath(1) + "Voices/act/293-Sam" + (nam ? "1" : "2") + ""; }
        public static string getSanh(bool nam) { return getServerPath(1) + "Voices/act/294-Sanh" + (nam ? "1" : "2") + ""; }
        public static string getThung(bool nam) { return getServerPath(1) + "Voices/act/295-Thung" + (nam ? "1" : "2") + ""; }
        public static string getCuLu(bool nam) { return getServerPath(1) + "Voices/act/296-Culu" + (nam ? "1" : "2") + ""; }
        public static string getTuQuy(bool nam) { return getServerPath(1) + "Voices/act/297-Tuquy" + (nam ? "1" : "2") + ""; }
        public static string getThungPhaSanh(bool nam) { return getServerPath(1) + "Voices/act/298-Thungphasanh" + (nam ? "1" : "2") + ""; }
        /// <summary>
        /// Score clips take no parameter and are numbered 232 to 241 in step with the method
        /// number. Some file names carry an extra trailing "1" (getScore4 ends in "4nuoc1") and
        /// others do not, so the paths cannot be generated from the index alone.
        /// </summary>
        public static string getScore1() { return getServerPath(1) + "Voices/act/232-1nuoc"; }
        public static string getScore2() { return getServerPath(1) + "Voices/act/233-2nuoc"; }
        public static string getScore3() { return getServerPath(1) + "Voices/act/234-3nuoc"; }
        public static string getScore4() { return getServerPath(1) + "Voices/act/235-4nuoc1"; }
        public static string getScore5() { return getServerPath(1) + "Voices/act/236-5nuoc"; }
        public static string getScore6() { return getServerPath(1) + "Voices/act/237-6nuoc1"; }
        public static string getScore7() { return getServerPath(1) + "Voices/act/238-7nuoc"; }
        public static string getScore8() { return getServerPath(1) + "Voices/act/239-8nuoc1"; }
        public static string getScore9() { return getServerPath(1) + "Voices/act/240-9nuoc"; }
        /// <summary>
        /// getScore10 breaks the "Nnuoc" pattern and points at "241-10roi".
        /// </summary>
        public static string getScore10() { return getServerPath(1) + "Voices/act/241-10roi"; }
        /// <summary>
        /// The pair clips 086 to 098 take no bool and each path is fixed. All of them except
        /// getDoiHai end in "1".
        /// </summary>
        public static string getDoiHai() { return getServerPath(1) + "Voices/act/086-Doihai"; }
        public static string getDoiBa() { return getServerPath(1) + "Voices/act/087-Doiba1"; }
        public static string getDoiBon() { return getServerPath(1) + "Voices/act/088-Doibon1"; }
        public static string getDoiNam() { return getServerPath(1) + "Voices/act/089-Doinam1"; }
        public static string getDoiSau() { return getServerPath(1) + "Voices/act/090-Doisau1"; }
        public static string getDoiBay() { return getServerPath(1) + "Voices/act/091-Doibay1"; }
        public static string getDoiTam() { return getServerPath(1) + "Voices/act/092-Doitam1"; }
        public static string getDoiChin() { return getServerPath(1) + "Voices/act/093-Doichin1"; }
        public static string getDoiMuoi() { return getServerPath(1) + "Voices/act/094-Doimuoi1"; }
        public static string getDoiJ() { return getServerPath(1) + "Voices/act/095-DoiJ1"; }
        public static string getDoiQ() { return getServerPath(1) + "Voices/act/096-DoiQ1"; }
        public static string getDoiK() { return getServerPath(1) + "Voices/act/097-DoiK1"; }
        public static string getDoiAt() { return getServerPath(1) + "Voices/act/098-DoiAt1"; }
        // PHOM
        public static List<string> getPhomCongTien()
        {
            // Returns a new list of 15 paths with repeats: "200-Galam2" four times, and
            // "198-Minhxin", "199-Anduoc2", "334-an" and "336-dayroi" twice each. A caller picking
            // uniformly by index gets "200-Galam2" with probability 4/15. The "C003-Ngon2" entry
            // lives under "Voices/act/", not the chat folder that getChatNgon uses.
            return new List<String>() {
                getServerPath(1) + "Voices/act/198-Minhxin", getServerPath(1) + "Voices/act/198-Minhxin", getServerPath(1) + "Voices/act/199-Anduoc2", getServerPath(1) + "Voices/act/199-Anduoc2", getServerPath(1) + "Voices/act/200-Galam2", getServerPath(1) + "Voices/act/200-Galam2", getServerPath(1) + "Voices/act/200-Galam2", getServerPath(1) + "Voices/act/200-Galam2",
                getServerPath(1) + "Voices/act/223-Thoixong1", getServerPath(1) + "Voices/act/224-Toiroi2", getServerPath(1) + "Voices/act/C003-Ngon2", getServerPath(1) + "Voices/act/334-an", getServerPath(1) + "Voices/act/334-an", getServerPath(1) + "Voices/act/336-dayroi", getServerPath(1) + "Voices/act/336-dayroi" };
        }

        /// <summary>
        /// Picks one of two base lists by isChot, then appends one more clip when daAnCay is false.
        /// </summary>
        public static List<string> getPhomDanhBai(bool isChot, bool daAnCay)
        {
            // With isChot true the base list holds "195-Hadi2" twice plus "197-Xuongduongdi"; with
            // false it holds 192, 193 and 194 once each. Either way a fresh list is built, so the
            // Add below never touches a shared instance.
            var list = isChot ? new List<String>() { getServerPath(1) + "Voices/act/195-Hadi2", getServerPath(1) + "Voices/act/195-Hadi2", getServerPath(1) + "Voices/act/197-Xuongduongdi" } : new List<String>() {
                getServerPath(1) + "Voices/act/192-Andi1", getServerPath(1) + "Voices/act/193-Anlamsaoduoc2", getServerPath(1) + "Voices/act/194-Dungancuaemnhe" };
            // For example, getPhomDanhBai(false, false) returns four paths: the three 19x clips
            // followed by "196-Momdi". getPhomDanhBai(false, true) returns only the first three.
            if (!daAnCay) list.Add(getServerPath(1) + "Voices/act/196-Momdi");
            return list;
        }

        public static List<string> getPhomBocBai(bool daAnCay)
        {
            // Seven base paths, each listed once, built fresh on every call.
            var list = new List<String>()
            {
                getServerPath(1) + "Voices/act/202-xincaynao", getServerPath(1) + "Voices/act/205-Danhranqua2", getServerPath(1) + "Voices/act/207-Caotayboc2", getServerPath(1) + "Voices/act/208-lenphomnao",
                getServerPath(1) + "Voices/act/209-Xincoa2", getServerPath(1) + "Voices/act/343-Boc2", getServerPath(1) + "Voices/act/344-Choxin1caynao2"
            };
            // When daAnCay is false, "206-Momroi2" is appended last, giving eight paths.
            if (!daAnCay) list.Add(getServerPath(1) + "Voices/act/206-Momroi2");
            return list;
        }

        /// <summary>
        /// Chooses among four fixed lists from the two flags. isUTron selects the opening clip and
        /// hasOptionGa decides whether three more follow it.
        /// </summary>
        public static List<string> getPhomU(bool isUTron, bool hasOptionGa)
        {
            // With isUTron true the first entry is "211-Utronday2". If hasOptionGa is also true,
            // "214-Xinconga2", "215-Congabeo2" and the chat path from getChatGaOiVeDayVoiAnhNao
            // follow, four paths in all; otherwise the list holds only that one path.
            if (isUTron) return hasOptionGa ? new List<String>() { getServerPath(1) + "Voices/act/211-Utronday2", getServerPath(1) + "Voices/act/214-Xinconga2", getServerPath(1) + "Voices/act/215-Congabeo2", getChatGaOiVeDayVoiAnhNao() } : new List<String>() { getServerPath(1) + "Voices/act/211-Utronday2" };
            // Same shape with "210-Uroi2" first, so getPhomU(false, false) returns a one-element
            // list.
            return hasOptionGa ? new List<String>() { getServerPath(1) + "Voices/act/210-Uroi2", getServerPath(1) + "Voices/act/214-Xinconga2", getServerPath(1) + "Voices/act/215-Congabeo2", getChatGaOiVeDayVoiAnhNao() } : new List<String>() { getServerPath(1) + "Voices/act/210-Uroi2" };
        }
        // TLMN
        public static List<string> getTlmnCongTien()
        {
            // Nine paths, with "200-Galam2" four times and the rest once. Unlike the Phom list, it
            // has no "199-Anduoc2" or "334-an" entries.
            return new List<String>() {
                getServerPath(1) + "Voices/act/198-Minhxin", getServerPath(1) + "Voices/act/200-Galam2", getServerPath(1) + "Voices/act/200-Galam2", getServerPath(1) + "Voices/act/200-Galam2", getServerPath(1) + "Voices/act/200-Galam2",
                getServerPath(1) + "Voices/act/223-Thoixong1", getServerPath(1) + "Voices/act/224-Toiroi2", getServerPath(1) + "Voices/act/C003-Ngon2", getServerPath(1) + "Voices/act/336-dayroi"
            };
        }

        /// <summary>
        /// Each of these getters returns one fixed path. The Sam getters further down forward to
        /// them and return the same strings.
        /// </summary>
        public static string getTlmnThoiBaBich() { return getServerPath(1) + "Voices/act/230-Thoi3bichroi2"; }
        public static string getTlmnThangTrang() { return getServerPath(1) + "Voices/act/227-Thangtrangday2"; }
        public static string getTlmnThoiHai() { return getServerPath(1) + "Voices/act/226-Thoi2matroi2"; }
        public static string getTlmnThoiHang() { return getServerPath(1) + "Voices/act/231-Thoihangroi2"; }
        public static string getTlmnThuaTreo() { return getServerPath(1) + "Voices/act/229-Thuatreoroi2"; }

        /// <summary>
        /// Starts from six base paths and, when hasOptionGa is true, appends the three-clip block
        /// three times. So getTlmnU(false) has 6 entries and getTlmnU(true) has 15, of which 9 are
        /// appended. getSamThangSam and getBinhU return exactly this list.
        /// </summary>
        public static List<string> getTlmnU(bool hasOptionGa)
        {
            // "210-Uroi2" is listed three times, so it fills 3 of 6 slots without the option and 3
            // of 15 with it.
            var list = new List<String>()
            {
                getServerPath(1) + "Voices/act/210-Uroi2", getServerPath(1) + "Voices/act/210-Uroi2", getServerPath(1) + "Voices/act/210-Uroi2", getServerPath(1) + "Voices/act/223-Thoixong1",
                getServerPath(1) + "Voices/act/224-Toiroi2", getServerPath(1) + "Voices/act/225-Maoi2",
            };
            // The block of three Adds is written out three times rather than looped. Changing the
            // repeat count means editing each copy while keeping the order 214, 215, chat path.
            if (hasOptionGa)
            {
                list.Add(getServerPath(1) + "Voices/act/214-Xinconga2");
                list.Add(getServerPath(1) + "Voices/act/215-Congabeo2");
                list.Add(getChatGaOiVeDayVoiAnhNao());
                list.Add(getServerPath(1) + "Voices/act/214-Xinconga2");
                list.Add(getServerPath(1) + "Voices/act/215-Congabeo2");
                list.Add(getChatGaOiVeDayVoiAnhNao());
                list.Add(getServerPath(1) + "Voices/act/214-Xinconga2");
                list.Add(getServerPath(1) + "Voices/act/215-Congabeo2");
                list.Add(getChatGaOiVeDayVoiAnhNao());
            }
            return list;
        }

        /// <summary>
        /// Four base paths with "219-Boqua2" twice. When hasNguoiDuoi is true, "221-duoibatde" is
        /// added twice, giving six paths in which 219 and 221 each fill two slots.
        /// </summary>
        public static List<string> getTlmnBoLuot(bool hasNguoiDuoi)
        {
            var list = new List<string>() { getServerPath(1) + "Voices/act/219-Boqua2", getServerPath(1) + "Voices/act/219-Boqua2", getServerPath(1) + "Voices/act/220-chiuroi", getServerPath(1) + "Voices/act/E001-Thoi" };
            if (hasNguoiDuoi)
            {
                list.Add(getServerPath(1) + "Voices/act/221-duoibatde");
                list.Add(getServerPath(1) + "Voices/act/221-duoibatde");
            }
            return list;
        }

        /// <summary>
        /// Two fixed paths in a fresh list; getSamDanhBoDai hands out the same contents.
        /// </summary>
        public static List<string> getTlmnDanhBoDai()
        {
            return new List<String>() { getServerPath(1) + "Voices/act/190-Dobonaydi2", getServerPath(1) + "Voices/act/191-Dodaynaydi2" };
        }

        /// <summary>
        /// Four fixed paths, one per file; getSamDoBoDai returns the same contents.
        /// </summary>
        public static List<string> getTlmnDoBoDai()
        {
            return new List<String>() { getServerPath(1) + "Voices/act/216-batduoc", getServerPath(1) + "Voices/act/217-Dunglai2", getServerPath(1) + "Voices/act/218-Conbelam2", getServerPath(1) + "Voices/act/439-Chaydidau2" };
        }
        // SAM
        public static List<string> getSamCongTien()
        {
            // Same nine entries in the same order as getTlmnCongTien, but written out separately,
            // so editing one list does not change the other.
            return new List<String>() {
                getServerPath(1) + "Voices/act/198-Minhxin", getServerPath(1) + "Voices/act/200-Galam2", getServerPath(1) + "Voices/act/200-Galam2", getServerPath(1) + "Voices/act/200-Galam2", getServerPath(1) + "Voices/act/200-Galam2",
                getServerPath(1) + "Voices/act/223-Thoixong1", getServerPath(1) + "Voices/act/224-Toiroi2", getServerPath(1) + "Voices/act/C003-Ngon2", getServerPath(1) + "Voices/act/336-dayroi"
            };
        }

        /// <summary>
        /// Three base paths with no repeats. With hasOptionGa true, the same three-clip block used
        /// in getTlmnU is appended three times, for 12 paths in all.
        /// </summary>
        public static List<string> getSamBatSam(bool hasOptionGa)
        {
            var list = new List<String>() { getServerPath(1) + "Voices/act/223-Thoixong1", getServerPath(1) + "Voices/act/224-Toiroi2", getServerPath(1) + "Voices/act/225-Maoi2" };
            if (hasOptionGa)
            {
                list.Add(getServerPath(1) + "Voices/act/214-Xinconga2");
                list.Add(getServerPath(1) + "Voices/act/215-Congabeo2");
                list.Add(getChatGaOiVeDayVoiAnhNao());
                list.Add(getServerPath(1) + "Voices/act/214-Xinconga2");
                list.Add(getServerPath(1) + "Voices/act/215-Congabeo2");
                list.Add(getChatGaOiVeDayVoiAnhNao());
                list.Add(getServerPath(1) + "Voices/act/214-Xinconga2");
                list.Add(getServerPath(1) + "Voices/act/215-Congabeo2");
                list.Add(getChatGaOiVeDayVoiAnhNao());
            }
            return list;
        }

        /// <summary>
        /// Delegates to getTlmnU, so the result has 6 or 15 entries depending on hasOptionGa, and
        /// any change to getTlmnU also changes this.
        /// </summary>
        public static List<string> getSamThangSam(bool hasOptionGa)
        {
            return getTlmnU(hasOptionGa);
        }

        /// <summary>
        /// These four getters forward to their Tlmn counterparts and return the same path strings.
        /// </summary>
        public static string getSamThangTrang() { return getTlmnThangTrang(); }
        public static string getSamThoiHai() { return getTlmnThoiHai(); }
        public static string getSamThoiHang() { return getTlmnThoiHang(); }
        public static string getSamThuaTreo() { return getTlmnThuaTreo(); }
        /// <summary>
        /// The only Sam single-clip getter with a path of its own.
        /// </summary>
        public static string getSamBaoSam() { return getServerPath(1) + "Voices/act/222-Baosam"; }

        /// <summary>
        /// Forwards to getTlmnBoLuot, so both methods share one definition of the clip set.
        /// </summary>
        public static List<string> getSamBoLuot(bool hasNguoiDuoi)
        {
            return getTlmnBoLuot(hasNguoiDuoi);
        }

        public static List<string> getSamDanhBoDai()
        {
            return getTlmnDanhBoDai();
        }

        public static List<string> getSamDoBoDai()
        {
            return getTlmnDoBoDai();
        }
        // BINH, VUA
        public static List<string> getBinhU(bool hasOptionGa)
        {
            // Delegates to getTlmnU, so the Binh set is the same 6 or 15 paths as the Tlmn and Sam
            // sets.
            return getTlmnU(hasOptionGa);
        }

        /// <summary>
        /// Fixed single paths numbered 300, 301 and 228.
        /// </summary>
        public static string getBinhBaoBinh() { return getServerPath(1) + "Voices/act/300-Baobinhnao3"; }
        public static string getBinhLung() { return getServerPath(1) + "Voices/act/301-Lungmatroi2"; }
        public static string getBinhSapHam() { return getServerPath(1) + "Voices/act/228-Saphamroi2"; }

        /// <summary>
        /// Each Binh hand getter returns two paths: one clip from the 262–270 range and the "2"
        /// variant of the matching file from 290–298. That second path is the same string
        /// getMauThau(false) builds. The order varies between methods, so the 29x file comes first
        /// in some lists and second in others.
        /// </summary>
        public static List<string> getBinhMauThau()
        {
            return new List<String>() { getServerPath(1) + "Voices/act/262-Mauthauvanan2", getServerPath(1) + "Voices/act/290-Mauthau2" };
        }

        public static List<string> getBinhDoi()
        {
            return new List<String>() { getServerPath(1) + "Voices/act/263-Doithoi2", getServerPath(1) + "Voices/act/291-Doi2" };
        }

        public static List<string> getBinhThu()
        {
            return new List<String>() { getServerPath(1) + "Voices/act/292-Thu2", getServerPath(1) + "Voices/act/264-thuday" };
        }

        /// <summary>
        /// The only Binh hand getter with a single entry, "293-Sam2", the same path as
        /// getSam(false).
        /// </summary>
        public static List<string> getBinhSamCo()
        {
            return new List<String>() { getServerPath(1) + "Voices/act/293-Sam2" };
        }

        public static List<string> getBinhSanh()
        {
            return new List<String>() { getServerPath(1) + "Voices/act/294-Sanh2", getServerPath(1) + "Voices/act/266-sanhanhchat" };
        }

        public static List<string> getBinhThung()
        {
            return new List<String>() { getServerPath(1) + "Voices/act/267-vaodaymacuopbaithung", getServerPath(1) + "Voices/act/295-Thung2" };
        }

        public static List<string> getBinhCuLu()
        {
            return new List<String>() { getServerPath(1) + "Voices/act/296-Culu2", getServerPath(1) + "Voices/act/268-culuday" };
        }

        public static List<string> getBinhTuQuy()
        {
            return new List<String>() { getServerPath(1) + "Voices/act/269-Nhindi_tuquynay2", getServerPath(1) + "Voices/act/297-Tuquy2" };
        }

        public static List<string> getBinhThungPhaSanh()
        {
            return new List<String>() { getServerPath(1) + "Voices/act/270-Vodoi_thungphasanh2", getServerPath(1) + "Voices/act/298-Thungphasanh2" };
        }

        /// <summary>
        /// Three paths: "261-upbo" twice and "286-Chaythoi2" once, so "261-upbo" fills two of the
        /// three slots.
        /// </summary>
        public static List<string> getPokerUpBo()
        {
            return new List<String>()
            {
                getServerPath(1) + "Voices/act/261-upbo", getServerPath(1) + "Voices/act/261-upbo",
                getServerPath(1) + "Voices/act/286-Chaythoi2"
            };
        }

        /// <summary>
        /// Five paths with "252-Bat1" three times. It is also the one file this list shares with
        /// getPokerToTat.
        /// </summary>
        public static List<string> getPokerTheo()
        {
            return new List<String>() {
                getServerPath(1) + "Voices/act/251-theo", getServerPath(1) + "Voices/act/252-Bat1", getServerPath(1) + "Voices/act/252-Bat1", getServerPath(1) + "Voices/act/252-Bat1",
                getServerPath(1) + "Voices/act/253-Baonhieucungcan3"
            };
        }

        /// <summary>
        /// Seven paths: "338-Moiduoi2", "E004-Nhuongduoi2" and "E005-Nhuong2" appear twice each,
        /// and "340-Duoi1" once.
        /// </summary>
        public static List<string> getPokerCheck()
        {
            return new List<String>()
            {
                getServerPath(1) + "Voices/act/338-Moiduoi2", getServerPath(1) + "Voices/act/338-Moiduoi2", getServerPath(1) + "Voices/act/340-Duoi1", getServerPath(1) + "Voices/act/E004-Nhuongduoi2",
                getServerPath(1) + "Voices/act/E004-Nhuongduoi2", getServerPath(1) + "Voices/act/E005-Nhuong2", getServerPath(1) + "Voices/act/E005-Nhuong2"
            };
        }

        /// <summary>
        /// Seven paths with "250-themti" three times and every other file once, so a uniform pick
        /// lands on "250-themti" with probability 3/7.
        /// </summary>
        public static List<string> getPokerTo(bool muaPhaiDat)
        {
            return new List<String>()
            {
                getServerPath(1) + "Voices/act/249-vaodi", getServerPath(1) + "Voices/act/250-themti",
                getServerPath(1) + "Voices/act/250-themti", getServerPath(1) + "Voices/act/250-themti", getServerPath(1) + "Voices/act/281-Toxalang2",
                getServerPath(1) + "Voices/act/283-Muaphaidat2", getServerPath(1) + "Voices/act/282-lieuannhieu"
            };
        }

        /// <summary>
        /// Twelve paths: "248-totat" and "281-Toxalang2" three times each, "282-lieuannhieu" twice,
        /// and "249-vaodi", "252-Bat1", "283-Muaphaidat2" and "336-dayroi" once each.
        /// </summary>
        public static List<string> getPokerToTat()
        {
            return new List<String>()
            {
                getServerPath(1) + "Voices/act/248-totat", getServerPath(1) + "Voices/act/248-totat", getServerPath(1) + "Voices/act/248-totat",
                getServerPath(1) + "Voices/act/249-vaodi", getServerPath(1) + "Voices/act/252-Bat1", getServerPath(1) + "Voices/act/281-Toxalang2",
                getServerPath(1) + "Voices/act/281-Toxalang2", getServerPath(1) + "Voices/act/281-Toxalang2", getServerPath(1) + "Voices/act/282-lieuannhieu",
                getServerPath(1) + "Voices/act/282-lieuannhieu", getServerPath(1) + "Voices/act/283-Muaphaidat2", getServerPath(1) + "Voices/act/336-dayroi"
            };
        }

        /// <summary>
        /// Fixed clips numbered 271 to 278, in the same order as the percentages in the method
        /// names. Every file except the 25 percent one ends in "1".
        /// </summary>
        public static string getPokerTo25Pct() { return getServerPath(1) + "Voices/act/271-to25_pct_pot"; }
        public static string getPokerTo50Pct() { return getServerPath(1) + "Voices/act/272-To50_pct_pot1"; }
        public static string getPokerTo75Pct() { return getServerPath(1) + "Voices/act/273-To75_pct_pot1"; }
        public static string getPokerTo100Pct() { return getServerPath(1) + "Voices/act/274-To100_pct_pot1"; }
        public static string getPokerTo150Pct() { return getServerPath(1) + "Voices/act/275-To150_pct_pot1"; }
        public static string getPokerTo200Pct() { return getServerPath(1) + "Voices/act/276-To200_pct_pot1"; }
        public static string getPokerTo300Pct() { return getServerPath(1) + "Voices/act/277-To300_pct_pot1"; }
        public static string getPokerTo400Pct() { return getServerPath(1) + "Voices/act/278-To400_pct_pot1"; }

        /// <summary>
        /// Unlike getPhomU and getTlmnU, this list has no flag and no opening clip. It holds just
        /// the three paths those methods add under hasOptionGa.
        /// </summary>
        public static List<string> getLiengU()
        {
            return new List<String>() { getServerPath(1) + "Voices/act/214-Xinconga2", getServerPath(1) + "Voices/act/215-Congabeo2", getChatGaOiVeDayVoiAnhNao() };
        }

        /// <summary>
        /// Fixed single paths numbered 255, 256 and 260.
        /// </summary>
        public static string getLiengSap() { return getServerPath(1) + "Voices/act/255-Sapanchat2"; }
        public static string getLiengLieng() { return getServerPath(1) + "Voices/act/256-liengbanoi"; }
        public static string getLiengAnh() { return getServerPath(1) + "Voices/act/260-anhnay"; }

        // BACAY
        public static string getBaCayTo5() { return getServerPath(1) + "Voices/act/242-to5lan-N"; }
        /// <summary>
        /// These getters, together with getBaCayTo5 above, return fixed paths numbered 242 to 247
        /// whose file names end in "-N". The number in each method name matches the one in its file
        /// name.
        /// </summary>
        public static string getBaCayTo10() { return getServerPath(1) + "Voices/act/243-to10lan-N"; }
        public static string getBaCayTo25() { return getServerPath(1) + "Voices/act/244-to25lan-N"; }
        public static string getBaCayTo50() { return getServerPath(1) + "Voices/act/245-to50lan-N"; }
        public static string getBaCayTo100() { return getServerPath(1) + "Voices/act/246-to100lan-N"; }
        public static string getBaCayTo200() { return getServerPath(1) + "Voices/act/247-to200lan-N"; }

    }
}
