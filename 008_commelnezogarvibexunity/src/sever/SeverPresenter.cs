/*
 * Drives the server-selection screen's data: it fetches the server list from the master web
 * service and changes the player's server through a network command, handing each result to
 * SeverView on the Unity thread. GetListSever starts the fetch, which reruns itself on the Unity
 * thread if needed, parses the returned table into entries and passes them to
 * View.OnGetListSeverSuccess. ChangeSever first checks the player's chips against 25000, then
 * sends ChangeSeverCommand; OnChangeSeverResponsed either reports success to the view or shows a
 * failure message with GetErr's label for the error code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using dorlavex.share;
using dorlavex.share.network;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.client.unity;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.common.model;
using com.melnezo.garvibex.unity.sever.command;
using com.melnezo.garvibex.unity.shop.command;
using DraviNex.ClientUnity.CmLib;
using UnityEngine;
using com.melnezo.garvibex.core.client.unity.extensions;

namespace com.melnezo.garvibex.unity.sever
{
    public class SeverPresenter : UICommandPresenter<SeverView>
    {
        public SeverPresenter() : base()
        {
            this._screen = EScreen.SanhServer;
        }

        /// <summary>
        /// Replaced by a new list on every successful fetch; the view copies it rather than keeping
        /// this reference.
        /// </summary>
        private List<ItemData> _ListServers;

        /// <summary>
        /// Set in InitAwake only while still null, so the first presenter to wake keeps it.
        /// </summary>
        public static SeverPresenter Intance
        {
            get;
            set;
        }
        public override void InitAwake(object sceneData)
        {
            if (Intance == null)
            {
                Intance = this;
            }
            base.InitAwake(sceneData);
        }

        public override void Destroy()
        {
            try
            {
                
            }
            catch (System.Exception ex)
            {
                com.melnezo.garvibex.core.share.ExceptionManager.ProcessException(ex, null);
            }
            base.Destroy();
        }
        
        /// <summary>
        /// With 24999 chips the call stops after showing the not-enough-gold message with that
        /// amount; with 25000 or more it sends the command, and the reply arrives in
        /// OnChangeSeverResponsed.
        /// </summary>
        public void ChangeSever(string SeverCode)
        {
            try
            {

                long MyGold = MyProfile.MyTotalChip;
                if (MyGold < 25000)
                {
                    RunOnUnityThread(() =>
                    {
                        string tmpMsg = CMyLanguage.GetMsgWithFormat(CMyLanguage.M201_ServerListErr_NotEnoughGold_P1, MyGold);
                        com.melnezo.garvibex.unity.app.AppView.MyShowTextBox(false, null, tmpMsg);
                    });
                    return;
                }
                ChangeSeverCommand cmd = new ChangeSeverCommand(SeverCode);
                this.CoreNetwork.Execute(cmd, OnChangeSeverResponsed);
                
            }
            catch (System.Exception ex)
            {
                com.melnezo.garvibex.core.share.ExceptionManager.ProcessException(ex, null);
            }
        }

        /// <summary>
        /// Replies whose original command is not a ChangeSeverCommand are ignored. A resultCode of
        /// 0 hands the server code to the view; any other value shows the failure text with
        /// errorCode passed through GetErr.
        /// </summary>
        void OnChangeSeverResponsed(int resultCode, string errorCode, com.melnezo.garvibex.core.client.network.CommandBase originalCommand, IDictionary<short, object> responseData)
        {
            try
            {
                ChangeSeverCommand cmd = originalCommand as ChangeSeverCommand;
                if (cmd == null) return;

                if (resultCode == 0)
                {
                    RunOnUnityThread(() =>
                    {

                        View.OnChangeSeverResponsedSuccess(cmd.SeverCode);
                    });
                    return;
                }
                RunOnUnityThread(() =>
                {
                    com.melnezo.garvibex.unity.app.AppView.MyShowTextBox(false, null, CMyLanguage.GetMsgWithFormat(CMyLanguage.SS05_ServerList_CHANGE_SEVER_FAIL, GetErr(errorCode)));
                });
            }
            catch (System.Exception ex)
            {
                com.melnezo.garvibex.core.share.ExceptionManager.ProcessException(ex, null);
            }
        }
        

        /// <summary>
        /// The list is not returned here; it arrives later through View.OnGetListSeverSuccess.
        /// </summary>
        public void GetListSever()
        {
            try
            {
               QueryMstWeb_Mst_Location_GetFull();
            }
            catch (System.Exception ex)
            {
                com.melnezo.garvibex.core.share.ExceptionManager.ProcessException(ex, null);
            }
        }
        
        private void QueryMstWeb_Mst_Location_GetFull()
        {

            StringBuilder sb2 = new StringBuilder(1024);
            string strUrlMasterSever = CMyGlobalData.Server_strMasterServerUrl;
            try
            {

                // Off the Unity thread, the method schedules itself through UnityThread.Run and
                // returns, so the rest of the body runs only on the Unity thread.
                if (!UnityThread.IsOnUnityThread())
                {
                    UnityThread.Run(new object(), () =>
                    {
                        QueryMstWeb_Mst_Location_GetFull();
                    }, true);
                    return;
                }

                // The timestamp has millisecond precision, so each request carries a different
                // encoded string and hash.
                string strDTime = System.DateTime.Now.ToString("yyyyMMdd.HHmmss.fff")
                                  + "|" + "ML_GF";
                strDTime = strDTime.MyToBase64();
                string strCI = CMyEncryptBase.GetSimpleHash(strDTime);
                // The URL has the shape master-url?GwUC=iOS&CI=<hash><encoded time>: the encoded
                // timestamp follows the hash directly, with no separator or parameter name.
                string strUrlFull = StringUtils.Concat(sb2, strUrlMasterSever, "?GwUC="
                                        , "iOS", "&CI=", strCI, strDTime);

               CMyWSUtils.CallXWebWithCallBack(strUrlFull, (arrObjReturn) =>
                        {
                    try
                    {

                        // A null or empty reply is reported as "NullReturn" together with the full
                        // request URL.
                        if (arrObjReturn == null || arrObjReturn.Length <= 0)
                        {
                            OnQueryMasterServerError("NullReturn", strUrlFull);
                            return;
                        }

                        // Element 0 is the call status and must be exactly "0". On success element
                        // 2 holds the JSON, and a reply with fewer than three elements passes null
                        // to MyDeSerialize; any other status is passed on as the error code.
                        string DataError = Convert.ToString(arrObjReturn[0]);
                        if (String.Equals(DataError, "0"))
                        {
                            string strJson = arrObjReturn.Length >= 3 ? (string)arrObjReturn[2] : null;


                            CMyWSData tmpWSData = CMyWSData.MyDeSerialize(strJson);
                            // The deserialized data carries its own ErrCode, which must also be
                            // "0" before any row is read.
                            if (!String.Equals(tmpWSData.ErrCode, "0"))
                            {
                                OnQueryMasterServerError(tmpWSData.ErrCode, strUrlFull);
                                return;
                            }
                            _ListServers = new List<ItemData>();

                            // One entry is built per row of the "Result" table. DelayTime starts
                            // at 9999, the same value the view's GetDilayTime returns for an
                            // unfinished or failed ping, and is replaced with a measured value
                            // when a group is opened.
                            CMyWSTable dtResult = tmpWSData.GetTable("Result");
                            int iMaxRow = dtResult.Cells.Count;
                            for (int i = 0; i < iMaxRow; i++)
                            {
                                ItemData item = new ItemData();
                                string _LocationCode = Convert.ToString(dtResult.GetCellVal(i, "LocationCode"));
                                string _LocationName = Convert.ToString(dtResult.GetCellVal(i, "LocationName"));
                                string _GroupLocationCode = Convert.ToString(dtResult.GetCellVal(i, "GroupLocationCode"));
                                string _CoreAddr = Convert.ToString(dtResult.GetCellVal(i, "CoreAddr"));
                                string _PingAddr = Convert.ToString(dtResult.GetCellVal(i, "PingAddr"));
                                string _XSysAddr = Convert.ToString(dtResult.GetCellVal(i, "XSysAddr"));
                                string _WSUrl = Convert.ToString(dtResult.GetCellVal(i, "WSUrl"));
                                int _FlagActive = Convert.ToInt32(dtResult.GetCellVal(i, "FlagActive"));
                                item.Set(_LocationCode, _LocationName, _GroupLocationCode, _CoreAddr, _PingAddr, _XSysAddr, _WSUrl, _FlagActive, 9999);
                                _ListServers.Add(item);
                            }
                            RunOnUnityThread(() =>
                              {
                                  View.OnGetListSeverSuccess(_ListServers);
                              });

                            return;
                        }
                        OnQueryMasterServerError(DataError, strUrlFull);
                    }
                    catch (System.Exception ex)
                    {
                        com.melnezo.garvibex.core.share.ExceptionManager.ProcessException(ex, null);
                        OnQueryMasterServerError("Call Error: " + ex.Message, strUrlFull);
                    }
                });
            }
            catch (System.Exception ex)
            {
                com.melnezo.garvibex.core.share.ExceptionManager.ProcessException(ex, null);
                OnQueryMasterServerError("Init for Query error: " + ex.Message, strUrlMasterSever);
            }
        }

        private void OnQueryMasterServerError(string errorCode, string masterseverAdr)
        {
            try
            {
               
            }
            catch (System.Exception ex)
            {
                com.melnezo.garvibex.core.share.ExceptionManager.ProcessException(ex, null);
            }
        }

        /// <summary>
        /// Maps the five known change-server codes to labels and returns any other code unchanged:
        /// "4020" gives "PrcCmd_4020_AccChangeServer_NotEnoughChip", while "9999" gives "9999". The
        /// dictionary is rebuilt on every call, and the ContainsKey check means MyTryGetValue is
        /// only asked for keys that exist.
        /// </summary>
        private string GetErr(string errCode)
        {
            var errorCodes = new Dictionary<string, string>();
            errorCodes["4010"] = "PrcCmd_4010_AccChangeServer";
            errorCodes["4015"] = "PrcCmd_4015_AccChangeServer_AccCacheNotFound";
            errorCodes["4020"] = "PrcCmd_4020_AccChangeServer_NotEnoughChip";
            errorCodes["4025"] = "PrcCmd_4025_AccChangeServer_CallMasterWebFailed";
            errorCodes["4030"] = "PrcCmd_4030_AccChangeServer_CallDestinationXWebFailed";

            if (!errorCodes.ContainsKey(errCode)) return errCode;
            return errorCodes.MyTryGetValue(errCode);
        }
    }


}
