/*
 * Runs callbacks on the .NET thread pool and tracks each one in a concurrent dictionary keyed by a
 * sequence id, so callers can look up or count work still in flight. Execute records a state
 * object and queues FuncWrapper. FuncWrapper stamps the deadline and the running thread, invokes
 * the callback, clears the thread under a lock and removes the entry. A background thread started
 * by the constructor sweeps the dictionary once per interval. For each entry that is past its
 * deadline and still holds a thread, it removes the entry and calls MyAbort on that thread. The
 * lock on each state object is what keeps a finishing worker and the sweeper apart.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DraviNex.ClientUnity.CmLib
{
/// <summary>
/// 线程池的包装
/// 能立即执行 和 延迟执行
/// </summary>
public class CMyThreadPoolManager
{
    // *****************************
    //
    // 变量
    //
    // *****************************

    /// <summary>
    /// 序列号
    /// </summary>
    CMySeq _myseq = new CMySeq();

    /// <summary>
    /// 字典本体
    /// </summary>
    MyConcurrent.ConcurrentDictionary<long, CMyThreadPoolItemState> _cdicThreadStates = new MyConcurrent.ConcurrentDictionary<long, CMyThreadPoolItemState>();

    /// <summary>
    /// 清理垃圾的工作线程
    /// </summary>
    Thread _tCleanDirtyWorker = null;

    // *****************************
    //
    // 构造
    //
    // *****************************

    /// <summary>
    /// static的构造
    /// </summary>
    static CMyThreadPoolManager()
    {
        // Runs once per AppDomain, before any instance exists, and changes limits for the whole
        // process. The minimum lets the pool create up to 450 worker and completion-port threads
        // on demand before it starts throttling thread creation.
        bool bRet = ThreadPool.SetMaxThreads(65000, 65000);
        bool bRet1 = ThreadPool.SetMinThreads(450, 450);
    }

    /// <summary>
    /// 构造
    /// </summary>
    public CMyThreadPoolManager()
    {
        // The sweeper is a dedicated thread rather than a pool item, so it keeps running however
        // busy the pool is.
        _tCleanDirtyWorker = new Thread(FuncCleanDirtyWorker);
        _tCleanDirtyWorker.MyStart(1000);
    }

    // *****************************
    //
    // 方法
    //
    // *****************************
    
    /// <summary>
    /// 执行
    /// </summary>
    public long Execute(WaitCallback funcWorker, object objWorkerData, int nMsExpired)
    {
        CMyThreadPoolItemState state = new CMyThreadPoolItemState();
        // CMySeq starts at 0 and increments with Interlocked, so the first id is 1 and ids are
        // unique within one manager instance.
        state.nId = _myseq.GetNextLong();
        state.funcWorker = funcWorker;
        state.objWorkerData = objWorkerData;
        state.nMsExpired = nMsExpired;

        // The entry is stored before queueing so it already exists when the worker removes it.
        // Until the worker starts, tWorker and dtimeExpired stay null, and the sweeper skips the
        // entry.
        _cdicThreadStates[state.nId] = state;

        ThreadPool.QueueUserWorkItem(FuncWrapper, state);

        return state.nId;
    }
    
    /// <summary>
    /// 获取线程信息
    /// 获取不到就返回null
    /// </summary>
    public CMyThreadPoolItemState GetThreadState(long nId)
    {
        CMyThreadPoolItemState objVal = _cdicThreadStates.MyTryGetValue(nId);

        return objVal;
    }

    /// <summary>
    /// 线程工作项的数量
    /// </summary>
    public int GetCount()
    {
        int nCount = _cdicThreadStates.Count;
        return nCount;
    }
    
    // *****************************
    //
    // 内部方法
    //
    // *****************************

    /// <summary>
    /// 包装函数
    /// </summary>
    private void FuncWrapper(object objState)
    {
        try
        {

            CMyThreadPoolItemState state = (CMyThreadPoolItemState)objState;
            try
            {
                // The deadline counts from when a pool thread picks the item up, not from Execute.
                // For example, nMsExpired 5000 on an item started at time t expires at t + 5 s;
                // with 0 the deadline is the start time itself.
                state.dtimeExpired = DateTime.Now.AddMilliseconds(state.nMsExpired);
                state.tWorker = Thread.CurrentThread;
                try
                {
                    // Exceptions from the callback are swallowed so that clearing tWorker and
                    // removing the entry still happen.
                    state.funcWorker(state.objWorkerData);
                }
                catch { }

                // Once cleared under the lock, the cleanup thread no longer aborts this thread for
                // this item.
                lock (state)
                {
                    state.tWorker = null;
                }
            }
            finally
            {
                // Removal sits in finally so the entry leaves the dictionary even if an earlier
                // step throws. The sweeper may already have removed it.
                _cdicThreadStates.MyTryRemove(state.nId);
            }

        }
        catch { }
    }

    /// <summary>
    /// 清除垃圾的工作线程
    /// </summary>
    private void FuncCleanDirtyWorker(object objParam)
    {
        try
        {

            // objParam is converted to the sleep interval, in milliseconds, between sweeps.
            int nInterval = Convert.ToInt32(objParam);

            while (true)
            {
                try
                {

                    System.Threading.Thread.Sleep(nInterval);

                    // The keys are copied into a list so the workers can add and remove entries
                    // while the sweep walks them.
                    List<long> listIds = _cdicThreadStates.Keys.ToList();
                    foreach (var nId in listIds)
                    {
                        CMyThreadPoolItemState state = _cdicThreadStates.MyTryGetValue(nId);
                        if (null == state)
                        {
                            continue;
                        }

                        if (null == state.tWorker)
                        {
                            continue;
                        }

                        // Entries whose deadline has not been stamped yet, or has not yet passed,
                        // are left alone.
                        if (!state.dtimeExpired.HasValue 
                            || state.dtimeExpired.Value >= DateTime.Now)
                        {
                            continue;
                        }

                        lock (state)
                        {
                            // This is checked again under the lock because the worker may have
                            // finished and cleared tWorker after the unlocked check. FuncWrapper
                            // clears it under this same lock.
                            if (null == state.tWorker)
                            {
                                continue;
                            }

                            _cdicThreadStates.MyTryRemove(nId);
                            state.tWorker.MyAbort();
                        }
                    }

                }
                catch { }
            }

        }
        catch { }
    }
}
}
