using System;
using System.Threading;

namespace DraviNex.ClientUnity.CmLib
{
    /// <summary>
    /// 时间日期系统相关类
    /// </summary>
    public class CMyDateTime
    {
        /// <summary> 时间起跑点根节点的年份：2010 </summary>
        public const int YearRoot = 2010;

        /// <summary> 时间最大值：2100年1月1日 </summary>
        public static readonly DateTime DateMax = new DateTime(2100, 1, 1);
        /// <summary> 时间最小值：2000年1月1日 </summary>
        public static readonly DateTime DateMin = new DateTime(2000, 1, 1);

        /// <summary> 时间起跑点根节点：<para> 2010年1月1日 </para></summary>
        public static readonly DateTime DateRoot = new DateTime(2010, 1, 1);



        /// <summary> 睡眠指定毫秒值，但是这种方式支持提前叫醒 </summary>
        /// <param name="nTimeOutMs">睡眠超时阈值</param>
        /// <param name="nStepCheckMs">叫醒间隔，该值必须 > 0，很小都会导致 CPU 100% 卡死</param>
        /// <param name="bIsContinue">为 false 即可被提前叫醒 </param>
        /// <returns>超时正常 return true，被提前叫醒则 return false </returns>
        public static bool MySleepWhileContinue(int nTimeOutMs, int nStepCheckMs, ref bool bIsContinue)
        {
            //* 很小都会导致 CPU 100% 卡死
            if (nStepCheckMs < 1)
                nStepCheckMs = 1;

            // The elapsed time is counted in steps, not measured, so the actual wait can be longer
            // than nTimeOutMs because of Sleep overhead. A timeout of zero or less returns true
            // without sleeping.
            for (int i = 0; i < nTimeOutMs; i += nStepCheckMs)
            {
                // The flag is checked before each sleep, so a stop request is seen within about
                // one step. The ref bool is read without a memory barrier, so a value written on
                // another thread may be seen late.
                if (bIsContinue == false)
                    return false;

                System.Threading.Thread.Sleep(nStepCheckMs);
            }
            return true;
        }

        /// <summary> 睡眠指定毫秒值，但是这种方式支持提前叫醒 </summary>
        /// <param name="nTimeOutMs">睡眠超时阈值</param>
        /// <param name="nStepCheckMs">叫醒间隔，该值必须 > 0，很小都会导致 CPU 100% 卡死</param>
        /// <param name="bIsStop">为 true 即可被提前叫醒 </param>
        /// <returns>超时正常 return true，被提前叫醒则 return false </returns>
        public static bool MySleepUntilStop(int nTimeOutMs, int nStepCheckMs, ref bool bIsStop)
        {
            //* 很小都会导致 CPU 100% 卡死
            if (nStepCheckMs < 1)
                nStepCheckMs = 1;

            for (int i = 0; i < nTimeOutMs; i += nStepCheckMs)
            {
                // Same early exit as above, with the meaning of the flag inverted.
                if (bIsStop)
                    return false;

                System.Threading.Thread.Sleep(nStepCheckMs);
            }
            return true;
        }

        /// <summary> 睡眠指定毫秒值，但是这种方式支持提前叫醒 </summary>
        /// <param name="nTimeOutMs">睡眠超时阈值</param>
        /// <param name="nStepCheckMs">叫醒间隔，该值必须 > 0，很小都会导致 CPU 100% 卡死</param>
        /// <param name="funcIsContinue">返回 false 即可被提前叫醒 </param>
        /// <returns>超时正常 return true，被提前叫醒则 return false </returns>
        public static bool MySleepWhileContinue(int nTimeOutMs, int nStepCheckMs, Func<bool> funcIsContinue)
        {
            //* 很小都会导致 CPU 100% 卡死
            if (nStepCheckMs < 1)
                nStepCheckMs = 1;

            for (int i = 0; i < nTimeOutMs; i += nStepCheckMs)
            {
                // The delegate is called once per step, from the sleeping thread.
                if (funcIsContinue() == false)
                    return false;

                System.Threading.Thread.Sleep(nStepCheckMs);
            }
            return true;
        }

        /// <summary> 睡眠指定毫秒值，但是这种方式支持提前叫醒 </summary>
        /// <param name="nTimeOutMs">睡眠超时阈值</param>
        /// <param name="nStepCheckMs">叫醒间隔，该值必须 > 0，很小都会导致 CPU 100% 卡死</param>
        /// <param name="funcIsStop">返回 true 即可提前叫醒 </param>
        /// <returns>超时正常 return true，被提前叫醒则 return false </returns>
        public static bool MySleepUntilStop(int nTimeOutMs, int nStepCheckMs, Func<bool> funcIsStop)
        {
            //* 很小都会导致 CPU 100% 卡死
            if (nStepCheckMs < 1)
                nStepCheckMs = 1;

            for (int i = 0; i < nTimeOutMs; i += nStepCheckMs)
            {
                // A true result stops the wait and the method returns false.
                if (funcIsStop())
                    return false;

                System.Threading.Thread.Sleep(nStepCheckMs);
            }
            return true;
        }
    }
}
