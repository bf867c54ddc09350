/*
 * Drives the shop's buying flows between the view, the server and the store callbacks. Avatar
 * purchases are checked against the profile's chips and sent as a BuyAvatarCommand, and the reply
 * is passed to the view on the Unity thread. Gold purchases arrive as BuyItemGoldEventSignalArgs
 * signals dispatched by Purchaser. A success is sent to the server as a BuyGoldCommand and
 * recorded in Definition's gold queue until the server answers with result 0, when the record is
 * removed. The signal listener is added in InitAwake and removed in Destroy, and each server reply
 * reaches ShopView through RunOnUnityThread.
 */
using com.melnezo.garvibex.core.client;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.app;
using com.melnezo.garvibex.unity.common.model;
using com.melnezo.garvibex.unity.shop.command;
using dorlavex.share;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.unity.common.signal;
using com.melnezo.garvibex.unity.common;
using DraviNex.ClientUnity.CmLib;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.unity.common.command;
using System;
using System.Collections.Generic;
using System.Text;

namespace com.melnezo.garvibex.unity.shop
{
    public class ShopPresenter : UICommandPresenter<ShopView>
    {
        public ShopPresenter()
        {
            // Tags this presenter with the shop screen value of EScreen.
            this._screen = EScreen.CuaHang;
        }

        public override void InitAwake(object sceneData)
        {
            // Removing before adding keeps a single registration even if InitAwake runs more than
            // once on this instance.
            SignalManager.GetSignal<BuyItemGoldEventSignalArgs>().RemoveListener(this.OnBuyItemGoldSuccess);
            SignalManager.GetSignal<BuyItemGoldEventSignalArgs>().AddListener(this.OnBuyItemGoldSuccess);

            base.InitAwake(sceneData);
        }

        public override void Destroy()
        {
            try
            {
                SignalManager.GetSignal<BuyItemGoldEventSignalArgs>().RemoveListener(this.OnBuyItemGoldSuccess);

                // Removes the whole gold signal as well; the try block lets base.Destroy still run
                // if either call throws.
                SignalManager.RemoveSignal<BuyItemGoldEventSignalArgs>();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            base.Destroy();
        }

        public void BuyItemAvatar(ItemData Item)
        {
            try
            {
                // Kiem tra so tien hien co / so tien phai chi tra
                if (Item == null || Item.PriceGold > MyProfile.MyAvailableChip)
                {
                    // A null item also lands here and shows the not-enough-gold message. Example:
                    // a PriceGold of 50000 with 40000 available chips is refused, while equal
                    // amounts pass.
                    AppView.MyShowTextBox(false, CMyLanguage.Cm_Sys_Inform, CMyLanguage.GetMsg(CMyLanguage.SS22_Shop_NotEnough_GOLD));
                    return;
                }

                // The item id is parsed as a number and compared with the current avatar, so
                // buying the avatar already in use is refused before any request is sent.
                if(Item.ItemId.ToInt64() == MyProfile.MyAvatar)
                {
                    AppView.MyShowTextBox(false, CMyLanguage.Cm_Sys_Inform, CMyLanguage.GetMsg(CMyLanguage.SS23_Shop_IS_BOUGHT));
                    return;
                }

                // Cap nhat trang thai cua Nhan Vat
                BuyAvatarCommand _C = new BuyAvatarCommand(Item.ItemId);
                // OnBuyItemResponsed receives the reply and hands it to the view through
                // RunOnUnityThread.
                CoreNetwork.Execute<BuyAvatarCommand>(_C, this.OnBuyItemResponsed);

            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        private void OnBuyItemResponsed(int resultCode, string errorCode, CommandBase originalCommand, IDictionary<short, object> responseData)
        {
            try
            {
                BuyAvatarCommand Command = originalCommand as BuyAvatarCommand;
                // Replies for other command types are ignored.
                if (Command == null)
                    return;

                this.RunOnUnityThread(() =>
                {
                    this.View.OnBuyItemResponsed(Command.ItemID, resultCode, errorCode);
                });
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        private void OnBuyItemGoldSuccess(BuyItemGoldEventSignalArgs[] args)
        {
            // Only the first element of the signal array is read; a missing array, element or
            // ItemId drops the event.
            if (args == null || args.Length <= 0 || args[0] == null || args[0].ItemId == null)
                return;
            if (args[0].IsSuccess)
                SendBuyItemGold(args[0].ItemId, args[0].IAP_TransactionInfo);
            else {
                this.RunOnUnityThread(() =>
                {
                    // FailReason carries the store's PurchaseFailureReason, shown here as its enum
                    // name.
                    this.View.OnBuyItemGoldResponsedFalse(args[0].ItemId, args[0].FailReason.ToString());
                });
            }
        }

        /// <summary>
        /// Gui tin BuyItemGold len server
        /// </summary>
        public void SendBuyItemGold(string ItemId, string IAP_TransactionInfo)
        {
            try
            {
                if (string.IsNullOrEmpty(ItemId))
                    return;
                StringBuilder sb = new StringBuilder();
                
                // The server transaction id is derived from the account code and name, and the
                // audit info from that id and the item.
                string TransactionID = Definition.GetTransactionID(MyProfile.MyAccountCode, MyProfile.MyAccountName);
                string AuditInfo = Definition.GetIAPAuditInfo(ref sb, TransactionID, ItemId);

                BuyGoldCommand _C = new BuyGoldCommand(TransactionID, ItemId, AuditInfo, IAP_TransactionInfo);
                // OnBuyItemGoldResponsed handles the server's reply.
                CoreNetwork.Execute<BuyGoldCommand>(_C, this.OnBuyItemGoldResponsed);

                // Blocks the calling thread for 4 seconds before the record is queued.
                System.Threading.Thread.Sleep(4000);
                this.RunOnUnityThread(() =>
                {
                    // The record joins four fields with "$". For item iap.usd.5 it reads
                    // TransactionID$iap.usd.5$AuditInfo$IAP_TransactionInfo.
                    // OnBuyItemGoldResponsed rebuilds the same string from the command's fields to
                    // remove it, so both formats must stay identical.
                    var item = TransactionID + "$" + ItemId + "$" + AuditInfo + "$" + IAP_TransactionInfo;
                    Definition.AddQueueItemGold(item);
                });
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        private void OnBuyItemGoldResponsed(int resultCode, string errorCode, CommandBase originalCommand, IDictionary<short, object> responseData)
        {
            try
            {
                BuyGoldCommand Command = originalCommand as BuyGoldCommand;
                if (Command == null)
                    return;

                // Only result code 0 counts as success; the queued record is then removed and the
                // view refreshes the gold label.
                if (resultCode == 0)
                {
                    this.RunOnUnityThread(() =>
                    {
                        var item = Command.TransactionCode
                            + "$" + Command.ItemID + "$"
                            + Command.AuditInfo + "$" + Command.IAP_TransactionInfo;
                        Definition.RemoveQueueItemGold(item);

                        this.View.OnBuyItemGoldResponsedSuccess(Command.ItemID);
                    });
                }
                else
                {
                    // On any other code the record stays queued and the view shows errorCode.
                    this.RunOnUnityThread(() =>
                    {
                        this.View.OnBuyItemGoldResponsedFalse(Command.ItemID, errorCode);
                    });
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
    }
}
