/*
 * Debug helpers that send requests to a web gateway through three routes and show each raw outcome
 * in a message box: Unity's WWW and UnityWebRequest with blocking polling, and the CMyWSUtils
 * wrappers, which return a string or deliver an object array to a callback. Each test case sits in
 * its own try/catch, so one failure is reported and the next case still runs. TestMix01 offers a
 * three-button menu that leads to the login scene, the polling tests, or a single location query.
 * TestMix02 sets the server environment, reloads location master data and the minimum client
 * version into CMyGlobalData, and opens login only if the client version is high enough. The query
 * helpers move themselves onto the Unity thread before building a signed URL and waiting for the
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.melnezo.garvibex.core.client.unity;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.unity;
using com.melnezo.garvibex.unity.app;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.login;
using com.melnezo.garvibex.unity.widgets.dialog;
using Newtonsoft.Json;
using DraviNex.ClientUnity.CmLib;
using UnityEngine;
using UnityEngine.Networking;

namespace com.melnezo.garvibex.unity.home
{
    // DebugView2020Feb_TestWeb
    // CTestWebUtils
    // TestWebUtils
    // DebugTool
    public class CTestWebUtils
    {
        #region XWeb
        private static int TestConnectXWeb_nSwitchCase = 0; // TestNCase_TestConnectXWeb
        /// <summary>
        /// Runs only the callback-based cases in TestConnectXWeb01. The blocking cases of
        /// TestConnectXWeb00 are reached through the No button of the TestMix01 menu.
        /// </summary>
        public static void TestConnectXWeb() //TestNCase
        {
            TestConnectXWeb_nSwitchCase++;
            TestConnectXWeb01(); //TestNextI + TestNCase
        }
        /// <summary>
        /// Six cases run in sequence, each showing one message box. Cases 00, 10 and 20 post
        /// without a body; cases 05, 15 and 25 post a query table. All six share wsdIn, the buffer
        /// and the title variables, so their order matters.
        /// </summary>
        private static void TestConnectXWeb00()
        {
            // Cases without an action post to this base URL as it is; the others extend it through
            // BuildURL.
            string strUrlMaster = "http://203.0.113.10:8082/BELRINIAGame.Outside.XWeb.Test/MyWF.aspx";
            CMyWSData wsdIn = new CMyWSData(true, true);
            // The transaction id is the local time down to milliseconds. For example, 14:05:09.123
            // ends the id with ".140509.123".
            wsdIn.Tid = DateTime.Now.ToString("yyyyMMdd.HHmmss.fff");
            // The gateway pair goes into the URL through BuildURL, while the user pair travels as
            // cells of the posted table.
            string strGwUserCode = "BELRINIA.XWeb";
            string strGwPassword = "<GW_PASSWORD>";
            string strUserCode = "SYS";
            string strUserPassword = "<USER_PASSWORD>";
            string strUrlFull = null;
            // One buffer serves every message and is passed by ref to BuildURL and GetExcContents.
            // Each case sets Length to 0 before appending, so text from an earlier case never
            // shows up in a later box.
            StringBuilder strbdBuffPublic = new StringBuilder(1024);
            string strTitle = "MyTitle";
            string strContents = "MyContents";
            // Counts the 100 ms polls, so after a loop it holds a value from 0 to 20.
            int nTryWaitCount = 0;
            string strOut = null;
            //=====
            try //TestCase00
            {
                strTitle = "TestCase00.WWW.InputNull";
                strUrlFull = strUrlMaster;
                byte[] postData = null;
                Dictionary<string, string> dicHeaders = new Dictionary<string, string>();
                // Sent as an ordinary request header named Timeout. It does not change how long
                // this code waits, which the polling loop below caps.
                dicHeaders.Add("Timeout", CMyWSUtils.CallXWeb_HttpWebReq_Timeout.ToString());
                // The using block disposes the WWW object once its fields have been copied into
                // the report.
                using (WWW www = new WWW(strUrlFull, postData, dicHeaders))
                {
                    object objCurrent = www.Current;
                    //=====
                    nTryWaitCount = 0;
                    // Blocking poll of at most 20 sleeps of 100 ms, about 2 seconds in all, on the
                    // calling thread. If the request is done after the third sleep, the loop
                    // breaks with the count at 2. If it never finishes, the count ends at 20 and
                    // the fields below are read from an unfinished request.
                    for (; nTryWaitCount < 20; nTryWaitCount++)
                    {
                        System.Threading.Thread.Sleep(100);
                        if (www.isDone)
                        {
                            break;
                        }
                    }
                    strbdBuffPublic.Length = 0;
                    // The count, URL, done flag, error and body appear together, so one box shows
                    // whether the reply came within the wait and what it held.
                    strContents = strbdBuffPublic.Append("\r\nnTryWaitCount = ").Append(nTryWaitCount)
                        .Append("\r\nstrUrlFull = ").Append(strUrlFull)
                        .Append("\r\nw.isDone = ").Append(www.isDone)
                        .Append("\r\nw.error = ").Append(www.error)
                        .Append("\r\nw.text = ").Append(www.text)
                        .ToString();
                }
                //=====
                MessageBox.Show(strContents, strTitle, MessageBoxButtons.OK, null);
            }
            catch (System.Exception exc)
            {
                // The suffix marks which case threw. GetExcContents formats the exception text
                // with the shared buffer.
                strTitle += ".Exception";
                strContents = CMyWSUtils.GetExcContents(ref strbdBuffPublic, exc);
                MessageBox.Show(strContents, strTitle, MessageBoxButtons.OK, null);
            }
            //=====
            try //TestCase10
            {
                strTitle = "TestCase10.UnityWebRequest.InputNull";
                strUrlFull = strUrlMaster;
                string postData = null;
                // Same null-body call through UnityWebRequest, so its result can be set beside the
                // WWW case above.
                using (UnityWebRequest www = UnityWebRequest.Post(strUrlFull, postData))
                {
                    // UnityWebRequest.timeout counts seconds and aborts the request when it runs
                    // out. The loop below still stops waiting after about 2 seconds.
                    www.timeout = CMyWSUtils.CallXWeb_HttpWebReq_Timeout;
                    // SendWebRequest only starts the transfer. The returned operation is ignored,
                    // and completion is seen only through isDone in the poll.
                    www.SendWebRequest();
                    for (nTryWaitCount = 0; nTryWaitCount < 20; nTryWaitCount++)
                    {
                        System.Threading.Thread.Sleep(100);
                        if (www.isDone)
                        {
                            break;
                        }
                    }
                    // Read whether or not the request finished, so the text may be empty or
                    // partial when the count is 20.
                    var html = www.downloadHandler.text;
                    strbdBuffPublic.Length = 0;
                    strContents = strbdBuffPublic.Append("\r\nnTryWaitCount = ").Append(nTryWaitCount)
                        .Append("\r\nstrUrlFull = ").Append(strUrlFull)
                        .Append("\r\nw.isDone = ").Append(www.isDone)
                        .Append("\r\nw.error = ").Append(www.error)
                        .Append("\r\nw.text = ").Append(html)
                        .ToString();
                }
                //=====
                MessageBox.Show(strContents, strTitle, MessageBoxButtons.OK, null);
            }
            catch (System.Exception exc)
            {
                strTitle += ".Exception";
                strContents = CMyWSUtils.GetExcContents(ref strbdBuffPublic, exc);
                MessageBox.Show(strContents, strTitle, MessageBoxButtons.OK, null);
            }
            //=====
            try //TestCase20
            {
                strTitle = "TestCase20.MyWS.InputNull";
                strUrlFull = strUrlMaster;
                // This wrapper returns the reply as a string, so no polling is needed here. Null
                // is passed as the input data.
                strOut = CMyWSUtils.CallXWebByHttpWebReq(strUrlFull, null);
                strbdBuffPublic.Length = 0;
                strContents = strbdBuffPublic.Append("\r\nstrUrlFull = ").Append(strUrlFull)
                    .Append("\r\nstrOut = ").Append(strOut)
                    .ToString();
                //=====
                MessageBox.Show(strContents, strTitle, MessageBoxButtons.OK, null);
            }
            catch (System.Exception exc)
            {
                strTitle += ".Exception";
                // strOut is appended so that a reply received before the failure still appears in
                // the box.
                strContents = CMyWSUtils.GetExcContents(ref strbdBuffPublic, exc) + "\r\nstrOut = " + strOut;
                MessageBox.Show(strContents, strTitle, MessageBoxButtons.OK, null);
            }

            //=====
            try //TestCase05
            {
                strTitle = "TestCase05.WWW.MstWeb_Acc_Location_Get02";
                string strAction = "MstWeb_Acc_Location_Get02";
                // BuildURL joins the base URL, gateway user, gateway password and action name,
                // using the shared buffer.
                strUrlFull = CMyWSUtils.BuildURL(ref strbdBuffPublic, strUrlMaster, strGwUserCode, strGwPassword, strAction);
                string strAccName = "ElteTia";
                {
                    // A table named Main holds one list of three column names and one data row
                    // whose values follow the same order. The constructor flags are passed as they
                    // stand.
                    CMyWSTable wstQuery = new CMyWSTable(true, true, true);
                    wstQuery.Name = "Main";
                    // The table is added to the shared wsdIn, and the tables are never cleared.
                    // The body of TestCase15 therefore carries two Main tables and TestCase25
                    // passes three.
                    wsdIn.Tables.Add(wstQuery);
                    wstQuery.ColNames.AddRange(new string[] { "UserCode", "UserPw", "AccName" });
                    wstQuery.Cells.Add(new List<object> { strUserCode, strUserPassword, strAccName });
                    // The whole data object is serialized with Json.NET and sent as UTF-8 bytes in
                    // the body.
                    string strIn = JsonConvert.SerializeObject(wsdIn);
                    byte[] postData = System.Text.Encoding.UTF8.GetBytes(strIn);
                    Dictionary<string, string> dicHeaders = new Dictionary<string, string>();
                    dicHeaders.Add("Timeout", CMyWSUtils.CallXWeb_HttpWebReq_Timeout.ToString());
                    using (WWW www = new WWW(strUrlFull, postData, dicHeaders))
                    {
                        object objCurrent = www.Current;
                        //=====
                        nTryWaitCount = 0;
                        for (; nTryWaitCount < 20; nTryWaitCount++)
                        {
                            System.Threading.Thread.Sleep(100);
                            if (www.isDone)
                            {
                                break;
                            }
                        }
                        strbdBuffPublic.Length = 0;
                        strContents = strbdBuffPublic.Append("\r\nnTryWaitCount = ").Append(nTryWaitCount)
                            .Append("\r\nw.isDone = ").Append(www.isDone)
                            .Append("\r\nw.error = ").Append(www.error)
                            .Append("\r\nw.text = ").Append(www.text)
                            .ToString();
                    }
                }
                //=====
                MessageBox.Show(strContents, strTitle, MessageBoxButtons.OK, null);
            }
            catch (System.Exception exc)
            {
                strTitle += ".Exception";
                strContents = CMyWSUtils.GetExcContents(ref strbdBuffPublic, exc);
                MessageBox.Show(strContents, strTitle, MessageBoxButtons.OK, null);
            }
            //=====
            try //TestCase15
            {
                strTitle = "TestCase15.UnityWebRequest.MstWeb_Acc_Location_Get02";
                string strAction = "MstWeb_Acc_Location_Get02";
                strUrlFull = CMyWSUtils.BuildURL(ref strbdBuffPublic, strUrlMaster, strGwUserCode, strGwPassword, strAction);
                string strAccName = "ElteTia";
                {
                    CMyWSTable wstQuery = new CMyWSTable(true, true, true);
                    wstQuery.Name = "Main";
                    wsdIn.Tables.Add(wstQuery);
                    wstQuery.ColNames.AddRange(new string[] { "UserCode", "UserPw", "AccName" });
                    wstQuery.Cells.Add(new List<object> { strUserCode, strUserPassword, strAccName });
                    string strIn = JsonConvert.SerializeObject(wsdIn);
                    // Unlike TestCase05, which posts raw UTF-8 bytes, this overload hands the JSON
                    // text to UnityWebRequest.Post as a string.
                    using (UnityWebRequest www = UnityWebRequest.Post(strUrlFull, strIn))
                    {
                        // 4000 seconds here instead of the shared value, yet the 2-second poll
                        // below still bounds the wait.
                        www.timeout = 4000;
                        www.SendWebRequest();
                        for (nTryWaitCount = 0; nTryWaitCount < 20; nTryWaitCount++)
                        {
                            System.Threading.Thread.Sleep(100);
                            if (www.isDone)
                            {
                                break;
                            }
                        }
                        var html = www.downloadHandler.text;
                        strbdBuffPublic.Length = 0;
                        strContents = strbdBuffPublic.Append("\r\nnTryWaitCount = ").Append(nTryWaitCount)
                            .Append("\r\nw.isDone = ").Append(www.isDone)
                            .Append("\r\nw.error = ").Append(www.error)
                            .Append("\r\nw.text = ").Append(html)
                            .ToString();
                    }
                }
                //=====
                MessageBox.Show(strContents, strTitle, MessageBoxButtons.OK, null);
            }
            catch (System.Exception exc)
            {
                strTitle += ".Exception";
                strContents = CMyWSUtils.GetExcContents(ref strbdBuffPublic, exc);
                MessageBox.Show(strContents, strTitle, MessageBoxButtons.OK, null);
            }
            //=====
            try //TestCase25: CallXWebByHttpWebReq
            {
                strTitle = "TestCase25.MyWS.MstWeb_Acc_Location_Get02";
                string strAction = "MstWeb_Acc_Location_Get02";
                strUrlFull = CMyWSUtils.BuildURL(ref strbdBuffPublic, strUrlMaster, strGwUserCode, strGwPassword, strAction);
                string strAccName = "ElteTia";
                {
                    CMyWSTable wstQuery = new CMyWSTable(true, true, true);
                    wstQuery.Name = "Main";
                    wsdIn.Tables.Add(wstQuery);
                    wstQuery.ColNames.AddRange(new string[] { "UserCode", "UserPw", "AccName" });
                    wstQuery.Cells.Add(new List<object> { strUserCode, strUserPassword, strAccName });
                    // This wrapper takes the data object itself and returns the reply text, which
                    // Json.NET turns back into a CMyWSData.
                    strOut = CMyWSUtils.CallXWebByHttpWebReq(strUrlFull, wsdIn);
                    // A reply that does not parse lands in the catch, which appends the raw strOut
                    // to the error text.
                    CMyWSData wsdOut = JsonConvert.DeserializeObject<CMyWSData>(strOut);
                    strbdBuffPublic.Length = 0;
                    strContents = strbdBuffPublic.Append("\r\nstrUrlFull = ").Append(strUrlFull)
                            .Append("\r\nwsdOut.ErrCode = ").Append(wsdOut.ErrCode)
                            .Append("\r\nwsdOut = ").Append(JsonConvert.SerializeObject(wsdOut))
                            .ToString();
                    //=====
                    MessageBox.Show(strContents, strTitle, MessageBoxButtons.OK, null);
                }
            }
            catch (System.Exception exc)
            {
                strTitle += ".Exception";
                strContents = CMyWSUtils.GetExcContents(ref strbdBuffPublic, exc) + "\r\nstrOut = " + strOut;
                MessageBox.Show(strContents, strTitle, MessageBoxButtons.OK, null);
            }
        }

        /// <summary>
        /// Two cases through CallXWebWithCallBack, whose result arrives as an object array in the
        /// callback. The try/catch around each call covers only what happens before the call
        /// returns.
        /// </summary>
        private static void TestConnectXWeb01() //old code
        {
            string strUrlMaster = "http://203.0.113.10:8082/BELRINIAGame.Outside.XWeb.Test/MyWF.aspx";
            CMyWSData wsdIn = new CMyWSData(true, true);
            wsdIn.Tid = DateTime.Now.ToString("yyyyMMdd.HHmmss.fff");
            string strGwUserCode = "BELRINIA.XWeb";
            string strGwPassword = "<GW_PASSWORD>";
            string strUserCode = "SYS";
            string strUserPassword = "<USER_PASSWORD>";
            string strUrlFull = null;
            StringBuilder strbdBuffPublic = new StringBuilder(1024);
            string strTitle = "MyTitle";
            string strContents = "MyContents";
            string strOut = null;
            //=====
            try //TestCase30
            {
                strTitle = "TestCase30.OldCode.InputNull";
                strUrlFull = strUrlMaster;
                // The lambda captures the variables themselves, not their current values. If this
                // callback runs after TestCase35 has reassigned strTitle and strUrlFull, it shows
                // TestCase35's title and URL.
                CMyWSUtils.CallXWebWithCallBack(strUrlFull, (object[] arrObjReturn) =>
                {
                    strbdBuffPublic.Length = 0;
                    strContents = strbdBuffPublic.Append("\r\nstrUrlFull = ").Append(strUrlFull)
                        .Append("\r\narrObjReturn = ").Append(arrObjReturn.ToStringDebug())
                        .ToString();
                    //=====
                    MessageBox.Show(strContents, strTitle, MessageBoxButtons.OK, null);
                });
            }
            catch (System.Exception exc)
            {
                strTitle += ".Exception";
                strContents = CMyWSUtils.GetExcContents(ref strbdBuffPublic, exc);
                MessageBox.Show(strContents, strTitle, MessageBoxButtons.OK, null);
            }
            //=====
            try //TestCase35
            {
                strTitle = "TestCase35.OldCode.MstWeb_Acc_Location_Get02";
                string strAction = "MstWeb_Acc_Location_Get02";
                // Builds the action URL the same way as TestCase05 and TestCase25 above.
                strUrlFull = CMyWSUtils.BuildURL(ref strbdBuffPublic, strUrlMaster, strGwUserCode, strGwPassword, strAction);
                string strAccName = "ElteTia";
                {
                    CMyWSTable wstQuery = new CMyWSTable(true, true, true);
                    wstQuery.Name = "Main";
                    wsdIn.Tables.Add(wstQuery);
                    wstQuery.ColNames.AddRange(new string[] { "UserCode", "UserPw", "AccName" });
                    wstQuery.Cells.Add(new List<object> { strUserCode, strUserPassword, strAccName });
                    CMyWSUtils.CallXWebWithCallBack(strUrlFull, (object[] arrObjReturn) =>
                    {
                        strbdBuffPublic.Length = 0;
                        strContents = strbdBuffPublic.Append("\r\nstrUrlFull = ").Append(strUrlFull)
                            .Append("\r\narrObjReturn = ").Append(arrObjReturn.ToStringDebug())
                            .ToString();
                        //=====
                        MessageBox.Show(strContents, strTitle, MessageBoxButtons.OK, null);
                    });
                }
            }
            catch (System.Exception exc)
            {
                strTitle += ".Exception";
                strContents = CMyWSUtils.GetExcContents(ref strbdBuffPublic, exc) + "\r\nstrOut = " + strOut;
                MessageBox.Show(strContents, strTitle, MessageBoxButtons.OK, null);
            }
        }
        /// <summary>
        /// Sends one request with a query string over 3000 characters, first through WWW and then
        /// through UnityWebRequest, with the same 2-second poll used in TestConnectXWeb00.
        /// </summary>
        private static void TestConnectXWeb02()
        {
            string strWsUrl = "http://203.0.113.10:8082/BELRINIAGame.Outside.XWeb.Test/MyWF.aspx";
            CMyWSData wsdIn = new CMyWSData(true, true);
            wsdIn.Tid = DateTime.Now.ToString("yyyyMMdd.HHmmss.fff");
            string strGwUserCode = "TestGwUser";
            string strGwPassword = null;
            string strUrlFull = null;
            StringBuilder strbdBuffPublic = new StringBuilder(1024);
            string strTitle = "MyTitle";
            string strContents = "MyContents";
            int nTryWaitCount = 0;
            //=====
            try //TestCase01
            {
                strTitle = "TestCase01.WWW.LongUrl";
                // 2000 ones, 1000 twos and ten digits make a 3010-character value.
                string strCmWsData = new string('1', 2000) + new string('2', 1000) + "0123456789";
                // strGwPassword is null, and C# concatenation treats null as empty, so the second
                // GwUC parameter is sent with no value.
                strUrlFull = strWsUrl + "?GwUC=" + strGwUserCode + "&GwUC=" + strGwPassword + "&Cmd=" + strCmWsData;
                byte[] postData = null;
                Dictionary<string, string> dicHeaders = new Dictionary<string, string>();
                dicHeaders.Add("Timeout", CMyWSUtils.CallXWeb_HttpWebReq_Timeout.ToString());
                using (WWW www = new WWW(strUrlFull, postData, dicHeaders))
                {
                    object objCurrent = www.Current;
                    //=====
                    nTryWaitCount = 0;
                    for (; nTryWaitCount < 20; nTryWaitCount++)
                    {
                        System.Threading.Thread.Sleep(100);
                        if (www.isDone)
                        {
                            break;
                        }
                    }
                    strbdBuffPublic.Length = 0;
                    // The report prints the short base URL, not the 3000-character full URL, so
                    // the box stays readable.
                    strContents = strbdBuffPublic.Append("\r\nnTryWaitCount = ").Append(nTryWaitCount)
                        .Append("\r\nstrWsUrl = ").Append(strWsUrl)
                        .Append("\r\nw.isDone = ").Append(www.isDone)
                        .Append("\r\nw.error = ").Append(www.error)
                        .Append("\r\nw.text = ").Append(www.text)
                        .ToString();
                }
                //=====
                MessageBox.Show(strContents, strTitle, MessageBoxButtons.OK, null);
            }
            catch (System.Exception exc)
            {
                strTitle += ".Exception";
                strContents = CMyWSUtils.GetExcContents(ref strbdBuffPublic, exc);
                MessageBox.Show(strContents, strTitle, MessageBoxButtons.OK, null);
            }
            //=====
            try //TestCase11
            {
                strTitle = "TestCase11.UnityWebRequest.LongUrl";
                string strCmWsData = new string('1', 2000) + new string('2', 1000) + "0123456789";
                strUrlFull = strWsUrl + "?GwUC=" + strGwUserCode + "&GwUC=" + strGwPassword + "&Cmd=" + strCmWsData;
                string postData = null;
                // The same long URL, posted with a null string body so that only the URL length
                // differs from the other null-body cases.
                using (UnityWebRequest www = UnityWebRequest.Post(strUrlFull, postData))
                {
                    www.timeout = CMyWSUtils.CallXWeb_HttpWebReq_Timeout;
                    www.SendWebRequest();
                    for (nTryWaitCount = 0; nTryWaitCount < 20; nTryWaitCount++)
                    {
                        System.Threading.Thread.Sleep(100);
                        if (www.isDone)
                        {
                            break;
                        }
                    }
                    var html = www.downloadHandler.text;
                    strbdBuffPublic.Length = 0;
                    strContents = strbdBuffPublic.Append("\r\nnTryWaitCount = ").Append(nTryWaitCount)
                        .Append("\r\nstrWsUrl = ").Append(strWsUrl)
                        .Append("\r\nw.isDone = ").Append(www.isDone)
                        .Append("\r\nw.error = ").Append(www.error)
                        .Append("\r\nw.text = ").Append(html)
                        .ToString();
                }
                //=====
                MessageBox.Show(strContents, strTitle, MessageBoxButtons.OK, null);
            }
            catch (System.Exception exc)
            {
                strTitle += ".Exception";
                strContents = CMyWSUtils.GetExcContents(ref strbdBuffPublic, exc);
                MessageBox.Show(strContents, strTitle, MessageBoxButtons.OK, null);
            }
        }

        #endregion

        #region TestMix
        /// <summary>
        /// Three hard-coded flags choose which sections run. With the values shown, only the third
        /// one, the menu, runs. The sections are independent and run in order.
        /// </summary>
        public static void TestMix01()
        {
            bool isPetrifyTest1 = false;
            bool isPetrifyTest2 = false;
            bool isPetrifyTest3 = true;
            //=====
            if (isPetrifyTest1)
            {
                // Times 1000 rounds of five OsDetector calls, 5000 calls in all, using
                // DateTime.Now. That clock is coarse, so a small total can show as 0 ms.
                int nLoadSize = 1000;
                System.DateTime dtimeBeg = System.DateTime.Now;
                for (int idx = 0; idx < nLoadSize; idx++)
                {
                    OsDetector.IsAndroidMobile();
                    OsDetector.IsIOSMobile();
                    OsDetector.IsIPad();
                    OsDetector.IsMobilePlatform();
                    OsDetector.IsWindowsPhone();
                }
                System.DateTime dtimeEnd = System.DateTime.Now;
                string strContents = "\r\nnLoadSize = " + nLoadSize
        + "\r\nTotalTimeMs = " + (dtimeEnd - dtimeBeg).TotalMilliseconds;
                // The callback gets the result of the first alert when it closes. It then blocks
                // its thread for 2000 ms before the second alert, so the gap between the two times
                // is at least 2 seconds plus the time the first alert stayed open.
                MessageBox.Alert(strContents, (DialogResult dlgResultWhenFinish) =>
                {
                    System.Threading.Thread.Sleep(2000);
                    System.DateTime dtimeFinish = System.DateTime.Now;
                    string strMsg = "\r\ndlgResultWhenFinish = " + dlgResultWhenFinish
                                + "\r\ndtimeEnd = " + dtimeEnd.ToString("yyyyMMdd.HHmmss.fff")
                                + "\r\ndtimeFinish = " + dtimeFinish.ToString("yyyyMMdd.HHmmss.fff");
                    MessageBox.Alert(strMsg, null);
                });
            }
            //=====
            if (isPetrifyTest2)
            {
                // Loads a MyShowBox from its prefab and fills it with a long message containing a
                // long unbroken token. It is then shown with the scale animation, so the wrapping
                // of such text can be seen.
                MyShowBox objShowBox = com.melnezo.garvibex.core.client.unity.extensions.Extensions.CreateGameObjectFromPrefab<MyShowBox>("Prefabs\\MyShowBox", true);
                string strContents = "Cannot connect to Server http://www.game-server.example/abcd=abcdefghij0123456789012345678901234567890123456789012345678901234567890123456789abcd. You need reset app.";
                objShowBox.SetData(true, "Inform", strContents);
                //=====
                MyPanel.Show(objShowBox, DialogBase.AnimationType.SCALE);
            }
            //=====
            if (isPetrifyTest3)
            {
                string strTitle = "Select TestCase";
                // Yes leads to the login scene and No to the blocking tests in TestConnectXWeb00.
                // Cancel, or any other result, runs the location query for one account.
                string strMsg = "\r\n[Yes] Login Normal"
                    + "\r\n[No] TestConnectXWeb00"
                    + "\r\n[Cancel] Query Location GalvoVo";
                MessageBox.Show(strMsg, strTitle, MessageBoxButtons.YesNoCancel, (DialogResult drResult) =>
                {
                    if (drResult == DialogResult.Yes)
                    {
                        // The scene flags are passed as they stand, along with a LoginData that
                        // carries ELogoutReason.None.
                        SceneManagerUtils.GotoScene("Login", true, true, new LoginData(ELogoutReason.None));
                    }
                    else if (drResult == DialogResult.No)
                    {
                        TestConnectXWeb00();
                    }
                    else
                    {
                        string strAccName = "GalvoVo";
                        TestMix01_X01_MstWeb_Acc_Location_Get(strAccName);
                    }
                });
            }
        }
        /// <summary>
        /// Sends one account-location query to the master server URL held in CMyGlobalData and
        /// shows each stage of the reply in its own dialog. The first box holds the raw text, and
        /// the parsed error code and data appear after it is closed.
        /// </summary>
        public static void TestMix01_X01_MstWeb_Acc_Location_Get(string strAccName)
        {
            StringBuilder bufUrl = new StringBuilder(1024);
            string strUrlMaster = CMyGlobalData.Server_strMasterServerUrl;
            try
            {
                // When called off the Unity thread, the method schedules itself through
                // UnityThread.Run and returns at once. The rerun then passes this check and goes
                // on, so everything below always runs on the Unity thread.
                if (!UnityThread.IsOnUnityThread())
                {
                    UnityThread.Run(new object(), delegate
                    {
                        TestMix01_X01_MstWeb_Acc_Location_Get(strAccName);
                    });
                    return;
                }
                //=====
                string strExtString = System.DateTime.Now.ToString("yyyyMMdd.HHmmss.fff")
                    + "|AL_GET|" + strAccName;
                // The clear text is the timestamp, "|AL_GET|" and the account name, for example
                // ".140509.123|AL_GET|GalvoVo" at the end. MyToBase64 encodes it, and the control
                // number is then derived from that exact encoded string.
                strExtString = strExtString.MyToBase64();
                string strControlNo = CMyEncryptBase.GetSimpleHash(strExtString);
                //=====
                string strUrlFull = StringUtils.Concat(bufUrl, strUrlMaster
                    , "?GwUC=", "iOS"
                    , "&CI=", strControlNo, strExtString);
                // The URL is the master URL, "?GwUC=iOS&CI=", the control number and then the
                // encoded string, with no separator between the last two. GwUC is fixed to iOS
                // whatever the running platform.
                CMyWSUtils.CallXWebWithCallBack(strUrlFull, (object[] arrObjReturn) =>
                {
                    try
                    {
                        // A null or empty array shows NullReturn and stops. Only index 0 is safe
                        // to read after this check.
                        if (arrObjReturn == null || arrObjReturn.Length <= 0)
                        {
                            MessageBox.Show("NullReturn", "TestMix01_X01_MstWeb_Acc_Location_Get", MessageBoxButtons.OK, null);
                            return;
                        }
                        // Convert.ToString makes a numeric 0 and a string "0" both equal "0". A
                        // null element becomes an empty string and takes the failure branch.
                        var strErrCode = System.Convert.ToString(arrObjReturn[0]);
                        if (string.Equals(strErrCode, "0"))
                        {
                            // With fewer than three elements strOut is null. A non-string element
                            // makes the cast throw, and the catch below handles it.
                            var strOut = (arrObjReturn.Length >= 3) ? ((string)arrObjReturn[2]) : null;
                            // Parsing waits until the first box is closed. Its errors are caught
                            // inside that callback, and only the exception message is shown.
                            MessageBox.Show("strOut=" + strOut, "TestMix01_X01_MstWeb_Acc_Location_Get got response", MessageBoxButtons.OK, (DialogResult dlgResult) =>
                            {
                                try
                                {
                                    // Parses the reply text and shows the inner error code and the
                                    // data string.
                                    CMyWSData wsdOut = CMyWSData.MyDeSerialize(strOut);
                                    var strShow2 = "wsdOut.ErrCode=" + wsdOut.ErrCode + "\r\nwsdOut.CmData=" + wsdOut.CmData;
                                    MessageBox.Show(strShow2, MessageBoxButtons.OK, null);
                                }
                                catch (Exception exc00)
                                {
                                    StringBuilder bufExc = new StringBuilder();
                                    var strExeInfo = CMyWSUtils.GetExcContents(ref bufExc, exc00);
                                    var strShort = "exc.Message=" + exc00.Message;
                                    MessageBox.Show(strShort, "Process strOut Error", MessageBoxButtons.OK, null);
                                }
                            });
                        }
                        else
                        {
                            MessageBox.Show("strErrCode=" + strErrCode + "\r\nstrUrlFull=" + strUrlFull
                                , "TestMix01_SubTest_MstWeb_Acc_Location_Get failed", MessageBoxButtons.OK, null);
                        }
                    }
                    catch (Exception exc)
                    {
                        // Logs through ExceptionManager first, then shows the message together
                        // with the URL that was called.
                        ExceptionManager.ProcessException(exc, null);
                        MessageBox.Show("Call Error: " + exc.Message + "\r\nstrUrlFull=" + strUrlFull, MessageBoxButtons.OK, null);
                    }
                });
            }
            catch (Exception exc)
            {
                // Covers the thread check, the URL building and the start of the call. The master
                // URL is shown because the full URL may not have been built yet.
                ExceptionManager.ProcessException(exc, null);
                MessageBox.Show("Init for Query error: " + exc.Message + "\r\nstrWsUrl=" + strUrlMaster, MessageBoxButtons.OK, null);
            }
        }
        /// <summary>
        /// objParamInput must be a HomeView, but the cast happens inside the dialog callback. A
        /// wrong type only throws once the user answers.
        /// </summary>
        public static void TestMix02(object objParamInput)
        {
            string strTitle = "Select Environment";
            string strMsg = "\r\n[Yes] Real MasterServer"
                + "\r\n[No] Test MasterServer"
                + "\r\n[Cancel] Debug MasterServer";
            MessageBox.Show(strMsg, strTitle, MessageBoxButtons.YesNoCancel, (DialogResult drResult) =>
            {
                HomeView objHomeView = (HomeView)objParamInput;
                if (drResult == DialogResult.Yes)
                {
                    // Yes sets 0, No sets 1, and Cancel or any other result sets 2.
                    CMyGlobalData.Server_nSwitchEnvironment = 0;
                }
                else if (drResult == DialogResult.No)
                {
                    CMyGlobalData.Server_nSwitchEnvironment = 1;
                }
                else
                {
                    CMyGlobalData.Server_nSwitchEnvironment = 2;
                }
                // Runs before the query below, which reads CMyGlobalData.Server_strMasterServerUrl
                // when it starts.
                CMyGlobalData.Server_DoSwitchEnvironment();
                //=====
                Mst_Location_GetFull_CheckVersionAndPing(objHomeView, () =>
                {
                //=====
                string strMinClientVersionCode2 = CMyGlobalData.Server_strMinClientVersionCode;
                // With no minimum version loaded, the flow stops silently: no login and no
                // message.
                if (string.IsNullOrEmpty(strMinClientVersionCode2))
                {
                    return;
                }
                // The codes are compared part by part between the dots, as numbers where both
                // parts are numeric. For example, "2.10" sorts after "2.9".
                if (HomeView.CompareVersionCode(CMyGlobalData.Client_strVersionCode, strMinClientVersionCode2) < 0)
                {
                    // ShowErr
                    MyShowBox objShowBox = com.melnezo.garvibex.core.client.unity.extensions.Extensions.CreateGameObjectFromPrefab<MyShowBox>("Prefabs\\MyShowBox", true);
                    // The client is below the minimum, so a localized notice is shown and the flow
                    // returns without opening login.
                    string strContents = CMyLanguage.GetMsgWithFormat(CMyLanguage.M114_HomeErr_VersionTooOld);
                    objShowBox.SetData(false, "Inform", strContents);
                    MyPanel.Show(objShowBox, DialogBase.AnimationType.SCALE);
                    return;
                }
                // Reached only when the location data loaded and the client version is at least
                // the minimum.
                objHomeView.OnlineButtonClicked_GotoSceneLogin();
                });
            });
        }
        /// <summary>
        /// Passes no continuation, so it only refreshes the location table and minimum version in
        /// CMyGlobalData.
        /// </summary>
        public static void Mst_Location_GetFull_CheckVersionAndPing(object objParamInput)
        {
            Mst_Location_GetFull_CheckVersionAndPing(objParamInput, null);
        }
        /// <summary>
        /// Uses the same thread hop and signed URL scheme as the single-account query, with a
        /// different clear text. On full success it stores the results in CMyGlobalData and then
        /// runs actOnLoaded.
        /// </summary>
        private static void Mst_Location_GetFull_CheckVersionAndPing(object objParamInput, Action actOnLoaded)
        {
            StringBuilder bufUrl = new StringBuilder(1024);
            string strUrlMaster = CMyGlobalData.Server_strMasterServerUrl;
            try
            {
                if (!UnityThread.IsOnUnityThread())
                {
                    UnityThread.Run(new object(), delegate
                    {
                        Mst_Location_GetFull_CheckVersionAndPing(objParamInput, actOnLoaded);
                    });
                    return;
                }
                //=====
                string strExtString = System.DateTime.Now.ToString("yyyyMMdd.HHmmss.fff")
                    + "|ML_GF";
                // The clear text is only the timestamp and "|ML_GF", with no account name. It is
                // encoded and hashed the same way as in the account query.
                strExtString = strExtString.MyToBase64();
                string strControlNo = CMyEncryptBase.GetSimpleHash(strExtString);
                //=====
                string strUrlFull = StringUtils.Concat(bufUrl, strUrlMaster
                    , "?GwUC=", "iOS"
                    , "&CI=", strControlNo, strExtString);
                CMyWSUtils.CallXWebWithCallBack(strUrlFull, (object[] arrObjReturn) =>
                {
                    HomeView objHomeView = (HomeView)objParamInput;
                    try
                    {
                        // Every failure path below calls the ShowErr helper and returns before
                        // actOnLoaded, so a failed load never leads on to the version check or
                        // login.
                        if (arrObjReturn == null || arrObjReturn.Length <= 0)
                        {
                            Mst_Location_GetFull_CheckVersionAndPing_ShowErr("NullReturn", strUrlFull);
                            return;
                        }
                        // Index 0 is the call-level code. Convert.ToString turns a null element
                        // into an empty string, which fails the comparison.
                        var strErrCode = System.Convert.ToString(arrObjReturn[0]);
                        if (string.Equals(strErrCode, "0"))
                        {
                            string strOut = (arrObjReturn.Length >= 3) ? ((string)arrObjReturn[2]) : null;
                            CMyWSData wsdOut = CMyWSData.MyDeSerialize(strOut);
                            // A second code inside the parsed reply must also be "0". Its value is
                            // shown when it is not.
                            if (!string.Equals(wsdOut.ErrCode, "0"))
                            {
                                Mst_Location_GetFull_CheckVersionAndPing_ShowErr(wsdOut.ErrCode, strUrlFull);
                                return;
                            }
                            // The Result table of the reply is kept as the master location table.
                            var wstLocation = wsdOut.GetTable("Result");
                            //=====
                            bool isOkAndNotExceptionHere = true;
                            // The first field of CmData is taken as the minimum client version.
                            // For example, "1.2.0|5" gives "1.2.0", and a string without '|' is
                            // used whole. A null CmData throws here and ends up in the catch as
                            // "Call Error".
                            string[] arrStrColvalues = wsdOut.CmData.Split('|');
                            if (isOkAndNotExceptionHere)
                            {
                                // Both global fields are assigned before actOnLoaded runs, so the
                                // continuation in TestMix02 reads the new minimum version.
                                CMyGlobalData.Server_wstMstLocations = wstLocation;
                                CMyGlobalData.Server_strMinClientVersionCode = arrStrColvalues[0];
                                string strLog = "Home.OnGetML: Server_strMinClientVersionCode=" + CMyGlobalData.Server_strMinClientVersionCode;
                                LogManager.LogError(strLog);
                                // actOnLoaded runs inside this try, so an exception it throws is
                                // also reported below as "Call Error".
                                if (actOnLoaded != null) actOnLoaded();
                            }
                            return;
                        }
                        // A call-level code other than "0" is shown as it stands.
                        Mst_Location_GetFull_CheckVersionAndPing_ShowErr(strErrCode, strUrlFull);
                    }
                    catch (Exception exc)
                    {
                        ExceptionManager.ProcessException(exc, null);
                        Mst_Location_GetFull_CheckVersionAndPing_ShowErr("Call Error: " + exc.Message, strUrlFull);
                    }
                });
            }
            catch (Exception exc)
            {
                ExceptionManager.ProcessException(exc, null);
                // The master URL is used here because the full URL may not exist when the error
                // happens.
                Mst_Location_GetFull_CheckVersionAndPing_ShowErr("Init for Query error: " + exc.Message, strUrlMaster);
            }
        }
        /// <summary>
        /// Shows a MyShowBox whose text is the query method name followed by "Err:" and the
        /// message, opened with the scale animation.
        /// </summary>
        public static void Mst_Location_GetFull_CheckVersionAndPing_ShowErr(string strMsg, string strWsUrl)
        {
            MyShowBox objShowBox = com.melnezo.garvibex.core.client.unity.extensions.Extensions.CreateGameObjectFromPrefab<MyShowBox>("Prefabs\\MyShowBox", true);
            string strContents = "Mst_Location_GetFull_CheckVersionAndPing\r\nErr:" + strMsg;
            objShowBox.SetData(false, "Inform", strContents);
            MyPanel.Show(objShowBox, DialogBase.AnimationType.SCALE);
        }
        #endregion
    }
}
