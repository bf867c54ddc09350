/*
 * Lets a process ask for a debugger to be attached, either unconditionally or only when a setting
 * converts to "1" or to "true" in any letter case.
 */
using System;
using System.Diagnostics;
using System.IO.Compression;
using System.Net.Sockets;


namespace DraviNex.ClientUnity.CmLib
{
    /// <summary>
    /// 调试控制的辅助工具
    /// </summary>
    public class DebugUtils
    {
        #region 开始调试

        /// <summary>
        /// 开始调试 如果没有启动调试
        /// </summary>
        public static bool StartDebug()
        {
            bool bRet = Debugger.Launch();
            return bRet;
        }

        /// <summary>
        /// 开始调试 如果没有启动调试
        /// </summary>
        public static bool StartDebug(object objIsDebug)
        {
            string strIsDebug = Convert.ToString(objIsDebug);
            if (strIsDebug.MyIsNullOrEmpty()) return false;

            bool bRet = false;
            // ToUpper makes the "true" match ignore case. Any other value skips Debugger.Launch
            // and returns false.
            if ((strIsDebug.Equals("1"))
                || (strIsDebug.ToUpper().Equals("TRUE")))
            {
                bRet = Debugger.Launch();
            }

            return bRet;
        }
        #endregion
    }
}
