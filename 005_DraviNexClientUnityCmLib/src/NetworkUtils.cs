using System.Net;

namespace DraviNex.ClientUnity.CmLib
{
/// <summary>
/// 网络工具类
/// </summary>
public class NetworkUtils
{
    /// <summary>
    /// 获取 Ip地址
    /// </summary>
    /// <param name="strHostOrIP"></param>
    /// <returns></returns>
    public static IPAddress GetIP(string strHostOrIP)
    {
        IPHostEntry hostEntryTmp = Dns.GetHostEntry(strHostOrIP);
        // Only the first resolved address is returned, which may be IPv4 or IPv6. An empty list
        // throws IndexOutOfRangeException.
        IPAddress ipTmp = hostEntryTmp.AddressList[0];
        return ipTmp;
    }

    /// <summary>
    /// 获取 Ip地址 的 字符串
    /// </summary>
    /// <param name="strHostOrIP"></param>
    /// <returns></returns>
    public static string GetIPString(string strHostOrIP)
    {
        IPAddress ip = GetIP(strHostOrIP);
        return ip.ToString();
    }
}
}
