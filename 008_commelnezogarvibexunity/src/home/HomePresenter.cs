/*
 * Presenter for the Home screen that sends the client version to the master server and sets a
 * global flag when the reply reports success. VerifyVersion calls the query method, which re-posts
 * itself to the Unity thread if needed. That method builds a timestamped version string,
 * Base64-encodes it with MyToBase64, prefixes its GetSimpleHash result and sends it through
 * CallXWebWithCallBack. The callback sets CMyGlobalData.Client_bIsIgnoreVerifyVersion only when
 * both the outer return code and the deserialized ErrCode are "0".
 */
using dorlavex.share;
using dorlavex.share.network;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.common.model;
using com.melnezo.garvibex.unity.common.signal;
using System;
using System.Text;
using DraviNex.ClientUnity.CmLib;
using UnityEngine;

namespace com.melnezo.garvibex.unity.home
{
    public class HomePresenter : UICommandPresenter<HomeView>
    {
        public HomePresenter()
        {
            _screen = EScreen.Home;
        }
        public void VerifyVersion()
        {
            try
            {
                QueryMasterServer_SysiOS_VerifyVersion();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        void QueryMasterServer_SysiOS_VerifyVersion()
        {
            try
            {
                if (!UnityThread.IsOnUnityThread())
                {
                    UnityThread.Run(new object(), () => { QueryMasterServer_SysiOS_VerifyVersion(); }, true);
                    return;
                }
                string strMasterServer = CMyGlobalData.Server_strMasterServerUrl;
                string sVersion = Definition.CLIENT_VERSION;
                StringBuilder sb = new StringBuilder(1024);
                string strDevice = "iOS";
                // The content is local time in yyyyMMdd.HHmmss.fff form, then |S_VV|, then
                // CLIENT_VERSION, so each request string differs by its timestamp.
                string strContent = DateTime.Now.ToString("yyyyMMdd.HHmmss.fff") + "|S_VV|" + sVersion;
                strContent = CMyCommonBaseExtension.MyToBase64(strContent);
                string strContentHashResult = CMyEncryptBase.GetSimpleHash(strContent);
                // The hash and the encoded content are joined with no separator inside the CI
                // parameter.
                string strFinalUrlParam = string.Concat(strMasterServer, "?GwUC=", strDevice, "&CI=", strContentHashResult, strContent).ToString();
                CMyWSUtils.CallXWebWithCallBack(strFinalUrlParam, (object[] arrObjReturn) =>
                {
                    try
                    {
                        // An empty or missing reply returns without touching the flag.
                        if (arrObjReturn == null || arrObjReturn.Length <= 0) return;
                        var strReturnCode = Convert.ToString(arrObjReturn[0]);
                        if (string.Equals(strReturnCode, "0"))
                        {
                            // The payload is the third element; a reply shorter than three
                            // elements passes null to MyDeSerialize.
                            string strContentReturn = arrObjReturn.Length < 3 ? null : (string)arrObjReturn[2];
                            var objBase = CMyWSData.MyDeSerialize(strContentReturn);
                            if (!string.Equals(objBase.ErrCode, "0")) return;
                            // Set only on success; a failed or error reply never resets it to
                            // false.
                            CMyGlobalData.Client_bIsIgnoreVerifyVersion = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionManager.ProcessException(ex);
                    }
                }
                );

            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
    }
}
