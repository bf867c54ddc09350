using System.Collections.Concurrent;
using System.Threading;
using System.IO.Compression;

using System.Linq.Expressions;

namespace DraviNex.ClientUnity.CmLib
{
/// <summary>
/// 序列号生成器
/// </summary>
public class CMySeq
{
    // *******************************************************
    //
    // 变量
    //
    // *******************************************************

    /// <summary>
    /// 用于long类型
    /// </summary>
    private long _nSeqLong = 0;

    /// <summary>
    /// 上面变量的int版
    /// </summary>
    private int _nSeqInt = 0;

    // *******************************************************
    //
    // 构造
    //
    // *******************************************************

    /// <summary>
    /// 构造
    /// </summary>
    public CMySeq()
    {
    }

    /// <summary>
    /// 构造
    /// </summary>
    /// <param name="nInit"></param>
    public CMySeq(int nInit)
    {
        // Both counters start from the same value but advance independently; a GetNextInt call
        // does not move the long sequence, and the reverse also holds.
        _nSeqInt = nInit;
        _nSeqLong = nInit;
    }

    // *******************************************************
    //
    // 函数
    //
    // *******************************************************
    
    /// <summary>
    /// 获取下一个
    /// </summary>
    /// <returns></returns>
    public long GetNextLong()
    {
        // Interlocked.Increment adds before returning, so the first value handed out is the
        // initial value plus one, for example 1 after the default constructor, and two threads
        // never receive the same number.
        long nSeqLong = Interlocked.Increment(ref _nSeqLong);
        return nSeqLong;
    }

    /// <summary>
    /// 获取下一个
    /// </summary>
    /// <returns></returns>
    public int GetNextInt()
    {
        // The int counter wraps silently from int.MaxValue to int.MinValue, because
        // Interlocked.Increment does not check for overflow.
        int nSeqInt = Interlocked.Increment(ref _nSeqInt);
        return nSeqInt;
    }

}
}
