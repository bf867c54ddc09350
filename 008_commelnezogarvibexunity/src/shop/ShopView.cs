/*
 * Shows the shop screen with two tabs, one for buying gold and one for buying character avatars,
 * and animates the selected character. Item clicks arrive as ItemClickEventSignalArgs. Ids
 * starting with "iap" start a real-money purchase, through a browser page on PC or Purchaser
 * otherwise. Any other id picks the character to preview and to buy through ShopPresenter. A
 * repeating 150 ms UnityTimer drives AnimateCharacter, which also refreshes the gold label, and
 * presenter callbacks report purchase results in message boxes. The item catalogue is rebuilt on
 * each reveal, and the scene data given at start decides where the back button returns.
 */
using com.melnezo.garvibex.core.client;
using com.melnezo.garvibex.core.client.unity;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.client.collections.generic;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.core.share.thread;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.common.model;
using dorlavex.share;
using UnityEngine;
using Extensions = com.melnezo.garvibex.core.share.extensions.Extensions;

using DraviNex.ClientUnity.CmLib;
using System;
using System.Collections.Generic;
using System.Text;
using com.melnezo.garvibex.unity.app;

namespace com.melnezo.garvibex.unity.shop
{
    public class ShopView : UICommandView<ShopPresenter>
    {
        public UILabel GoldLabel;
        public UISprite Character;
        public GameObject CharacterWidget;
        public GameObject GoldWidget;
        public UISprite btnCharacter;
        public UISprite btnGold;

        /// <summary>
        /// Static time of the last gold label refresh, shared by every ShopView instance; starting
        /// far in the past makes the first timer tick refresh at once.
        /// </summary>
        private static DateTime QuabeBex_GoldLabelTextRefresh_dtime = new DateTime(2000, 1, 1);

        /// <summary>
        /// Id of the character picked in the item list; AnimateCharacter parses it as a number, and
        /// OnBuyAvatarButtonClicked looks it up in the catalogue.
        /// </summary>
        public string CharacterID;

        private UnityTimer _timerCharacterAnimation;
        private ECharacterState _currentCharacterState = ECharacterState.IDLE;
        private ECharacterState _defaultCharacterState = ECharacterState.IDLE;
        /// <summary>
        /// State requested by ChangeCharacterState and consumed by AnimateCharacter, which resets
        /// it to NONE once applied.
        /// </summary>
        private ECharacterState _nextCharacterState;
        /// <summary>
        /// Sprite names of the current animation; when it yields no name, AnimateCharacter loads
        /// the list for the next state.
        /// </summary>
        private MyLinkList<string> _currentCharacterSprites;

        /// <summary>
        /// Catalogue keyed by item id, filled by BuildItem on each reveal.
        /// </summary>
        private Dictionary<string, ItemData> _dicItemItem;

        /// <summary>
        /// Used on the button of the tab currently shown, while _colorNormal is used on the other
        /// tab.
        /// </summary>
        private static Color _colorDisabled = new Color(0.965f, 0.550f, 0.105f, 1);
        private static Color _colorNormal = new Color(0.2f, 0.157f, 0.173f, 0.68f);

        private EGameType _gametype = EGameType.POLYLINE;

        /// <summary>
        /// Static, so the last ShopData received by any instance decides where the back button
        /// goes.
        /// </summary>
        private static ShopData _ShopData;

        public ShopView() { }

        protected override void InitAwake(object sceneData)
        {
            try
            {
                // The back button needs this to be a ShopData; any other scene data leaves it
                // null.
                _ShopData = sceneData as ShopData;

                // Removing before adding keeps one registration if InitAwake runs again.
                SignalManager.GetSignal<ItemClickEventSignalArgs>().RemoveListener(this.OnItemClicked);
                SignalManager.GetSignal<ItemClickEventSignalArgs>().AddListener(this.OnItemClicked);

                base.InitAwake(sceneData);
                // After the base setup, starts the walk animation and the timer and selects the
                // gold tab.
                this.InitStart();
            }
            catch (System.Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        protected override void OnRevealed(object sceneData)
        {
            base.OnRevealed(sceneData);
            try
            {
                // The label shows MyTotalChip, while ShopPresenter checks avatar prices against
                // MyAvailableChip.
                this.GoldLabel.text = Definition.FormatMoney(this.Presenter.MyProfile.MyTotalChip);
                BuildItem();
            }
            catch (System.Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        protected override void Destroy()
        {
            try
            {
                SignalManager.GetSignal<ItemClickEventSignalArgs>().RemoveListener(this.OnItemClicked);
                SignalManager.RemoveSignal<ItemClickEventSignalArgs>();
                // Cancels the repeating animation timer so AnimateCharacter stops running for this
                // view.
                if (_timerCharacterAnimation != null)
                {
                    _timerCharacterAnimation.Cancel(true);
                }
                _timerCharacterAnimation = null;
            }
            catch (System.Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            base.Destroy();
        }

        protected void InitStart()
        {
            try
            {
                //Dat animation cho nv la walk khi moi vao
                this.ChangeCharacterState(ECharacterState.WALK);
                
                // The timer is created once and reused; Repeat calls AnimateCharacter every 150
                // ms.
                if (this._timerCharacterAnimation == null)
                    this._timerCharacterAnimation = new UnityTimer("Character-Animation_Timer");
                this._timerCharacterAnimation.Repeat(150, this.AnimateCharacter);
                // The gold tab starts selected: its button takes the highlight colour and only the
                // gold widget is shown.
                this.btnCharacter.color = ShopView._colorNormal;
                this.btnGold.color = ShopView._colorDisabled;
                this.CharacterWidget.SetActive(false);
                this.GoldWidget.SetActive(true);

            }
            catch (System.Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        private void OnItemClicked(ItemClickEventSignalArgs[] args)
        {
            try
            {
                // AppView.HasClick gates the handler; when it returns false the click is ignored.
                if (!AppView.HasClick()) return;
                if (args == null || args.Length <= 0 || args[0] == null)
                    return;
                if (args[0].Itemdata == null)
                    return;
                var Itemid = args[0].Itemdata.ItemId;
                // Ids with the "iap" prefix are real-money gold packs, matching Purchaser's
                // listItem ids such as "iap.usd.1".
                if (Itemid.StartsWith("iap"))
                {
                    // On PC the purchase goes through a web page; elsewhere Purchaser.Instance
                    // must already be set by its Awake.
                    if (CMyGlobalData.Client_PlatForm_bIsPC)
                    {
                        this.CallWebBuyGold(Itemid);
                    }
                    else {
                        Purchaser.Instance.BuyItem(Itemid);
                    }
                }
                else {
                    ItemData Item = args[0].Itemdata;
                    // Any other item only selects the character. AnimateCharacter reads the new id
                    // when the current sprite list runs out, and buying waits for
                    // OnBuyAvatarButtonClicked.
                    this.CharacterID = Item.ItemId;
                }
            }
            catch (System.Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public void OnBuyAvatarButtonClicked()
        {
            try
            {
                // Looks up the selected character; an unknown or unset id does nothing.
                ItemData Item = this.GetItemInfo(CharacterID);
                if (Item == null)
                    return;

                base.Presenter.BuyItemAvatar(Item);
            }
            catch (System.Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public void OnShowBuyCharacter()
        {
            // Switches to the avatar tab by swapping widget visibility and the two button colours.
            this.CharacterWidget.SetActive(true);
            this.GoldWidget.SetActive(false);
            this.btnCharacter.color = ShopView._colorDisabled;
            this.btnGold.color = ShopView._colorNormal;
        }
        public void OnShowBuyGold()
        {
            // Reverses OnShowBuyCharacter, giving the same layout InitStart sets.
            this.CharacterWidget.SetActive(false);
            this.GoldWidget.SetActive(true);
            this.btnCharacter.color = ShopView._colorNormal;
            this.btnGold.color = ShopView._colorDisabled;
        }
        public void OnBackButtonClicked()
        {
            // Returns to the scene named in the stored ShopData, handing back its stored object.
            SceneManagerUtils.GotoScene(_ShopData.PreviousScens, true, true, _ShopData.Obj);
        }

        public void OnBuyItemResponsed(string ItemId, int result, string errorCode)
        {
            // Result 0 means the avatar purchase succeeded and the label is refreshed; any other
            // result shows errorCode in the failure message.
            if (result == 0)
            {
                AppView.MyShowTextBox(false, CMyLanguage.Cm_Sys_Inform, CMyLanguage.GetMsg(CMyLanguage.SS24_Shop_BUY_SUCCESS));
                this.GoldLabel.text = Definition.FormatMoney(this.Presenter.MyProfile.MyTotalChip);
            }
            else
            {
                AppView.MyShowTextBox(false, CMyLanguage.Cm_Sys_Inform, CMyLanguage.GetMsgWithFormat(CMyLanguage.SS25_Shop_BUY_FAILED, errorCode));
            }
        }

        public void OnBuyItemGoldResponsedSuccess(string ItemId)
        {
            this.GoldLabel.text = Definition.FormatMoney(this.Presenter.MyProfile.MyTotalChip);
            ItemData Item = _dicItemItem.MyTryGetValue(ItemId);
            // The success message shows the pack's gold amount read from the catalogue's ByGold,
            // so the id must be present in _dicItemItem.
            AppView.MyShowTextBox(false, CMyLanguage.Cm_Sys_Inform, CMyLanguage.GetMsgWithFormat(CMyLanguage.SS26_Shop_BUY_GOLD_SUCCESS, Definition.FormatMoney(GetItemInfo(ItemId).ByGold)));
        }
        public void OnBuyItemGoldResponsedFalse(string ItemId, string Reason)
        {
            ItemData Item = _dicItemItem.MyTryGetValue(ItemId);
            // The failure message shows the raw item id and the reason text.
            AppView.MyShowTextBox(false, CMyLanguage.Cm_Sys_Inform, CMyLanguage.GetMsgWithFormat(CMyLanguage.SS27_Shop_BUY_GOLD_FAILED, ItemId, Reason));
        }

        /// <summary>
        /// Thay doi trang thai cua nhan vat
        /// </summary>
        private void ChangeCharacterState(ECharacterState state)
        {
            // A DEAD character leaves that state only for IDLE; other requests are dropped.
            if (this._currentCharacterState == ECharacterState.DEAD && state != ECharacterState.IDLE)
                return;
            // IDLE and WALK also become the default that loops once a requested animation
            // finishes.
            if (state == ECharacterState.IDLE || state == ECharacterState.WALK)
                this._defaultCharacterState = state;

            this._nextCharacterState = state;
        }
        /// <summary>
        /// Nhan vat animation mac dinh
        /// </summary>
        private void AnimateCharacter(MyCancellationToken token)
        {
            try
            {
                // Refreshes the gold label at most once per 1500 ms, though this method runs every
                // 150 ms; errors here are swallowed so the animation step below still runs.
                if ((System.DateTime.Now - QuabeBex_GoldLabelTextRefresh_dtime).TotalMilliseconds >= 1500)
                {
                    QuabeBex_GoldLabelTextRefresh_dtime = System.DateTime.Now;
                    this.GoldLabel.text = Definition.FormatMoney(this.Presenter.MyProfile.MyTotalChip);    
                }                
            }
            catch
            { }

            try
            {
                string CSpriteName = (_currentCharacterSprites == null) ? null : _currentCharacterSprites.PeekHead();

                // No sprite name means the current list has run out or none was loaded yet, so the
                // next animation is picked.
                if (string.IsNullOrEmpty(CSpriteName))
                {
                    // A finished DEAD animation with nothing requested keeps its last sprite on
                    // screen.
                    if (this._currentCharacterState == ECharacterState.DEAD && this._nextCharacterState == ECharacterState.NONE)
                        return;

                    // A pending request wins over the default. For example, after WALK is
                    // requested at start, the WALK list is loaded and WALK becomes both current
                    // and default.
                    ECharacterState TmpState = this._nextCharacterState == ECharacterState.NONE ? this._defaultCharacterState : this._nextCharacterState;
                    this._nextCharacterState = ECharacterState.NONE;
                    // Sprite names come from CharacterManager for the chosen state and the numeric
                    // CharacterID.
                    _currentCharacterSprites = CharacterManager.GetCharacterSpriteNames(TmpState, this.CharacterID.ToInt64());
                    CSpriteName = this._currentCharacterSprites.PeekHead();
                    this._currentCharacterState = TmpState;
                }
                this.Character.spriteName = CSpriteName;
            }
            catch (System.Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }

        }

        private ItemData GetItemInfo(string ID)
        {
            try
            {
                // A null id returns null without touching the dictionary; failures are reported
                // and also return null.
                if (ID == null)
                    return null;
                return _dicItemItem.MyTryGetValue(ID);
            }
            catch (System.Exception ex)
            {
                ExceptionManager.ProcessException(ex);
                return null;
            }
        }

        private void BuildItem()
        {
            // A fresh dictionary is made on each call, so every reveal rebuilds the catalogue.
            _dicItemItem = new Dictionary<string, ItemData>();

            //Item Hang Hoa
            ItemData HangHoa_Ca = new ItemData().Set("10000", 10000, 0);
            ItemData HangHoa_Tom = new ItemData().Set("10001", 50000, 0);
            ItemData HangHoa_HaoVu = new ItemData().Set("10002", 50000, 0);

            // These four ids match the consumables Purchaser registers with the store; the three
            // entries above are character items with ids 10000 to 10002.
            ItemData HangHoa_ChayTien1 = new ItemData().Set("iap.usd.1",0,40000);
            ItemData HangHoa_ChayTien2 = new ItemData().Set("iap.usd.2", 0, 85000);
            ItemData HangHoa_ChayTien3 = new ItemData().Set("iap.usd.5", 0, 240000);
            ItemData HangHoa_ChayTien4 = new ItemData().Set("iap.usd.10", 0, 500000);

            _dicItemItem[HangHoa_Ca.ItemId] = HangHoa_Ca;
            _dicItemItem[HangHoa_Tom.ItemId] = HangHoa_Tom;
            _dicItemItem[HangHoa_HaoVu.ItemId] = HangHoa_HaoVu;

            _dicItemItem[HangHoa_ChayTien1.ItemId] = HangHoa_ChayTien1;
            _dicItemItem[HangHoa_ChayTien2.ItemId] = HangHoa_ChayTien2;
            _dicItemItem[HangHoa_ChayTien3.ItemId] = HangHoa_ChayTien3;
            _dicItemItem[HangHoa_ChayTien4.ItemId] = HangHoa_ChayTien4;
        }

        /// <summary>
        /// Bat ProcessStart de goi scene LogIn browser mua chip
        /// </summary>
        /// <param name="strItemId">Id item gold muon mua</param>
        private void CallWebBuyGold(string strItemId)
        {
            StringBuilder sb = new StringBuilder(1 * 1024);
            // Joins the account code, account name, item id, operating system, server code and
            // server web service URL with "|" in this order. The result is Base64-encoded and sent
            // as the CI query parameter of the payment page opened in the browser.
            string encoding1 = string.Concat(
                     CMyGlobalData.LoginOk_AccCode
                , "|", CMyGlobalData.LoginOk_AccName
                , "|", strItemId
                , "|", SystemInfo.operatingSystem
                , "|", CMyGlobalData.LoginOk_ServerCode
                , "|", CMyGlobalData.LoginOk_ServerWSUrl
                );
            string url = string.Concat("https://payment.example/Paypal", "?CI=", encoding1.MyToBase64());
            Device.OpenWebsite(url);
        }
    }

    /// <summary>
    /// Payload of item-click signals in the shop; a class of the same name in the top namespace
    /// wraps that namespace's ItemData.
    /// </summary>
    public class ItemClickEventSignalArgs
    {
        public ItemData Itemdata;
    }
}
