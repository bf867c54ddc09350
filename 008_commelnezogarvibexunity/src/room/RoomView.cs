/*
 * Drives the room-list screen. When revealed, it shows a bonus notice, asks the presenter for
 * rooms, fills the profile labels and avatar, and starts a 150 ms timer that steps the character
 * sprite. Room strings come back through OnGetRoomResponsedSuccess, are parsed into RoomData, kept
 * in _dicRoom by id and added to the grid as copies of RoomTemplate. Button handlers either move
 * to another scene or call the presenter. The change-password panel swaps with MainContainer, and
 * its three fields must pass emptiness, pattern and match checks before the presenter is called.
 * Destroy cancels the animation timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.melnezo.garvibex.core.client.collections.generic;
using com.melnezo.garvibex.core.client.unity;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.core.share.thread;
using dorlavex.share;
using com.melnezo.garvibex.unity.app;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.common.command;
using com.melnezo.garvibex.unity.common.data;
using com.melnezo.garvibex.unity.common.model;
using com.melnezo.garvibex.unity.shop;
using com.melnezo.garvibex.unity.sever;
using com.melnezo.garvibex.unity.top;
using com.melnezo.garvibex.unity.widgets;
using com.melnezo.garvibex.unity.widgets.dialog;
using com.melnezo.garvibex.unity.widgets.input;
using com.melnezo.garvibex.unity.widgets.tooltip;
using Newtonsoft.Json;
using UnityEngine;

//============================================================================================================
// MAIN CLASS
//============================================================================================================
namespace com.melnezo.garvibex.unity.room
{
    public class RoomView : UICommandView<RoomPresenter>
    {
        public GameObject MainContainer;
        public GameObject ChangePassContainer;
        public GameObject RoomTemplate;
        public GameObject GridContain;
        
        public UILabel AccountNameLabel;
        public UILabel LevelLabel;
        public UILabel ExperienceLabel;
        public UILabel GoldLabel;
        public UILabel Title;
        public MyProgressBar Blood;
        public UISprite Character;
        public TextureWidget AvatarTexture;
        /// <summary>
        /// Avatar id from the profile, used both for the avatar URL and for looking up character
        /// sprite names in AnimateCharacter.
        /// </summary>
        long CharacterID;

        public GameObject txtOldPass;
        public GameObject txtNewPass;
        public GameObject txtConfirmPass;


        /// <summary>
        /// State whose sprites are playing now; AnimateCharacter changes it only when the current
        /// sprite list yields no name.
        /// </summary>
        private ECharacterState _currentCharacterState = ECharacterState.IDLE;
        /// <summary>
        /// State to fall back to when no change is pending; ChangeCharacterState only ever stores
        /// IDLE or WALK here.
        /// </summary>
        private ECharacterState _defaultCharacterState = ECharacterState.IDLE;
        /// <summary>
        /// Pending state set by ChangeCharacterState; AnimateCharacter consumes it and writes NONE
        /// back.
        /// </summary>
        private ECharacterState _nextCharacterState;
        private UnityTimer _timerCharacterAnimation;

        /// <summary>
        /// Sprite names for the current state; null until the first timer tick loads a list.
        /// </summary>
        private MyLinkList<string> _currentCharacterSprites;
        /// <summary>
        /// Game type stamped onto every RoomData parsed in OnGetRoomResponsedSuccess; nothing in
        /// this class changes it.
        /// </summary>
        private EGameType _gametype = EGameType.POLYLINE;
        /// <summary>
        /// Rooms keyed by RoomId; InitStart creates it empty on every reveal and Destroy drops it.
        /// </summary>
        private Dictionary<string, RoomData> _dicRoom;

        #region unity loop
		protected override void InitAwake(object sceneData)
        {
            try
            {
				base.InitAwake(sceneData);
                // The grid stays hidden until OnGetRoomResponsedSuccess has added rooms and
                // activates it.
                NGUITools.SetActive(GridContain, false);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        protected override void OnRevealed(object sceneData)
        {
            base.OnRevealed(sceneData);
            string title = CMyLanguage.GetMsgWithFormat(CMyLanguage.MT04_Title_WelcomeCommon);
            string  msg = CMyLanguage.GetMsgWithFormat(CMyLanguage.M121_RoomScrMsg_BonusFree);

            // The stored bonus total is capped at CMyGgAdmob.RewardVideo_nMaxBonus and appended
            // only when positive. For example, a stored value above the cap shows the cap, while 0
            // or a missing key (default 0) leaves the message unchanged.
            int nBonusAccumChip = LocalStorage.GetInt32("LSto_GgAdmob_BonusAccumChip", 0);
            if(nBonusAccumChip > CMyGgAdmob.RewardVideo_nMaxBonus)
            {
                nBonusAccumChip = CMyGgAdmob.RewardVideo_nMaxBonus;
            }

            if(nBonusAccumChip>0)
            {
                msg += " (" + Definition.FormatMoney(nBonusAccumChip) + ")";
            }
            
            // The message box is shown before the try block, so it still appears if the profile
            // setup below throws.
            CMyUtils.ShowMsgBox(msg, title);


            try
            {
                Presenter.GetListRoom();
                AccountNameLabel.text = Presenter.MyProfile.MyAccountName;
                LevelLabel.text = Presenter.MyProfile.MyLevel.ToString();
                ExperienceLabel.text = Definition.FormatMoney(Presenter.MyProfile.MyEXP);
                GoldLabel.text = Definition.FormatMoney(Presenter.MyProfile.MyTotalChip);
                Blood.Max = Presenter.MyProfile.MyMaxBlood;
                // The server name is read from CMyGlobalData, not from the profile.
                Title.text = "Server: {0}".FormatWith(CMyGlobalData.LoginOk_ServerName);
                CharacterID = Presenter.MyProfile.MyAvatar;
                AvatarTexture.Url = CharacterManager.GetAvatarURL(CharacterID);
                AvatarTexture.StartDownload();

                // Stores a copy of name, avatar, level, experience and chip total in
                // CMyGlobalData; the level is narrowed to int here.
                CMyGlobalData.Cache_AccPointInfo(
                    Presenter.MyProfile.MyAccountName,
                    Presenter.MyProfile.MyAvatar,
                    (int)Presenter.MyProfile.MyLevel, 
                    Presenter.MyProfile.MyEXP,
                    Presenter.MyProfile.MyTotalChip);

                // Runs after the labels are filled. InitStart also recreates _dicRoom, so the
                // dictionary is reset on every reveal.
                InitStart();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
         }
		
        /// <summary>
        /// Cancels the timer so AnimateCharacter stops firing on a destroyed view. base.Destroy
        /// sits outside the try, so it runs even if this cleanup throws.
        /// </summary>
        protected override void Destroy()
        {
            try
            {
                _dicRoom = null;
                if (_timerCharacterAnimation != null)
                {
                    _timerCharacterAnimation.Cancel(true);
                }
                _timerCharacterAnimation = null;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }


            base.Destroy();
        }
        #endregion

        #region init
        protected void InitStart()
        {
            try
            {
                _dicRoom = new Dictionary<string, RoomData>();
                // Requests WALK; the first timer tick picks it up because no sprite list exists
                // yet.
                ChangeCharacterState(ECharacterState.WALK);
                // The timer object is reused across reveals, and Repeat is called again each time
                // with a 150 ms period.
                if (_timerCharacterAnimation == null)
                {
                    _timerCharacterAnimation = new UnityTimer("Character-Animation_Timer");
                }
                _timerCharacterAnimation.Repeat(150, AnimateCharacter);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        #endregion

        #region events

        public void OnBackButtonClicked()
        {
            // Going back to Login has no AppView.HasClick gate, unlike the other buttons that send
            // requests or change scenes.
            SceneManagerUtils.GotoScene("Login", true);
        }

        public void OnChanePassClicked()
        {
            MainContainer.SetActive(false);
            ChangePassContainer.SetActive(true);
            // Clears the three fields and resets their length limit every time the panel opens.
            SetupChangePassPanel();
        }

        public void OnChanePassBackClicked()
        {
            MainContainer.SetActive(true);
            ChangePassContainer.SetActive(false);
        }

        public void ChanePassWordClicked()
        {
            if (!AppView.HasClick())
            {
                return;
            }

            // Values come from InputValueManager keyed by each field's GameObject name and are
            // then trimmed, so a field holding only spaces counts as empty.
            string sOldPass = Utils.ConvertString(InputValueManager.Get(txtOldPass.name)).Trim();
            string sNewPass = Utils.ConvertString(InputValueManager.Get(txtNewPass.name)).Trim();
            string sConfirmPass = Utils.ConvertString(InputValueManager.Get(txtConfirmPass.name)).Trim();

            // Fields are checked in the order old, new, confirm; focus moves to the first empty
            // one and nothing is sent.
            if (string.IsNullOrEmpty(sOldPass))
            {
                Definition.SetFocus(txtOldPass);
                return;
            }
            if (string.IsNullOrEmpty(sNewPass))
            {
                Definition.SetFocus(txtNewPass);
                return;
            }
            if (string.IsNullOrEmpty(sConfirmPass))
            {
                Definition.SetFocus(txtConfirmPass);
                return;
            }
          
            // ValidatePassword returns null when the password is valid. Any other result,
            // including an empty string, stops here with a tooltip beside the new-password field.
            string v = ValidatePassword(sNewPass);
            if (v != null)
            {
                ShowTooltip(txtNewPass.gameObject, v);
                return;
            }

            // string.Equals here is ordinal and case-sensitive, and the mismatch tooltip also sits
            // beside the new-password field.
            if (!sNewPass.Equals(sConfirmPass))
            {
                ShowTooltip(txtNewPass.gameObject, CMyLanguage.GetMsg(CMyLanguage.SR06_PasswordConfirmation_NotMatch));
                return;
            }
            // The old password is only checked for being non-empty before both values go to the
            // presenter.
            Presenter.ChangePassWord(sOldPass, sNewPass);
            
        }

        public void OnBuyMoreButtonClicked()
        {
            if(!AppView.HasClick())
            {
                return;
            }
            // Passes the current scene name to the shop scene, with null as the extra data from
            // this screen.
            ShopData data = new ShopData().Set(SceneManagerUtils.CurrentSceneName, null);
            SceneManagerUtils.GotoScene("Shop", true, data);
        }

        public void OnTopRankButtonClicked()
        {
            if (!AppView.HasClick())
            {
                return;
            }
            TopData data = new TopData().Set(SceneManagerUtils.CurrentSceneName, null);
            SceneManagerUtils.GotoScene("Top", true, data);
        }

        public void OnSeverButtonClicked()
        {
            if (!AppView.HasClick())
            {
                return;
            }
            SeverData data = new SeverData().Set(SceneManagerUtils.CurrentSceneName, null);
            SceneManagerUtils.GotoScene("Sever", true, data);
        }

        public void OnGetGiftButtonClicked()
        {
            if (!AppView.HasClick())
            {
                return;
            }
            Presenter.GetGift();
        }
        #endregion

        #region callbacks
        /// <summary>
        /// Each entry must hold at least four '|'-separated fields, because indexes 0 to 3 are
        /// read. Fields 0 and 1 are passed as text, and fields 2 and 3 are converted with ToInt64
        /// given long.MinValue. A null or empty list leaves the grid hidden.
        /// </summary>
        public void OnGetRoomResponsedSuccess(List<string> listRoom)
        {
            if(listRoom == null || listRoom.Count == 0)
            {
                return;
            }

            foreach (string sRoomResponse in listRoom)
            {
                RoomData roomData = new RoomData();
                List<string> roomDatas = sRoomResponse.Split('|').ToList();
                roomData.Set(
                    _gametype,
                    roomDatas[0],
                    roomDatas[1],
                    roomDatas[2].ToInt64(long.MinValue),
                    roomDatas[3].ToInt64(long.MinValue));
                // A repeated RoomId overwrites the earlier dictionary entry, but each entry still
                // adds its own grid row.
                _dicRoom[roomData.RoomId] = roomData;
                // The data is set on the template itself, then NGUITools.AddChild clones the
                // template into the grid, so each row copies the values set just before it.
                GameObject go = RoomTemplate;
                go.GetComponent<RoomItemTemplate>().SetData(roomData);
                NGUITools.AddChild(GridContain, go);
            }

            // Activated once, after every row has been added.
            NGUITools.SetActive(GridContain, true);

        }

        public void OnChangePassResponsedSuccess()
        {
            // After a successful change the main panel is restored, a notice is shown, and the
            // player is sent to the Login scene.
            MainContainer.SetActive(true);
            ChangePassContainer.SetActive(false);

            AppView.MyShowTextBox(true, "Inform", "Change Password Ok!");
            SceneManagerUtils.GotoScene("Login", true);
        }

        public void OnGetGiftResponsedSuccess(long nGoldGift)
        {
            // The gold label is re-read from the profile total rather than adding nGoldGift; the
            // amount only appears in the message.
            GoldLabel.text = Definition.FormatMoney(Presenter.MyProfile.MyTotalChip);
            
            AppView.MyShowTextBox(true,  CMyLanguage.Cm_Sys_Inform,
                    CMyLanguage.GetMsgWithFormat(CMyLanguage.M124_AdsBonus_GotGold,
                        Definition.FormatMoney(nGoldGift)));
        }

        public void OnGetAdBonusResponsedSuccess(long nGoldAdBonus)
        {
            // As with gifts, the label shows the profile total and nGoldAdBonus only fills the
            // message.
            GoldLabel.text = Definition.FormatMoney(Presenter.MyProfile.MyTotalChip);

            AppView.MyShowTextBox(true, CMyLanguage.Cm_Sys_Inform, 
                CMyLanguage.GetMsgWithFormat(CMyLanguage.M124_AdsBonus_GotGold, 
                    Definition.FormatMoney(nGoldAdBonus)));
        }
        #endregion

        #region charactor_view
        /// <summary>
        /// A DEAD character accepts only IDLE. IDLE and WALK also become the default loop state,
        /// while any other state is queued without changing the default.
        /// </summary>
        private void ChangeCharacterState(ECharacterState state)
        {
            if (_currentCharacterState == ECharacterState.DEAD && state != ECharacterState.IDLE)
            {
                return;
            }
            if (state == ECharacterState.IDLE || state == ECharacterState.WALK)
            {
                _defaultCharacterState = state;
            }
            _nextCharacterState = state;
        }
        /// <summary>
        /// Called every 150 ms by the timer. While the current list yields a sprite name, that name
        /// is shown. When it yields none, the pending state (or the default if none is pending) is
        /// loaded, NONE is written back as pending, and its first sprite is shown. A DEAD character
        /// with nothing pending keeps its last sprite.
        /// </summary>
        private void AnimateCharacter(MyCancellationToken token)
        {
            try
            {
                string spriteName = _currentCharacterSprites == null ? null : _currentCharacterSprites.PeekHead();
                if (string.IsNullOrEmpty(spriteName))
                {
                    if (_currentCharacterState == ECharacterState.DEAD &&
                        _nextCharacterState == ECharacterState.NONE)
                    {
                        return;
                    }
                    ECharacterState nextState = _nextCharacterState == ECharacterState.NONE ? _defaultCharacterState : _nextCharacterState;
                    _nextCharacterState = ECharacterState.NONE;
                    _currentCharacterSprites = CharacterManager.GetCharacterSpriteNames(nextState, CharacterID);
                    spriteName = _currentCharacterSprites.PeekHead();
                    _currentCharacterState = nextState;
                }
                Character.spriteName = spriteName;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        #endregion

        #region private method

        private void ShowTooltip(GameObject obj,  string text)
        {
            try
            {
                // The tooltip is created under this view's Root and wraps at a quarter of the
                // screen width.
                TooltipLabel tooltipLabel = TooltipManager.CreateTooltipLabel(Root.gameObject);

                tooltipLabel.SetChildrenPivot(UIWidget.Pivot.Right);
                tooltipLabel.SetText(text, Definition.ScreenWidth / 4);

                Vector3 pos = TooltipManager.GetLocalPosition(obj, UIWidget.Pivot.Left);
                // Placed 20 units left of the target's left edge; with the right pivot, the label
                // ends just before the field.
                pos = new Vector3(pos.x - 20, pos.y, pos.z);

                // Start and end positions are equal, so the label does not travel; only the alpha
                // animation runs.
                tooltipLabel.Move(pos, pos, 0, false).Alpha(0, 1, 250, true, true, 5000);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// 入力された文字列がパスワードとして妥当であるか検証します。
        /// </summary>
        /// <param name="password">パスワード</param>
        /// <returns>検証結果。妥当な場合は null 。無効な場合はエラーメッセージ。</returns>
        private static string ValidatePassword(string password)
        {
            try
            {
                // Length bounds come from CMyGlobalData.Login_nLengthMin and Login_nLengthMax and
                // are inclusive; the same two numbers fill the error message.
                if (string.IsNullOrEmpty(password) || password.Length < CMyGlobalData.Login_nLengthMin || password.Length > CMyGlobalData.Login_nLengthMax
                    || CMyUtils.MyCk_InvalidGamePw(password)) 
                {
                    return CMyLanguage.GetMsgWithFormat(CMyLanguage.SR02_LOGIN_ERROR_INPUT_PASSWORD_PATTERN, CMyGlobalData.Login_nLengthMin, CMyGlobalData.Login_nLengthMax);
                }

                return null;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
                // An exception yields an empty string, which is not null, so the caller still
                // rejects the password.
                return string.Empty;
            }
        }

        private void SetupChangePassPanel()
        {
            try
            {
                UIInput input = txtOldPass.GetComponent<UIInput>();
                // Limits typing to the same maximum that ValidatePassword accepts, and clears any
                // value left from an earlier visit.
                input.characterLimit = CMyGlobalData.Login_nLengthMax;
                input.value = string.Empty;

                input = txtNewPass.GetComponent<UIInput>();
                input.characterLimit = CMyGlobalData.Login_nLengthMax;
                input.value = string.Empty;

                input = txtConfirmPass.GetComponent<UIInput>();
                input.characterLimit = CMyGlobalData.Login_nLengthMax;
                input.value = string.Empty;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        #endregion

    }

    public class RoomButtonClickEventSignalArgs
    {
        public string StageName;
        /// <summary>
        /// StageID is -1 until a caller sets it.
        /// </summary>
        public int StageID = -1;
        public bool IsStart;
    }
}
