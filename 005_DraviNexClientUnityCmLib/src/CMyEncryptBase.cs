/*
 * Provides static byte helpers: UTF-8 conversion of strings, short alphanumeric checksums, a
 * reversible additive byte scramble driven by a static key table, and an integer mixing function.
 * GetSimpleHash and GetSimpleHashLong both pass GetBytes output to one shared accumulator routine,
 * differing only in how many seeded slots they give it, and each slot becomes two characters of
 * output. EncryptData adds a key-table byte at each position and DecryptData subtracts the same
 * byte, so decrypting with the same nKey, start index and count restores the data. GetRandomKey
 * draws a key in the table's index range, and the table is filled once in the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DraviNex.ClientUnity.CmLib {
    public class CMyEncryptBase {
        static CMyEncryptBase() {
            s_arrbyKeys = null;
            // If building the table throws, the error is only logged and s_arrbyKeys stays null,
            // so every later Encrypt, Decrypt or GetRandomKey call would fail.
            try {
                // placeholder key bytes
                s_arrbyKeys = new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07
                    , 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F
                };
            } catch (Exception e) {
                CMyConsoleLog.LogInfo(e);
            }
        }
        private static byte[] s_arrbyKeys = null;
        public static byte[] GetBytes(Object objData) {
            // Convert.ToString turns a null object into an empty string, so null input ends up
            // returning null from the string overload.
            string strData = Convert.ToString(objData);
            return GetBytes(strData);
        }
        public static byte[] GetBytes(string strData) {
            // Null or empty input gives null rather than an empty array, and callers must handle
            // that.
            if (String.IsNullOrEmpty(strData)) return null;
            return s_e.GetBytes(strData);
        }

        /// <summary>
        /// Each byte adds its index plus its value to a running total nTmp, and that total is added
        /// to slot index % slot count; e.g. with 3 slots and bytes {65, 66}, nTmp is 65 and then
        /// 65+1+66=132, so slot 0 gains 65 and slot 1 gains 132.
        /// </summary>
        private static string GetSimpleHash_Utils_BuildHash(byte[] arrbyData, int[] arrintResult) {
            int nLenOfRs = arrintResult.Length;
            int nTmp = 0;
            for (int index = 0; index < arrbyData.Length; ++index) {
                int idxResult = index % nLenOfRs;
                nTmp += (index + arrbyData[index]);
                arrintResult[idxResult] += nTmp;
            }
            StringBuilder sbRs = new StringBuilder();
            foreach (int irs in arrintResult) {
                // Each slot is read as unsigned and reduced mod 1296 (36*36), then written as two
                // characters indexed 0..35 in DigitAndAlphabet, high digit first, so the output
                // length is always twice the slot count.
                sbRs.Append(CMyCharSet.DigitAndAlphabet[(int)((uint)irs % 1296 / 36)]).Append(CMyCharSet.DigitAndAlphabet[(int)((uint)irs % 36)]);
            }
            return sbRs.ToString();
        }
        public static string GetSimpleHash(string strData) {
            if (String.IsNullOrEmpty(strData)) return null;

            byte[] arrbyData = GetBytes(strData);
            // The seeds scale with the byte length, so the input length affects every slot; three
            // slots give a 6-character result.
            int[] arrintResult = { arrbyData.Length * 37, arrbyData.Length * 47, arrbyData.Length * 59 };
            string strHashResult = GetSimpleHash_Utils_BuildHash(arrbyData, arrintResult);
            return strHashResult;
        }
        public static string GetSimpleHashLong(string strData) {
            if (String.IsNullOrEmpty(strData)) return null;

            byte[] arrbyData = GetBytes(strData);
            // Five slots give a 10-character result.
            int[] arrintResult = { arrbyData.Length * 37, arrbyData.Length * 47, arrbyData.Length * 59
                                , arrbyData.Length*67, arrbyData.Length*79 };
            string strHashResult = GetSimpleHash_Utils_BuildHash(arrbyData, arrintResult);
            return strHashResult;
        }

        public static void EncryptData(int nKey, byte[] arrbyData, int nStartIdx, int nCount) {
            for (int i = 0; i < nCount; ++i) {
                // The key byte for position i is at (nKey + 3*(i+1)) mod table length; e.g. nKey 2
                // with 16 keys uses indexes 5, 8, 11 and so on. The byte addition wraps modulo
                // 256, and DecryptData's subtraction undoes it. nKey must be non-negative, because
                // a negative sum gives a negative remainder and an out-of-range index.
                arrbyData[nStartIdx + i] += s_arrbyKeys[(nKey + (i + 1) * 3) % s_arrbyKeys.Length];
            }
        }
        public static void EncryptData(int nKey, List<byte> listData, int nStartIdx, int nCount) {
            for (int i = 0; i < nCount; ++i) {
                listData[nStartIdx + i] += s_arrbyKeys[(nKey + (i + 1) * 3) % s_arrbyKeys.Length];
            }
        }
        public static void DecryptData(int nKey, byte[] arrbyData, int nStartIdx, int nCount) {
            for (int i = 0; i < nCount; ++i) {
                arrbyData[nStartIdx + i] -= s_arrbyKeys[(nKey + (i + 1) * 3) % s_arrbyKeys.Length];
            }
        }
        public static void DecryptData(int nKey, List<byte> listData, int nStartIdx, int nCount) {
            for (int i = 0; i < nCount; ++i) {
                listData[nStartIdx + i] -= s_arrbyKeys[(nKey + (i + 1) * 3) % s_arrbyKeys.Length];
            }
        }

        public static int GetRandomKey() {
            // The upper bound is exclusive, so the key lies in 1..Length-1.
            int nKey = CMyRandom.Next(1, s_arrbyKeys.Length);
            return nKey;
        }
        public static int MyHash(int nVal, int nKey) {
            int ih0 = nVal >> 16;
            int il0 = nVal & 0xFFFF;

            int ih1 = nKey >> 16;
            int il1 = nKey & 0xFFFF;

            // Both values are split into 16-bit halves (a negative value gives a negative high
            // half), and the high half of one is crossed with the low half of the other. Because &
            // binds looser than +, the 0x7FFF mask applies to the whole sum, so each factor is
            // 0..32767 and the product stays non-negative within int; e.g. nVal 0 and nKey 0 give
            // 12345*12345 = 152399025.
            int nR = (12345 + ih0 + il1 & 0x7FFF) * (12345 + il0 + ih1 & 0x7FFF);
            return nR;
        }

        private static Encoding s_e = Encoding.UTF8;
    }
}
