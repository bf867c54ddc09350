/*
 * Provides a thread-shared random source backed by a pool of 1000 System.Random instances, each
 * seeded from one initial generator. Every call takes the next pool entry by atomically
 * incrementing a shared index and locks that entry while drawing, so concurrent callers mostly use
 * different instances and never use one at the same time. The index is pulled back down
 * periodically, so it stays far below int overflow.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Threading;

namespace DraviNex.ClientUnity.CmLib {
    public class CMyRandom {
        private static Random[] s_arrrdCommunity = null;
        private static int s_nSize = 1000;
        private static int s_nIdx = 0;
        private static int s_nRecycle = 999000;
        static CMyRandom() {
            try {
                // If initialisation throws, the error is only logged and the pool stays null, so
                // every later call fails.
                MyInit();
            } catch (Exception e) {
                CMyConsoleLog.LogInfo(e);
            }
        }
        private static void MyInit() {
            Random rdInit = new Random();
            Random[] arrrdCommunity = new Random[s_nSize];
            for (int i = 0; i < s_nSize; ++i) {
                arrrdCommunity[i] = new Random(rdInit.Next());
            }
            // A random starting index means pool entries are not handed out in the same order on
            // every run.
            s_nIdx = rdInit.Next(s_nSize);
            // The pool is published only after every entry is built.
            s_arrrdCommunity = arrrdCommunity;
        }
        private static void MyRecycle() {
            if (s_nIdx >= s_nRecycle) {
                // Subtracting (s_nIdx - 500) brings the index back to about 500; e.g. at 999000 it
                // drops by 998500. Increments made by other threads between the read and the Add
                // are kept.
                Interlocked.Add(ref s_nIdx, -(s_nIdx - s_nSize / 2));
            }
        }
        private static Random Get() {
            int nIdx = Interlocked.Increment(ref s_nIdx);
            Random rdNext = s_arrrdCommunity[nIdx % s_nSize];
            // A recycle is attempted only when the drawn index is a multiple of 999000.
            if ((nIdx % s_nRecycle) == 0) {
                MyRecycle();
            }
            return rdNext;
        }

        public static int Next() {
            var rd = Get();
            lock (rd) {
                return rd.Next();
            }
        }
        public static int Next(int nMax) {
            var rd = Get();
            lock (rd) {
                return rd.Next(nMax);
            }
        }
        public static int Next(int nMin, int nMax) {
            var rd = Get();
            lock (rd) {
                return rd.Next(nMin, nMax);
            }
        }

        public static double NextDbl() {
            var rd = Get();
            lock (rd) {
                return rd.NextDouble();
            }
        }
        public static void NextArrByte(byte[] arrbyBuff) {
            var rd = Get();
            lock (rd) {
                rd.NextBytes(arrbyBuff);
            }
        }

        public static Random GetNewRd() {
            var rd = Get();
            lock (rd) {
                // Returns a new, separate Random seeded from a pool entry, for a caller that wants
                // an instance it does not share.
                Random rdNext = new Random(rd.Next());
                return rdNext;
            }
        }

    }
}
