/*
 * Makes HTTP calls to the web service and formats exceptions as text. BuildURL appends GwUC, GwUP
 * and cmd query parameters to a base URL. CallXWebByHttpWebReq sends a blocking POST with a
 * JSON-serialized CMyWSData body and returns the response text. CallXWebWithCallBack moves itself
 * to the Unity thread, starts a Unity WWW request and runs a coroutine that later calls back with
 * {error, url, result}, where "0" in the error slot means success. GetExcContents formats an
 * exception and its first inner exception into one string using a caller-supplied StringBuilder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using System.Collections;
using System.Threading;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using UnityEngine;
using DraviNex.ClientUnity.CmLib;

namespace com.melnezo.garvibex.unity.common
{
    public class CMyWSUtils
    {

        #region Phan Call to XWeb

        public static readonly string CallXWeb_HttpWebReq_ContentType = "application/x-www-form-urlencoded";
        public static readonly string CallXWeb_HttpWebReq_Accept = "Accept=text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
        public static int CallXWeb_HttpWebReq_Timeout = 12000;
        /// <summary>
        /// Computed once when the class is initialized, so later changes to
        /// CallXWeb_HttpWebReq_Timeout do not update this string.
        /// </summary>
        public static string CallXWeb_HttpWebReq_TimeoutString = CallXWeb_HttpWebReq_Timeout.ToString();

        /// <summary>
        /// Builds the URL.
        /// </summary>
        /// <returns>The URL.</returns>
        /// <param name="strbdBuffPublic">String builder buff public.</param>
        /// <param name="strURLOriginal">String UR l original.</param>
        /// <param name="strGwUC">String gw u c.</param>
        /// <param name="strGwUP">String gw u p.</param>
        /// <param name="strCmd">String command.</param>
        public static string BuildURL(ref StringBuilder strbdBuffPublic,
            string strURLOriginal,
            string strGwUC, string strGwUP, string strCmd)
        {
            // Values are joined exactly as passed, with no URL encoding. For example, base B with
            // "u1", "p1" and "login" gives B followed by "?GwUC=u1&GwUP=p1&cmd=login".
            string strRet = DraviNex.ClientUnity.CmLib.StringUtils.Concat(strbdBuffPublic, strURLOriginal,
                "?GwUC=", strGwUC, "&GwUP=", strGwUP, "&cmd=", strCmd);
            return strRet;
        }


        /// <summary>
        /// Call XWeb by http web req.
        /// </summary>
        /// <returns>The XW eb by http web req.</returns>
        /// <param name="strURL">String URL.</param>
        /// <param name="wsdParam">Wsd parameter.</param>
        public static string CallXWebByHttpWebReq(string strURL
            , CMyWSData wsdParam)
        {
            // Blocks the calling thread until the response arrives or CallXWeb_HttpWebReq_Timeout
            // (12000 ms) passes. GetResponse throws WebException on a timeout or an error status,
            // and nothing here catches it.
            HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(strURL);
            req.Method = "POST";
            req.ContentType = CallXWeb_HttpWebReq_ContentType;
            req.Accept = CallXWeb_HttpWebReq_Accept;
            req.Timeout = CallXWeb_HttpWebReq_Timeout;
            #region Phan send noi dung len server
            // With a null wsdParam no body is written, and the POST goes out empty.
            if (wsdParam != null)
            {
                string strBody = JsonConvert.SerializeObject(wsdParam);
                byte[] bBody = Encoding.UTF8.GetBytes(strBody);
                using (Stream stream = req.GetRequestStream())
                {
                    stream.Write(bBody, 0, bBody.Length);
                    stream.Close();
                }
            }
            #endregion

            string responseText = null;
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
                {
                    // Returns the whole response body as text.
                    responseText = sr.ReadToEnd();
                    sr.Close();
                }
            }
            return responseText;
        }

        /// <summary>
        /// Calls the XWeb with call back.
        /// </summary>
        /// <param name="strUrlFull">String URL full.</param>
        /// <param name="funcCallbackWhenDone">Func callback when done.</param>
        public static void CallXWebWithCallBack(string strUrlFull, Action<object[]> funcCallbackWhenDone)
        {
            try
            {
                // Neu ngoai main thread thi pu no xuong maint thread
                if (!UnityThread.IsOnUnityThread())
                {
                    // WWW and coroutines need the Unity main thread, so a call from any other
                    // thread queues itself there and returns at once. The callback then fires
                    // later, from the run on the main thread.
                    UnityThread.Run(new object(), () =>
                        {
                            CMyWSUtils.CallXWebWithCallBack(strUrlFull, funcCallbackWhenDone);
                        }, true);
                    return;
                }

                #region Update source Start From 2014.10.19: http://wiki.unity3d.com/index.php?title=ThreadSafeLinkedList

                Dictionary<string, string> dicHeader = new Dictionary<string, string>();
                dicHeader.Add("Content-Type", "application/x-www-form-urlencoded");
                dicHeader.Add("Accept", "Accept=text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8");
                dicHeader.Add("Timeout", CMyWSUtils.CallXWeb_HttpWebReq_TimeoutString);

                // A null data array makes WWW send a GET, so unlike CallXWebByHttpWebReq this path
                // sends no body.
                byte[] data = null;
                WWW www = new UnityEngine.WWW(strUrlFull, data, dicHeader);
                // From here the coroutine owns www and disposes it through its using block.
                UnityThread.Run(CMyWSUtils.CallXWebWithCallBack_Coroutine(www, funcCallbackWhenDone));
                #endregion
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
                if (funcCallbackWhenDone != null)
                {
                    // On failure the third slot holds the Exception itself, not response text, so
                    // callers must check the first slot before using the third.
                    funcCallbackWhenDone(new object[] { ex.Message, strUrlFull, ex });
                }
            }
        }

        static IEnumerator CallXWebWithCallBack_Coroutine(UnityEngine.WWW www, Action<object[]> funcCallbackWhenDone)
        {
            using (www)
            {
                // With no callback the coroutine ends at once, and the using block disposes the
                // request without waiting for it.
                if (funcCallbackWhenDone == null)
                {
                    yield break;
                }
                // Waits until the WWW finishes. The loop below then gives up to 20 more checks 0.1
                // s apart, about 2 s, before reporting ERR.TIMEOUT.
                yield return www;

                // Thread.Sleep blocks the thread running the coroutine, which is the Unity main
                // thread, for 100 ms.
                Thread.Sleep(100);

                int nTryWaitScan = 0;
                while (nTryWaitScan < 20)
                {
                    if (www.isDone)
                    {
                        break;
                    }
                    yield return new UnityEngine.WaitForSeconds(0.1f);
                    ++nTryWaitScan;
                }

                try
                {
                    string strErr = null;
                    string strRet = null;
                    if (!www.isDone)
                    {
                        strErr = "ERR.TIMEOUT";
                    }
                    else
                    {
                        strErr = www.error; //Update On 2014.10.22 => su dung cach thu cong, khong su dung no => Bi chuyen tu Ket Qua sang Error => sai ban chat, phai sua lai sau
                        strRet = www.text;
                    }
                    // An empty or null error becomes "0", the value callers read as success. The
                    // response text is passed in the third slot even when an error is set.
                    if (string.IsNullOrEmpty(strErr))
                    {
                        strErr = "0";
                    }

                    // The slot order is error code, requested URL, then response text, which is
                    // null on timeout.
                    funcCallbackWhenDone(new object[] { strErr, www.url, strRet });
                }
                catch (Exception ex)
                {
                    funcCallbackWhenDone(new object[] { ex.Message, www.url, ex });
                }
            }
        }
        #endregion Phan Call to XWeb

        #region Phan Exception

        /// <summary>
        /// Gets the contents of the exc as string.
        /// </summary>
        /// <returns>The exc contents.</returns>
        /// <param name="exc">Exc.</param>
        public static string GetExcContents(ref StringBuilder strbdBuffPublic, System.Exception exc)
        {
            // Only one level of InnerException is included; deeper causes are dropped.
            if (exc == null)
            {
                return null;
            }

            // The inner exception must be formatted and turned into a string first, because
            // MyToStrBd_Simple clears and reuses the same builder for the outer exception.
            string strContentsExcInner = exc.InnerException == null ? null : MyToStrBd_Simple(ref strbdBuffPublic, exc.InnerException).ToString();
            string p_strResult = MyToStrBd_Simple(ref strbdBuffPublic,exc)
                .Append("\r\nexc.InnerExc = ").Append(strContentsExcInner).ToString();
            return p_strResult;
        }

        /// <summary>
        /// Ham tra ve noi dung co ban cua exception
        /// </summary>
        /// <param name="exc"></param>
        /// <returns></returns>
        private static StringBuilder MyToStrBd_Simple(ref StringBuilder strbdBuffPublic, Exception exc)
        {
            // Resets the shared builder with Length = 0 and returns that same instance, so its
            // contents stay valid only until the next call. A null StackTrace appends nothing
            // after its label.
            if (exc == null)
            {
                return null;
            }
            DateTime dtNow = DateTime.Now;
            strbdBuffPublic.Length = 0;
            strbdBuffPublic.Append("\r\nexc.DateTime = ").Append(dtNow.ToString("yyyy-MM-dd HH:mm:ss.fff"))
                .Append("\r\nexc.GetType().FullName = ").Append(exc.GetType().FullName)
                .Append("\r\nexc.Message = ").Append(exc.Message)
                .Append("\r\nexc.StackTrace = ").Append(exc.StackTrace);
            return strbdBuffPublic;
        }
        #endregion
    }
}
