/*
 * Builds paths for game sound and music clips, and plays clips by dispatching a signal. Every path
 * getter joins the prefix from getServerPath(1) with a relative "Sounds/..." name. Several getters
 * delegate to another getter, so different game events share one clip, and changing the shared
 * getter changes all of them. PlaySound does no loading itself: it packs the paths and the delay
 * into PlayAudioSignalArgs, and whatever handles that signal does the playback.
 */
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.unity.common.signal;

namespace com.melnezo.garvibex.unity.common
{
    public class SoundProvider
    {
        /// <summary>
        /// Because of params, callers can pass one path or several. All of them travel in one
        /// PlayAudioSignalArgs with the same DelayMs. The signal instance comes from SignalManager,
        /// keyed by the args type.
        /// </summary>
        public static void PlaySound(int delayMillis, params string[] urls)
        {
            SignalManager.GetSignal<PlayAudioSignalArgs>().Dispatch(new PlayAudioSignalArgs { Paths = urls, DelayMs = delayMillis });
        }


        /// <summary>
        /// Gives the prefix that every path getter puts in front of its relative "Sounds/..." part.
        /// If an exception occurs, it goes to ExceptionManager and an empty string is returned, so
        /// the getters still get a string to concatenate.
        /// </summary>
        private static string getServerPath(int buildNo)
        {
            try
            {
                return string.Empty;
            }
            catch (System.Exception e)
            {
                ExceptionManager.ProcessException(e);
                return string.Empty;
            }
        }

        public static string getCommonBackgroundMusic()
        {
            return getServerPath(1) + "Sounds/commonNhacNen";
        }

        public static string getCommonAttackMusic()
        {
            return getServerPath(1) + "Sounds/commonAttack";
        }

        public static string getcommonLoserMusic()
        {
            return getServerPath(1) + "Sounds/commonLoser";
        }

        public static string getcommonWinnerMusic()
        {
            return getServerPath(1) + "Sounds/commonWinner";
        }

        public static string getcommonSpecialEventMusic()
        {
            return getServerPath(1) + "Sounds/commonSpecialEvent";
        }

        public static string getcommonSpecialEventX5Music()
        {
            return getServerPath(1) + "Sounds/commonSpecialEventX5";
        }

        public static string getCommonTakeSeat()
        {
            return getServerPath(1) + "Sounds/commonLayGhe";
        }

        public static string getCommonClockTick()
        {
            return getServerPath(1) + "Sounds/commonClockTick";
        }

        public static string getCommonBatDauVan()
        {
            return getServerPath(1) + "Sounds/commonBatDauVan";
        }

        public static string getCommonKetThucVan()
        {
            return getServerPath(1) + "Sounds/commonKetThucVan";
        }


        public static string getCommonChiaBaiNhieuCay()
        {
            return getServerPath(1) + "Sounds/commonChiaBaiNhieuCay";
        }

        public static string getCommonChiaBaiMotCay()
        {
            // Delegates to getCommonDanhMotCayBai, so dealing one card plays the same
            // "commonDanhMotCay" clip as playing one card.
            return getCommonDanhMotCayBai();
        }

        public static string getCommonDanhMotCayBai()
        {
            return getServerPath(1) + "Sounds/commonDanhMotCay";
        }

        public static string getCommonDanhNhieuCayBai()
        {
            // Builds the same "Sounds/commonDanhMotCay" path as getCommonDanhMotCayBai, so playing
            // one card and playing several cards give the same sound.
            return getServerPath(1) + "Sounds/commonDanhMotCay";
        }
        
        public static string getCommonDatCuoc()
        {
            return getServerPath(1) + "Sounds/commonDatCuoc";
        }
        
        public static string getCommonAnCay()
        {
            return getServerPath(1) + "Sounds/commonAnCay";
        }
        
        public static string getCommonBiAnCay()
        {
            return getServerPath(1) + "Sounds/commonBiAnCay";
        }
        
        public static string getCommonLatBai()
        {
            return getServerPath(1) + "Sounds/commonLatBai";
        }

        public static string getCommonU()
        {
            return getServerPath(1) + "Sounds/commonU";
        }

        public static string getCommonBiU()
        {
            return getServerPath(1) + "Sounds/commonBiU";
        }

        public static string getCommonThuChip()
        {
            return getServerPath(1) + "Sounds/commonThuChip";
        }

        public static string getCommonBoLuot()
        {
            return getServerPath(1) + "Sounds/commonBoLuot";
        }

        public static string getCommonBo()
        {
            return getServerPath(1) + "Sounds/commonBo";
        }


        public static string getPhomBocBai()
        {
            return getServerPath(1) + "Sounds/phomBocBai";
        }

        /// <summary>
        /// These Phom getters reuse the common card-play getters, so a change to those paths also
        /// changes what these return.
        /// </summary>
        public static string getPhomHaPhom()
        {
            return getCommonDanhNhieuCayBai();
        }

        public static string getPhomGuiMotCayBai()
        {
            return getCommonDanhMotCayBai();
        }

        public static string getPhomGuiNhieuCayBai()
        {
            return getCommonDanhNhieuCayBai();
        }

        public static string getBinhSoChi()
        {
            return getServerPath(1) + "Sounds/binhSoChi";
        }

        public static string getPokerCheck()
        {
            return getServerPath(1) + "Sounds/pokerCheck";
        }

        public static string getSamBaoSam()
        {
            return getServerPath(1) + "Sounds/samBaoSam";
        }

        /// <summary>
        /// getSamBatSam and getTLMNThoiBaBich both return getCommonU's path, so these events share
        /// the commonU clip.
        /// </summary>
        public static string getSamBatSam()
        {
            return getCommonU();
        }

        public static string getTLMNThoiBaBich()
        {
            return getCommonU();
        }
    }
}
