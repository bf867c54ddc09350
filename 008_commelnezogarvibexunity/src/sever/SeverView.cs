/*
 * Runs the server-selection screen: it toggles between a group map and a server list, fills the
 * list from the presenter's data and turns a row click into a confirmed server change. On reveal
 * it asks SeverPresenter for the full list, which comes back in OnGetListSeverSuccess and is
 * stored. Choosing a group filters that list, pings each server and adds one row per match under
 * GridContain. A row click arrives through the ChageSeverClickEventSignalArgs signal and raises a
 * confirmation box; confirming calls Presenter.ChangeSever, and a successful change quits the
 * application.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.melnezo.garvibex.core.client.unity.extensions;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.core.client.unity;
using com.melnezo.garvibex.unity.app;
using UnityEngine;
using com.melnezo.garvibex.unity.common.model;
using com.melnezo.garvibex.unity.common;
using DraviNex.ClientUnity.CmLib;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.unity.widgets.dialog;
using com.melnezo.garvibex.unity.widgets;
using System.Threading;
using com.melnezo.garvibex.unity.shop;
using com.melnezo.garvibex.unity.shop.command;
using com.melnezo.garvibex.core.client;
using BaseView = com.melnezo.garvibex.unity.common.model.UICommandView<com.melnezo.garvibex.unity.sever.SeverPresenter>;
using com.melnezo.garvibex.unity.sever.command;

// Define alias
using Extensions = com.melnezo.garvibex.core.client.unity.extensions.Extensions;

namespace com.melnezo.garvibex.unity.sever
{
    public class SeverView : UICommandView<SeverPresenter>
    {

        public GameObject BodyListSever;
        public GameObject BodyMap;
        public GameObject SeverItemTemplate;
        public GameObject GridContain;
        public SeverGroupItemTemplate[] GroubItems;
        /// <summary>
        /// Static, so it is shared by every instance; it is set from the scene data in InitAwake
        /// and read by OnBackButtonClicked to return to the previous scene.
        /// </summary>
        private static SeverData _SeverData;
        /// <summary>
        /// Flips on every Show call: false while the map is visible, true while the server list is
        /// visible.
        /// </summary>
        private bool _listShow;
        private List<ItemData> _ListSevser;
        
        public static SeverView Intance
        {
            get;
            set;
        }


        protected override void InitAwake(object sceneData)
        {
            try
            {
                Intance = this;
                _SeverData = sceneData as SeverData;
                // Removing before adding keeps OnItemClicked registered once, even if the view
                // wakes again while the same signal still exists.
                SignalManager.GetSignal<ChageSeverClickEventSignalArgs>().RemoveListener(OnItemClicked);
                SignalManager.GetSignal<ChageSeverClickEventSignalArgs>().AddListener(OnItemClicked);
                NGUITools.SetActive(GridContain, false);
                // Setting true and then calling Show shows the map, hides the list and leaves the
                // flag false.
                _listShow = true;
                Show();
                base.InitAwake(sceneData);
            }
            catch (System.Exception ex)
            {
                com.melnezo.garvibex.core.share.ExceptionManager.ProcessException(ex, null);
            }
        }

        protected override void OnRevealed(object sceneData)
        {
            base.OnRevealed(sceneData);
            Presenter.GetListSever();
            try
            {
                // Each group button is marked active when its GroupID equals the group the player
                // logged in to.
                foreach (var item in GroubItems)
                {
                    item.SetData(item.GroupID.Equals(CMyGlobalData.LoginOk_ServerGroupCode));
                }
            }
            catch (System.Exception ex)
            {
                com.melnezo.garvibex.core.share.ExceptionManager.ProcessException(ex, null);
            }
        }

        protected override void Destroy()
        {
            try
            {
                SignalManager.GetSignal<ChageSeverClickEventSignalArgs>().RemoveListener(OnItemClicked);
                SignalManager.RemoveSignal<ChageSeverClickEventSignalArgs>();
            }
            catch (System.Exception ex)
            {
                com.melnezo.garvibex.core.share.ExceptionManager.ProcessException(ex, null);
            }
            base.Destroy();
        }

        /// <summary>
        /// The click is ignored when AppView.HasClick refuses it or when the payload has no entry.
        /// Only a dialog result of 3 goes on to ChangeSever with the clicked entry's code; the text
        /// shows "25K", matching the presenter's 25000-chip check.
        /// </summary>
        private void OnItemClicked(ChageSeverClickEventSignalArgs[] args)
        {
            try
            {
                if (!AppView.HasClick()) return;

                if (args == null || args.Length <= 0 || args[0] == null)
                {
                    return;
                }
                if (args[0].Itemdata == null)
                {
                    return;
                }
               
                MyShowBox gui = Extensions.CreateGameObjectFromPrefab<MyShowBox>(@"Prefabs\MyShowBox", true);
                gui.SetData(true
                    , CMyLanguage.Cm_Sys_Inform
                    , CMyLanguage.GetMsgWithFormat(CMyLanguage.SS03_ServerList_INFORM_CHANGE_SEVER, "25K")
                    , true);

                MyPanel.Show(gui, DialogBase.AnimationType.SCALE, (r, d) =>
                {
                    try
                    {
                        if (r == 3)
                        {
                            Presenter.ChangeSever(args[0].Itemdata.SeverCode);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        com.melnezo.garvibex.core.share.ExceptionManager.ProcessException(ex, null);
                    }
                });
                
            }
            catch (System.Exception ex)
            {
                com.melnezo.garvibex.core.share.ExceptionManager.ProcessException(ex, null);
            }
        }
        public void OnChangeSeverResponsedSuccess(string SeverCode)
        {
            Application.Quit();
        }
        /// <summary>
        /// A null list leaves the previously stored list in place; otherwise a copy is kept, so
        /// replacing the presenter's list does not affect it.
        /// </summary>
        public void OnGetListSeverSuccess(List<ItemData> listItem)
        {
            if (listItem == null) {
                return;
            }
            _ListSevser = new List<ItemData>(listItem);
        }

        /// <summary>
        /// Old rows are cleared first, so an empty group leaves the grid empty and hidden while the
        /// map stays up. For each match the index counts from 1, and the pinged delay is written
        /// into the stored entry. The template object itself is filled before NGUITools.AddChild
        /// instantiates a copy under GridContain, so each row keeps the values set just before it
        /// was added. Show then switches from the map to the list.
        /// </summary>
        public void ItemGroupClicked(string groupID)
        {
            try
            {
                if (!AppView.HasClick()) return;
                DesTroyAllItem();
                int Index = 0;
                List<ItemData> ListItem = GetSeverByGroupID(groupID);
                if (ListItem == null || ListItem.Count <= 0)
                {
                    return;
                }
                string mySeverCode = CMyGlobalData.LoginOk_ServerCode;
                foreach (ItemData data in ListItem)
                {
                    Index++;
                    bool mysever = String.Equals(data.SeverCode, mySeverCode);
                    GameObject obj = SeverItemTemplate;
                    data.SetDelayTime(GetDilayTime(data.PingAddr));
                    obj.GetComponent<SeverItemTemplate>().SetData(data, Index, mysever);
                    NGUITools.AddChild(GridContain, obj);
                }
                NGUITools.SetActive(GridContain,true);
                Show();
            }
            catch (System.Exception ex)
            {
                com.melnezo.garvibex.core.share.ExceptionManager.ProcessException(ex, null);
            }
        }

        /// <summary>
        /// With the list visible this returns to the map; with the map visible it leaves for the
        /// scene stored in _SeverData and passes its object along.
        /// </summary>
        public void OnBackButtonClicked()
        {
            if (_listShow)
            {
            
                Show();
            }
            else
            {
                SceneManagerUtils.GotoScene(_SeverData.PreviousScens, true, true, _SeverData.Obj);
            }
        }

        public void OnViewListClicked()
        {
            Show();
        }

        /// <summary>
        /// Returns an empty list when nothing has been loaded; otherwise it returns the entries
        /// whose GroupID exactly equals groupID, in stored order.
        /// </summary>
        private List<ItemData> GetSeverByGroupID(string groupID)
        {
            List<ItemData> Listdata = new List<ItemData>();
            if (_ListSevser == null || _ListSevser.Count <= 0)
            {
                return Listdata;
            }
            foreach (ItemData data in _ListSevser)
            {
                if (data.GroupID.Equals(groupID))
                {
                    Listdata.Add(data);
                }
            }
            return Listdata;
        }

        /// <summary>
        /// Starts a Unity Ping, blocks the calling thread for 450 ms and returns the ping time if
        /// it has finished by then; an unfinished ping or an exception gives 9999. It is called
        /// once per server, so a group of four waits about 1.8 seconds.
        /// </summary>
        private int GetDilayTime(string ip)
        {
            try
            {
                Ping p = new Ping(ip);
                Thread.Sleep(450);
                if (p.isDone)
                {
                    return p.time;
                }
                return 9999;

            }
            catch (System.Exception ex)
            {
                com.melnezo.garvibex.core.share.ExceptionManager.ProcessException(ex, null);
                return 9999;
            }
        }

        void Show()
        {
            BodyMap.SetActive(_listShow);
            BodyListSever.SetActive(!_listShow);
            _listShow = !_listShow;
        }

        /// <summary>
        /// Children are taken from the last index down; after the loop the grid stays hidden until
        /// ItemGroupClicked fills it and shows it again.
        /// </summary>
        private void DesTroyAllItem()
        {
            int childs = GridContain.transform.childCount;
            for (int i = childs - 1; i >= 0; i--)
            {
                    UnityEngine.Object.Destroy(GridContain.transform.GetChild(i).gameObject);
            }
            NGUITools.SetActive(GridContain, false);
            GridContain.GetComponent<MyUIGrid>().enabled = true;
        }
    }
    /// <summary>
    /// Payload of the row-click signal, sent by SeverItemTemplate.OnClicked and read by
    /// OnItemClicked.
    /// </summary>
    public class ChageSeverClickEventSignalArgs
    {
        public ItemData Itemdata;
    }
}
