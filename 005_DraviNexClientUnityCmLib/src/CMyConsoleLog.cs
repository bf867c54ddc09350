using System;
using System.Text;
using System.Threading;

namespace DraviNex.ClientUnity.CmLib
{
    /// <summary>
    /// 该类用于与 CMySession 类的静态构造函数中调用，用于 CMyLog 动态库尚未加载起来而需要在控制台中动态输出信息的框架级回调
    /// <para>其次该类为 LogDebug 等日志操作相关的 API，而非 LogInfo 类似的强制打印输出 API </para>
    /// </summary>
    public class CMyConsoleLog
    {
        /// <summary>
        /// 为此类设置外面的系统日志框架写入单元，以替代早期的 Console.WriteLine()
        /// </summary>
        public static void SetWriteLogger(DelegateWriteLog func_MyWriteLog)
        {
            Func_MyWriteLog = func_MyWriteLog;
        }

        /// <summary>
        /// 写日志信息，输出带时间的调试消息 -- 会动态检测异常值，尽量立马找出来，若一旦在 debug 中找到异常则应停下来检查 -- 主要用于查BUG
        /// <para>objMsg=null 会被过滤掉，因此不占用空间（调试用，禁止其它代码调用 ）通常配合 s_log.Info() 日志单元来直接记录日志 </para>
        /// </summary>
        public static void LogInfo(object objMsg)
        {
            try
            {
                if (LogInfo_bIsDebug_WriteSlow)
                {
                    // The counter starts at -1000, so the first 1000 calls all write. After that,
                    // only every 50th call writes.
                    long nWSValPlus = Interlocked.Increment(ref LogInfo_bIsDebug_WriteSlowVal);
                    // Calls that are throttled return before the null check, so they still count
                    // even when the message is null.
                    if (nWSValPlus > 0 && nWSValPlus % 50 != 0)
                        return;

                    //* 最大值循环迭代初始化初始化
                    if (nWSValPlus > 123456789000000L)
                        LogInfo_bIsDebug_WriteSlowVal = 0;
                }

                if (Func_MyWriteLog == null || objMsg == null)
                    return;

                // All exceptions from the logger are swallowed, so logging never throws to the
                // caller.
                Func_MyWriteLog(objMsg.ToString());
            }
            catch
            {
                ;
            }
        }

        /// <summary>
        /// 写日志信息，输出带时间的调试消息 -- 会动态检测异常值，尽量立马找出来，若一旦在 debug 中找到异常则应停下来检查 -- 主要用于查BUG
        /// <para>objMsg=null 会被过滤掉，因此不占用空间（调试用，禁止其它代码调用 ）通常配合 s_log.Info() 日志单元来直接记录日志 </para>
        /// </summary>
        public static void LogInfo(ref StringBuilder strbdBuffPublic, Exception exc)
        {
            try
            {
                if (Func_MyWriteLog == null || exc == null)
                    return;

                // This path does not pass through the every-50th throttle, so exceptions are
                // always written.
                StringBuilder strbdLogRow = exc.MyToStrBd(ref strbdBuffPublic);
                Func_MyWriteLog(strbdLogRow.ToString());
            }
            catch
            {
                ;
            }
        }

        /// <summary>
        /// 写日志信息，输出带时间的调试消息 -- 会动态检测异常值，尽量立马找出来，若一旦在 debug 中找到异常则应停下来检查 -- 主要用于查BUG
        /// <para>objMsg=null 会被过滤掉，因此不占用空间（调试用，禁止其它代码调用 ）通常配合 s_log.Info() 日志单元来直接记录日志 </para>
        /// </summary>
        public static void LogInfo(Exception exc)
        {
            try
            {
                if (Func_MyWriteLog == null || exc == null)
                    return;

                // A fresh buffer is used per call, so concurrent callers do not share one.
                StringBuilder strbdBuffPublic = new StringBuilder(2048);
                LogInfo(ref strbdBuffPublic, exc);
            }
            catch
            {
                ;
            }
        }

        /// <summary>
        /// 写调试日志信息，输出带时间的调试消息，一般为开发方测试用，用于配合 s_log.Info() 替代 Console.WriteLine 并加入可关闭的选项
        /// <para>objMsg=null 会被过滤掉，因此不占用空间（调试用，禁止其它代码调用 ）通常配合 s_log.Info() 日志单元来直接记录日志 </para>
        /// </summary>
        public static void LogDebug(object objMsg)
        {
            // The flag is read without synchronization, so a change on another thread may take
            // effect late.
            if (!LogDebug_Enable)
                return;

            LogInfo(objMsg);
        }

        /// <summary>
        /// 写调试异常信息，输入 Exception 对象，一般为开发方测试用，用于配合 s_log.Info() 替代 Console.WriteLine 并加入可关闭的选项
        /// </summary>
        public static void LogDebug(ref StringBuilder strbdBuffPublic, Exception exc)
        {
            if (!LogDebug_Enable)
                return;

            LogInfo(ref strbdBuffPublic, exc);
        }

        /// <summary>
        /// 写调试异常信息，输入 Exception 对象，一般为开发方测试用，用于配合 s_log.Info() 替代 Console.WriteLine 并加入可关闭的选项
        /// </summary>
        public static void LogDebug(Exception exc)
        {
            if (!LogDebug_Enable)
                return;

            LogInfo(exc);
        }

        /// <summary> 函数指针格式：写入日志的通常形式的 无返回值静态方法 </summary>
        /// <param name="objLog">日志内容</param>
        public delegate void DelegateWriteLog(string objLog);

        /// <summary> 外部日志插件写入单元接口传递 </summary>
        private static DelegateWriteLog Func_MyWriteLog = Console.WriteLine;

        /// <summary> 每50次才写一次标准输出日志 CMyConsoleLog</summary>
        private static bool LogInfo_bIsDebug_WriteSlow = true;
        /// <summary>
        /// The starting value of -1000 lets early messages through before throttling begins.
        /// </summary>
        private static long LogInfo_bIsDebug_WriteSlowVal = -1000;

        /// <summary> 启用 LogDebug 的功能（允许输出日志的方法）或是禁止 LogDebug 的功能</summary>
        public static bool LogDebug_Enable = true;
    }
}
