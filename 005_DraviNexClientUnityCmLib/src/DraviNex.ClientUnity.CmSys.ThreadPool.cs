using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Timers;

namespace DraviNex.ClientUnity.CmLib
{
    /// <summary>
    /// 线程工作状态
    /// </summary>
    public class CMyThreadPoolItemState
    {
        /// <summary>
        /// id
        /// </summary>
        public Int64             nId = 0;
        /// <summary>
        /// 工作线程
        /// 当线程被调度的时候
        /// 会对这个值进行赋值
        /// </summary>
        public Thread           tWorker = null;
        /// <summary>
        /// 工作线程的函数体
        /// </summary>
        public WaitCallback     funcWorker = null;
        /// <summary>
        /// 传递的参数
        /// </summary>
        public object           objWorkerData = null;
        /// <summary>
        /// 线程执行超时
        /// 单位-毫秒
        /// 线程监控会根据这个自行关闭线程
        /// </summary>
        public int              nMsExpired = 0;
        /// <summary>
        /// 线程过期的时间
        /// </summary>
        public DateTime?        dtimeExpired = null;
    }
}
