using System;
using System.Text;

namespace DraviNex.ClientUnity.CmLib
{
    /// <summary>
    /// 通用字符系统类（进制和字符系统转换算法）
    /// <para>用特殊字符系统表达系统不易读复杂东西，以压缩复杂格式</para>
    /// </summary>
    public class CMyCharSet
    {
        /// <summary>
        /// 表示规定的 日期 的压缩：由 人眼可读的 数据信息 压缩为 特定记号 的 格式化字符串。
        /// <para>如 2013-06-05 20:08:58 ，压缩为 365 ; 其中3表示距2010年的年数，6表示6月，5表示5号</para>
        /// </summary>
        /// <param name="dtimeDate"></param>
        /// <returns></returns>
        public static string GetCompressDate(DateTime dtimeDate)
        {
            // Allocates a new buffer on each call. The ref overload lets callers reuse one buffer
            // instead.
            StringBuilder strbdBuffPublic = new StringBuilder();
            return GetCompressDate(ref strbdBuffPublic, dtimeDate);
        }
        

        /// <summary>
        /// 表示规定的 日期 的压缩：由 人眼可读的 数据信息 压缩为 特定记号 的 格式化字符串。
        /// <para>如 2013-06-05 20:08:58 ，压缩为 365 ; 其中3表示距2010年的年数，6表示6月，5表示5号</para>
        /// </summary>
        /// <param name="dtimeDate"></param>
        /// <returns></returns>
        public static string GetCompressDate(ref StringBuilder strbdBuffPublic, DateTime dtimeDate)
        {
            strbdBuffPublic.Length = 0;
            // Each of year, month and day becomes one character from DigitAndAlphabet. The year is
            // counted from 2010 and wrapped modulo 36, so years 36 apart give the same character.
            // Month (1..12) and day (1..31) always fall inside the 36-character table. For
            // example, 2013-06-05 gives "365", and 2013-11-20 gives "3BK".
            strbdBuffPublic.Append(DigitAndAlphabet[(dtimeDate.Year - 2010) % DigitAndAlphabet.Length])
                .Append(DigitAndAlphabet[dtimeDate.Month]).Append(DigitAndAlphabet[dtimeDate.Day]);

            return Convert.ToString(strbdBuffPublic);
        }


        /// <summary>
        /// 数字 的压缩：由 人眼可读的 数据信息 压缩为 特定记号 的 格式化字符串。
        /// <para>尽最大可能压缩进制：查字符表确保压缩后为 0~9 A~Z 的 系统稳定性</para>
        /// <para>尽量使用含 GetCompressNumberBd 的扩展API，可以让 strbd 缓存在你的作用域内，GetCompressNumber() 不太好在内部处理 GC 的问题</para>
        /// </summary>
        /// <param name="nNumber"></param>
        /// <returns></returns>
        public static StringBuilder GetCompressNumberBd(ref StringBuilder strbdBuffPublic, long nNumber)
        {
            strbdBuffPublic.Length = 0;

            // Zero and negative numbers both produce the single character "0", because the loop
            // below only runs for positive values. This means a negative number cannot be
            // round-tripped.
            if (nNumber <= 0)
                return strbdBuffPublic.Append(DigitAndAlphabet[0]);

            //* 进制算法
            for (long i = nNumber; i > 0; i = i / s_nHeCoSo36)
            {
                int nDigit = (int)(i % s_nHeCoSo36);
                strbdBuffPublic.Insert(0, DigitAndAlphabet[nDigit]);
            }
            return strbdBuffPublic;
        }

        /// <summary>
        /// 数字 的压缩：由 人眼可读的 数据信息 压缩为 特定记号 的 格式化字符串。
        /// <para>尽最大可能压缩进制：查字符表确保压缩后为 0~9 A~Z 的 系统稳定性</para>
        /// </summary>
        public static string GetCompressNumber(ref StringBuilder strbdBuffPublic, long nNumber)
        {
            GetCompressNumberBd(ref strbdBuffPublic, nNumber);
            return Convert.ToString(strbdBuffPublic);
        }

        /// <summary>
        /// 数字 的压缩：由 人眼可读的 数据信息 压缩为 特定记号 的 格式化字符串。
        /// <para>尽最大可能压缩进制：查字符表确保压缩后为 0~9 A~Z 的 系统稳定性</para>
        /// </summary>
        /// <param name="nNumber"></param>
        /// <returns></returns>
        public static string GetCompressNumber(long nNumber)
        {
            StringBuilder strbdBuffPublic = new StringBuilder();

            return GetCompressNumber(ref strbdBuffPublic, nNumber);
        }

        /// <summary>
        /// 数字 的压缩：由 人眼可读的 数据信息 压缩为 特定记号 的 格式化字符串。
        /// <para>尽最大可能压缩进制：查字符表确保压缩后为 0~9 A~Z 的 系统稳定性</para>
        /// </summary>
        /// <param name="nNumber">任意长度的属于 long64 范围内的数字 </param>
        /// <param name="nExactLength">实际长度：位数不够则在前面补齐，位数过多则取尾数</param>
        /// <param name="chFormat">格式化数值</param>
        /// <param name="strbdBuffPublic">传入一个大开的 StringBuilder 对象以避免 GC 问题，类似 CMyCharSet.GetCompressNumber(ref strbd,nNumber,xx,xx); 的方式</param>
        /// <returns></returns>
        public static string GetCompressNumber(ref StringBuilder strbdBuffPublic, long nNumber, int nExactLength, char chFormat = '0')
        {
            GetCompressNumberBd(ref strbdBuffPublic, nNumber);

            //* 位数不够则补
            if (strbdBuffPublic.Length < nExactLength)
            {
                // Pads on the left with chFormat up to nExactLength. For example, 71 with length 4
                // gives "001Z".
                strbdBuffPublic.Insert(0, new string(chFormat, nExactLength - strbdBuffPublic.Length));
            }

            //* 位数过多则取 尾数
            string strCompress = strbdBuffPublic.ToString(strbdBuffPublic.Length - nExactLength, nExactLength);
            return strCompress;
        }

        /// <summary>
        /// 数字 的压缩：由 人眼可读的 数据信息 压缩为 特定记号 的 格式化字符串。
        /// <para>尽最大可能压缩进制：查字符表确保压缩后为 0~9 A~Z 的 系统稳定性</para>
        /// </summary>
        /// <param name="nNumber">任意长度的属于 long64 范围内的数字 </param>
        /// <param name="nExactLength">实际长度：位数不够则在前面补齐，位数过多则取尾数</param>
        /// <param name="chFormat">格式化数值</param>
        /// <returns></returns>
        public static string GetCompressNumber(long nNumber, int nExactLength, char chFormat = '0')
        {
            StringBuilder strbdBuffPublic = new StringBuilder();

            return GetCompressNumber(ref strbdBuffPublic, nNumber, nExactLength, chFormat);
        }

        /// <summary>
        /// 格式化字符串的还原：由 特定字符记号 的 格式化字符串 压缩后的值 还原为 人眼可读的 数据信息 。
        /// <para>尽最大可能压缩进制：查字符表确保还原后为任意的数字文本形式（会自动处理字母和数字混合时的逆向还原）</para>
        /// </summary>
        /// <param name="strNumberCompress">包含字母和数字的压缩文本格式</param>
        public static long GetNumberFromCompress(string strNumberCompress)
        {
            long nRet = 0;

            //* 还原算法
            string strCmp = strNumberCompress;
            // Only the characters 0-9 and uppercase A-Z add a digit. Any other character,
            // including lowercase letters, is skipped without being counted as a position. For
            // example, "1Z" decodes to 1*36 + 35 = 71.
            for (int i = 0; i < strCmp.Length; ++i)
            {
                char chCur = strCmp[i];

                if (chCur >= '0' && chCur <= '9')
                {
                    // Horner's method: each new character shifts the value so far up by one
                    // base-36 position before adding its own value.
                    nRet = nRet * s_nHeCoSo36 + (chCur - '0');
                }
                else if (chCur >= 'A' && chCur <= 'Z')
                {
                    nRet = nRet * s_nHeCoSo36 + (chCur - 'A' + 10);
                }
            }

            return nRet;
        }

        /// <summary>
        /// 格式化数字筹码文本字符串：由 实际筹码数值 格式化为 人眼可读的（以 K、M 为单位） 数据信息 。
        /// </summary>
        public static string GetCompressChip(long nChip)
        {
            // 少于 1万: 原样显示         例如 1000,9999
            if (nChip < 10000)
                return string.Format("{0:0.#}", nChip);

            // 少于10万: 以K为单位保留1位小数   例如 10K,12.3K
            if (nChip < 100000)
                return string.Format("{0:0.#}K", 1.0 * nChip / 1000);

            // 少于 千万: 以K为单位取整       例如 123K,9999K
            if (nChip < 10000000)
                return string.Format("{0:0}K", nChip / 1000);

            // 少于亿: 以M为单位保留1位小数    例如 10M,12.3M
            if (nChip < 100000000)
                return string.Format("{0:0.#}M", 1.0 * nChip / 1000000);

            // 大于亿: 以M为单位取整          例如 100M,1234M
            return string.Format("{0:0}M", nChip / 1000000);
        }

        /// <summary>
        /// 格式化数字筹码文本字符串：由 实际筹码数值 格式化为 人眼可读的（以 K、M 为单位） 数据信息 。
        /// </summary>
        public static string GetCompressChip(object objChip)
        {
            // Convert.ToInt64 throws for text that is not numeric, and it rounds fractional values
            // before formatting.
            return GetCompressChip(Convert.ToInt64(objChip));
        }

        /// <summary> 字母格式化字符体系 </summary>
        public static readonly string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        /// <summary> 数字与字母格式化字符体系 </summary>
        public static readonly string DigitAndAlphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        /// <summary> 36进制 </summary>
        public static readonly int s_nHeCoSo36 = DigitAndAlphabet.Length;
    }
}
