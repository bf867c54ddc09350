using System.Collections.Concurrent;
using System.Threading;
using System.Timers;

namespace DraviNex.ClientUnity.CmLib
{
    #region 标志
    /// <summary>
    /// 初始化的一些状态标志
    /// </summary>
    public class CMySysMarking
    {
        /// <summary>
        /// 初始化完成
        /// 这个标志很重要
        /// </summary>
        private static bool s_bIsInitDone = false;
        /// <summary>
        /// 标记已经设定完毕
        /// 然后我们可以继续执行了!
        /// </summary>
        public static void MarkInitDone() { s_bIsInitDone = true; }
        /// <summary>
        /// 设定了吗?
        /// </summary>
        public static bool IsInitDone() { return s_bIsInitDone; }
        /// <summary>
        /// 用于研究产品的静态变量
        /// [用于程序之间通用如果需要才使用]
        /// </summary>
        public static bool IsDebugMode = false;
        /// <summary>
        /// 一直等待直到mark被设定
        /// </summary>
        public static void WaitUntilInitDone()
        {
            // The flag is polled once a second, so waiters may see completion up to about one
            // second late. The field is not volatile.
            while (!s_bIsInitDone)
            {
                Thread.Sleep(1000);
            }

            Thread.Sleep(10);
        }

        /// <summary>
        /// 检查系统运行状态
        /// </summary>
        public static void MyCheckSys()
        {
            // 检查自检license
            CMyHLicense.CheckInvalidLicenseAndDelay();
        }
        #endregion

        #region 生死标记
        /// <summary>
        /// 继续
        /// </summary>
        private static bool s_bIsContinue = false;
        /// <summary>
        /// 标记继续
        /// </summary>
        public static void MarkContinue() { s_bIsContinue = true; }
        /// <summary>
        /// 继续标记
        /// </summary>
        public static bool IsContinue() { return s_bIsContinue; }

        /// <summary>
        /// 强制退出标记
        /// </summary>
        private static bool s_bIsForceStop = false;
        /// <summary>
        /// 标记强制退出
        /// </summary>
        public static void MarkForceStop() { s_bIsForceStop = true; }
        /// <summary>
        /// 强制退出
        /// </summary>
        public static bool IsForceStop() { return s_bIsForceStop; }
        #endregion
    }
}
