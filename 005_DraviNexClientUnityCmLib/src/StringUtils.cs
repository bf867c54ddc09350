using System;
using System.Text;

namespace DraviNex.ClientUnity.CmLib
{
/// <summary>
/// 字符串工具类
/// </summary>
public class StringUtils
{
    /// <summary>
    /// 比较两个字符串
    /// </summary>
    /// <param name="str1"></param>
    /// <param name="str2"></param>
    /// <returns></returns>
    public static bool StringEqual(string str1, string str2)
    {
        return string.Equals(str1, str2);
    }

    /// <summary>
    /// 比较两个字符串
    /// </summary>
    /// <param name="obj1"></param>
    /// <param name="obj2"></param>
    /// <returns></returns>
    public static bool StringEqual(object obj1, object obj2)
    {
        return string.Equals(Convert.ToString(obj1), Convert.ToString(obj2));
    }

    /// <summary>
    /// 比较两个字符串
    /// </summary>
    /// <param name="str1"></param>
    /// <param name="str2"></param>
    /// <returns></returns>
    public static bool StringEqualIgnoreCase(string str1, string str2)
    {
        if (str1 == str2) return true;
        // A null argument sorts before any string, and two nulls compare as equal.
        return (String.Compare(str1, str2, true) == 0);
    }

    /// <summary>
    /// 比较两个字符串
    /// </summary>
    /// <param name="obj1"></param>
    /// <param name="obj2"></param>
    /// <returns></returns>
    public static bool StringEqualIgnoreCase(object obj1, object obj2)
    {
        // This compares references only. Equal but separate objects fall through to the string
        // comparison.
        if (obj1 == obj2) return true;
        return (String.Compare(Convert.ToString(obj1), Convert.ToString(obj2), true) == 0);
    }

    /// <summary>
    /// 比较两个字符串
    /// </summary>
    /// <param name="obj1"></param>
    /// <param name="obj2"></param>
    /// <returns></returns>
    public static int StringCompare(object obj1, object obj2)
    {
        if (obj1 == obj2) return 0;
        return String.Compare(Convert.ToString(obj1), Convert.ToString(obj2));
    }

    /// <summary>
    /// 比较两个字符串
    /// </summary>
    /// <param name="obj1"></param>
    /// <param name="obj2"></param>
    /// <returns></returns>
    public static int StringCompare(object obj1, object obj2, bool bIgnoreCase)
    {
        if (obj1 == obj2) return 0;
        return String.Compare(Convert.ToString(obj1), Convert.ToString(obj2), bIgnoreCase);
    }

    /// <summary>
    /// 不分大小写比较两个字符串
    /// </summary>
    /// <param name="obj1"></param>
    /// <param name="obj2"></param>
    /// <returns></returns>
    public static int StringCompareIgnoreCase(object obj1, object obj2)
    {
        if (obj1 == obj2) return 0;
        return String.Compare(Convert.ToString(obj1), Convert.ToString(obj2), true);
    }

    /// <summary>
    /// 过滤字符串, 按对依次替换
    /// $ Replace(strExp, strFindPattern1, strReplace1, strFindPattern2, strReplace2 ... )
    /// </summary>
    public static string Replace(string strSource, params object[] arrobjCouple)
    {
        if (string.IsNullOrEmpty(strSource)
            || arrobjCouple == null
            || arrobjCouple.Length == 0) return strSource;

        StringBuilder strbdTmpObj = new StringBuilder(strSource);

        // Arguments are taken in pairs and each replacement is applied in order to the result of
        // the previous one. With an odd count, the final index goes out of range and throws.
        for (int ii = 0; ii < arrobjCouple.Length; ii += 2)
        {
            strbdTmpObj.Replace(
                Convert.ToString(arrobjCouple[ii + 0]),
                Convert.ToString(arrobjCouple[ii + 1]));
        }

        string strData = strbdTmpObj.ToString();

        return strData;
    }

    /// <summary>
    /// 提速的拼接函数
    /// </summary>
    public static string Concat(StringBuilder strbdBuffPublic, params object[] arrobjParams)
    {
        // The caller's builder is cleared and reused, so it must not be shared between threads at
        // the same time.
        strbdBuffPublic.Length = 0;
        foreach (object objVal in arrobjParams)
        {
            strbdBuffPublic.Append(objVal);
        }

        return strbdBuffPublic.ToString();
    }
}
}
