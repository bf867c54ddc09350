/*
 * Provides input checks, ping measurement and small UI helpers shared by other classes. The two
 * credential checks return true for invalid input, using CMyGlobalData length limits and fixed
 * allowed-character sets. GetPingTime(CMyWSTable) starts one thread per row; each thread calls the
 * string overload and writes its result back into the same table, and the method waits for all of
 * them. MyFormatStr and the ShowMsgBox overloads wrap string.Format and the MyShowBox prefab
 * dialog.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System.Threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.client.unity.threading;
using DraviNex.ClientUnity.CmLib;
using com.melnezo.garvibex.unity.app;
using DraviNex.ClientUnity.HSocket;
using com.melnezo.garvibex.unity.widgets.dialog;
using System.Globalization;
using dorlavex.share;
using com.melnezo.garvibex.core.client.unity.extensions;

namespace com.melnezo.garvibex.unity.common
{
    /// <summary>
    /// Class chua cac ndung phuc vu nhu cau Utility cua cac class khac
    /// </summary>
    public class CMyUtils
    {
        /// <summary>
        /// Ham tra ve TRUE, neu ten nguoi dung dang ky khong hop le,
        /// 1. Do dai nho hon 5 hoac tu 20 tro len.
        /// 2. Chua cac chuoi: SYS, ADMIN, POLYLINE
        /// 3. Hoac chua cac ky tu ngoai 0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_-@!#.
        /// </summary>
        /// <param name="strGameName"></param>
        /// <returns></returns>
        public static bool MyCk_InvalidGameObjName(string strGameName)
        {
            // Accepts only lengths 5 to 19: the upper test uses >= against Login_nLengthMax (20),
            // so a 20-character name is rejected.
            if (string.IsNullOrEmpty(strGameName) || strGameName.Length < 5 || strGameName.Length >= CMyGlobalData.Login_nLengthMax)
            {
                return true;
            }

            // Uppercasing first makes the reserved-word tests case-insensitive and lets lowercase
            // letters pass the uppercase-only set below. For example, "my_admin1" becomes
            // "MY_ADMIN1" and is rejected for containing ADMIN.
            strGameName = strGameName.ToUpper();
            if (strGameName.Contains("SYS") || strGameName.Contains("ADMIN")
                || strGameName.Contains("POLYLINE"))
            {
                return true;
            }

            string strCharValid = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_-@!#.";
            // Any character outside the set, such as a space or an accented letter, makes the name
            // invalid, so "Player 1" fails on the space.
            foreach (char charScan in strGameName)
            {
                if (!strCharValid.Contains(charScan.ToString()))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Ham tra ve TRUE, neu pass dang ky khong hop le,
        /// 1. Do dai nho hon 6 hoac lon hon 20.
        /// 2. Hoac chua cac ky tu ngoai 0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ_-@!#.
        /// </summary>
        /// <param name="strGamePw"></param>
        /// <returns></returns>
        public static bool MyCk_InvalidGamePw(string strGamePw)
        {
            // Both limits are inclusive, so passwords of 6 to 20 characters pass the length test.
            // There is no uppercasing here, which is why the set lists both letter cases.
            if (string.IsNullOrEmpty(strGamePw) || strGamePw.Length < CMyGlobalData.Login_nLengthMin ||  strGamePw.Length > CMyGlobalData.Login_nLengthMax)
            {
                return true;
            }

            string strCharValid = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ_-@!#.";
            foreach (char charScan in strGamePw)
            {
                if (!strCharValid.Contains(charScan.ToString()))
                {
                    return true;
                }
            }

            return false;
        }

        public static string GetLocalZoneInfo()
        {
            // Gives local clock time, then a comma and the current culture name, for example the
            // time followed by ",en-US". No UTC offset is included.
            string strLocalZoneInfo = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "," + CultureInfo.CurrentCulture.Name;
            return strLocalZoneInfo;
        }

        /// <summary>
        /// Tra ve so lan ping thuoc server se tra ve 9999 neu co loi trong qua trinh ping
        /// </summary>
        /// <param name="strIP"></param>
        /// <returns></returns>
        public static int GetPingTime(string strIP)
        {
            // Blocks the calling thread for 500 ms and reads the Unity Ping once. A reply that has
            // not arrived by then, or any exception, yields 9999, so 9999 covers both an
            // unreachable host and one slower than about half a second.
            try
            {
                Ping p = new Ping(strIP);
                System.Threading.Thread.Sleep(500);
                if (p.isDone)
                {
                    return p.time;
                }
                else
                {
                    return 9999;
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
                return 9999;
            }
        }

        /// <summary>
        /// Returns false for a null or empty table or on any exception. Returns true once every
        /// ping thread has been joined.
        /// </summary>
        public static bool GetPingTime(CMyWSTable wstML)
        {
            try
            {
                if (wstML == null || wstML.GetRowCount() <= 0)
                {
                    return false;
                }

                int nCountMasters = wstML.GetRowCount();
                List<Thread> listThreadJoin = new List<Thread>();
                for (int nScan = 0; nScan < nCountMasters; nScan++)
                {
                    object objPingAddr = wstML.GetCellVal(nScan, "PingAddr");
                    // Copies the loop counter so each lambda captures its own row index; capturing
                    // nScan directly would let the threads see later values of the shared loop
                    // variable.
                    int nIdxRowScan = nScan;
                    Thread thrPingScan = new Thread(new ParameterizedThreadStart((objParamInput) =>
                    {
                        int nIdxRowMaster = nIdxRowScan;
                        CMyWSTable wstMaster = wstML;
                        
                        // Each thread reads and writes only its own row, so no two threads write
                        // the same cell. The PingAddr value is cast to string before pinging.
                        object objPingAddrInside = wstMaster.GetCellVal(nIdxRowMaster, "PingAddr");
                        int nPingTimeInside = CMyUtils.GetPingTime((string)objPingAddrInside);
                        wstMaster.SetCellVal(nIdxRowMaster, "PingDelayMs", nPingTimeInside);
                    }));
                    thrPingScan.MyStart(null);
                    listThreadJoin.Add(thrPingScan);
                }

                // Joining every thread makes this call block until all ping threads have ended.
                foreach (Thread thrScan in listThreadJoin)
                {
                    thrScan.Join();
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
                return false;
            }
        }

        /// <summary>
        /// Ham tra ve string duoi dang MyFormatStr("{0:0,0}", 123456789) = "123,456,789"
        /// String.Format("{0:0,0}", 123456789) = "123,456,789"
        /// </summary>
        /// <param name="strMsgWithFormat"></param>
        /// <param name="arrParams"></param>
        /// <returns></returns>
        public static string MyFormatStr(string strMsgWithFormat, params object[] arrParams)
        {
            try
            {
                // On a format error, such as "{0} {1}" with only one argument, the unformatted
                // template is returned instead of an exception being thrown.
                string f = string.Format(strMsgWithFormat, arrParams);
                return f;
            }
            catch
            {
                return strMsgWithFormat;
            }
        }

        public static void ShowMsgBox(string strMsg, string strTitle)
        {
            // Shows a box without OK/Cancel and with no completion callback. It passes true to
            // CreateGameObjectFromPrefab, where the other overload passes false.
            var mb = Extensions.CreateGameObjectFromPrefab<MyShowBox>("Prefabs\\MyShowBox", true);
            mb.SetData(true, strTitle, strMsg, false);
            MyPanel.Show(mb, DialogBase.AnimationType.SCALE, (Action<int, System.Object>)null);
        }

        /// <summary>
        /// bIsOkCancel goes to SetData and funcWhenFinish goes to MyPanel.Show, which calls it with
        /// an int and an object.
        /// </summary>
        public static void ShowMsgBox(string strMsg, string strTitle, bool bIsOkCancel, Action<int, System.Object> funcWhenFinish)
        {
            var mb = Extensions.CreateGameObjectFromPrefab<MyShowBox>("Prefabs\\MyShowBox", false);
            mb.SetData(true, strTitle, strMsg, bIsOkCancel);
            MyPanel.Show(mb, DialogBase.AnimationType.SCALE, funcWhenFinish);
        }
    }

}
