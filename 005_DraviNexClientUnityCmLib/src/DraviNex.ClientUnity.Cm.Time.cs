using System;
using System.Threading;

namespace DraviNex.ClientUnity.CmLib
{
/// <summary>
/// 毫秒的等级
/// </summary>
public class CMyTimeSpan
{
    /// <summary>
    /// 秒
    /// </summary>
    static readonly TimeSpan Second;

    /// <summary>
    /// 毫秒
    /// </summary>
    static readonly TimeSpan MilliSecond;

    /// <summary>
    /// 微秒
    /// </summary>
    static readonly TimeSpan MicroSecond;
    
    /// <summary>
    /// 一个警醒工具
    /// </summary>
    static ManualResetEvent s_mre = new ManualResetEvent(false);

    /// <summary>
    /// 每次psield的时间区间
    /// </summary>
    static TimeSpan s_tsStep;

    /// <summary>
    /// 初始化声明
    /// </summary>
    static CMyTimeSpan()
    {
        try
        {
            Second = new TimeSpan(0, 0, 1);
            // There are 10,000,000 ticks in a second, so a millisecond is 10,000 ticks and a
            // microsecond is 10 ticks.
            MilliSecond
                = new TimeSpan(Second.Ticks / 1000);
            MicroSecond
                = new TimeSpan(Second.Ticks / 1000 / 1000);
            s_tsStep = GetMicroSecond(100);
            s_mre.Reset();
        }
        catch (System.Exception expTmp) 
        { 
            CMyConsoleLog.LogInfo(expTmp); 
        }
    }

    /// <summary>
    /// 获取准确的毫秒
    /// [毫秒]
    /// </summary>
    public static TimeSpan GetMilliSecond(int nCount)
    {
        return new TimeSpan(MilliSecond.Ticks * nCount);
    }

    /// <summary>
    /// 获取准确的微秒
    /// [微秒]
    /// </summary>
    public static TimeSpan GetMicroSecond(int nCount)
    {
        return new TimeSpan(MicroSecond.Ticks * nCount);
    }

    /// <summary>
    /// 进行一次微量延迟
    /// </summary>
    public static void MySleep()
    {
        // The event is never set, so this always waits the full step of about 100 µs. The real
        // delay depends on the timer resolution.
        s_mre.WaitOne(s_tsStep);
    }
}
}
