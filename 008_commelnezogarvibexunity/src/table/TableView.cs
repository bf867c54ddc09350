/*
 * Drives the table-list screen for one room. InitAwake takes a RoomData from the scene data, keeps
 * its id as a byte along with its game type, and subscribes to the join-table signal. OnRevealed
 * requests that room's tables, fills the profile labels and starts the 150 ms character animation.
 * Table strings arrive through OnGetTableResponsedSuccess and are appended to the grid; Refresh
 * clears the grid first. Joining and creating tables go through the presenter, with a password
 * dialog for protected tables and a waiting panel that the success and error callbacks hide.
 */
using UnityEngine;

namespace com.melnezo.garvibex.unity.table
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using dorlavex.share;
    using com.melnezo.garvibex.core.share;
    using app;
    using common;
    using common.data;
    using common.model;
    using core.client.collections.generic;
    using core.client.network;
    using core.client.unity;
    using core.client.unity.extensions;
    using core.client.unity.threading;
    using core.share.extensions;
    using core.share.signal;
    using core.share.thread;
    using room;
    using sever;
    using widgets.dialog;
    using widgets.panel;
    using widgets.tooltip;
    using widgets.input;

    using TextAsset = UnityEngine.TextAsset;
    using Object = UnityEngine.Object;
    using play;
    using shop;
    using top;

    public class TableView : UICommandView<TablePresenter>
    {
        public GameObject MainContainer;
        public GameObject ChangePassContainer;
        public GameObject TableTemplate;
        public GameObject GridContain;
        public UILabel AccountNameLabel;
        public UILabel LevelLabel;
        public UILabel ExperienceLabel;
        public UILabel GoldLabel;
        public UISprite Character;
        public MyProgressBar Blood;
        public UILabel Title;
        public com.melnezo.garvibex.unity.widgets.TextureWidget AvatarTexture;
        /// <summary>
        /// Avatar id from the profile, used for the avatar URL and for character sprite lookup.
        /// </summary>
        long CharacterID;
        public GameObject txtOldPass;
        public GameObject txtNewPass;
        public GameObject txtConfirmPass;

        /// <summary>
        /// Resources paths loaded with CreateGameObjectFromPrefab for the create-table dialog and
        /// the table-password dialog.
        /// </summary>
        private const string TableCreationWidgetPrefabResourceName = "Prefabs/TableCreationWidget";
        private const string TablePasswordWidgetPrefabResourceName = "Prefabs/TablePasswordWidget";

        /// <summary>
        /// Current and default animation states follow the same rules as ChangeCharacterState and
        /// AnimateCharacter below.
        /// </summary>
        ECharacterState _currentCharacterState = ECharacterState.IDLE;
        private ECharacterState _defaultCharacterState = ECharacterState.IDLE;

        private UnityTimer _timerCharacterAnimation;
        ECharacterState _nextCharacterState;
        private MyLinkList<string> _currentCharacterSprites;
        /// <summary>
        /// Room passed in as scene data; its RoomId is used to request tables, and the object is
        /// forwarded to the shop, top and server scenes.
        /// </summary>
        public RoomData _RomData;
        EGameType _gameType;
        /// <summary>
        /// Byte form of RoomId set in InitAwake; used for the title, the create-table dialog and
        /// the play-scene data.
        /// </summary>
        byte _roomID;
        /// <summary>
        /// Empty Language object handed to the dialogs' SetData calls.
        /// </summary>
        private readonly Language _language = new Language();

        public TableView()
        {
        }

        protected override void InitAwake(object sceneData)
        {
            try
            {
                // sceneData must be a RoomData; otherwise _RomData is null, the next line throws,
                // and the grid and listener setup below are skipped.
                _RomData = sceneData as RoomData;
                _roomID = _RomData.RoomId.ToByte();
                _gameType = _RomData.Gametype;
                base.InitAwake(sceneData);

                NGUITools.SetActive(GridContain, false);
                // Removing before adding keeps a single subscription even if InitAwake runs again.
                SignalManager.GetSignal<JoinTableEventSignalArgs>().RemoveListener(OnJoinTableButtonClicked);
                SignalManager.GetSignal<JoinTableEventSignalArgs>().AddListener(OnJoinTableButtonClicked);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        protected override void OnRevealed(object sceneData)
        {
            base.OnRevealed(sceneData);
            try
            {
                // The RoomData is re-read on every reveal, while _roomID and _gameType keep the
                // values set in InitAwake.
                _RomData = sceneData as RoomData;
                Presenter.GetListTable(_RomData.RoomId.ToInt32());

                AccountNameLabel.text = Presenter.MyProfile.MyAccountName;
                LevelLabel.text = Presenter.MyProfile.MyLevel.ToString();
                ExperienceLabel.text = Definition.FormatMoney(Presenter.MyProfile.MyEXP);
                GoldLabel.text = Definition.FormatMoney(Presenter.MyProfile.MyTotalChip);
                Blood.Max = Presenter.MyProfile.MyMaxBlood;

                Title.text = "Room " + _roomID;
                CharacterID = Presenter.MyProfile.MyAvatar;
                AvatarTexture.Url = CharacterManager.GetAvatarURL(CharacterID);
                AvatarTexture.StartDownload();
                InitStart();
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        protected override void Destroy()
        {
            try
            {
                // Unsubscribes, removes the signal and cancels the timer; base.Destroy runs
                // outside the try, so it still runs if this throws.
                SignalManager.GetSignal<JoinTableEventSignalArgs>().RemoveListener(OnJoinTableButtonClicked);
                SignalManager.RemoveSignal<JoinTableEventSignalArgs>();
                if (_timerCharacterAnimation != null)
                {
                    _timerCharacterAnimation.Cancel(true);
                }
                _timerCharacterAnimation = null;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }

            base.Destroy();
        }

        /// <summary>
        /// Handles a join request raised through the signal. Only the first argument is used, and
        /// only POLYLINE tables are joined; other game types are ignored. A table with a password
        /// opens the password dialog, and one without is joined straight away.
        /// </summary>
        void OnJoinTableButtonClicked(JoinTableEventSignalArgs[] args)
        {
            try
            {
                if (!AppView.HasClick())
                    return;

                if (args == null || args.Length <= 0 || args[0] == null)
                    return;

                if (args[0].TableData == null)
                    return;

                if (args[0].TableData.Gametype == EGameType.POLYLINE)
                {
                    TableData tda = args[0].TableData;
                    if (!string.IsNullOrEmpty(tda.TablePass))
                    {
                        InputPassword tablePasswordWidget = TablePasswordWidgetPrefabResourceName.CreateGameObjectFromPrefab<InputPassword>();
                        tablePasswordWidget.SetData(_gameType, _language);
                        // The callback joins only when the dialog returns OK with a non-empty
                        // string. The join runs through MyTask.Run, and the waiting panel stays up
                        // until a join callback hides it.
                        Window.Show(CMyLanguage.GetMsg(CMyLanguage.ST06_TABLE_CREATION_PLACEHOLDER_PASSWORD), tablePasswordWidget, DialogBase.AnimationType.SCALE, (result, data) =>
                        {
                            try
                            {
                                if (result != (int)DialogBase.ResultType.OK)
                                    return;

                                string ret = data as string;
                                if (string.IsNullOrEmpty(ret))
                                    return;

                                MyTask.Run(() => Presenter.JoinTable(tda.Gametype, tda.RoomId.ToByte(), tda.TableID.ToByte(), ret, tda.TableOptions, -1, tda.SmallBlind, false, true));
                                WaitingPanel.Show(true);
                            }
                            catch (Exception e)
                            {
                                ExceptionManager.ProcessException(e);
                            }
                        });
                        // Returns so the password-less join below does not also run.
                        return;
                    }

                    // The direct join runs on the calling thread and shows no waiting panel.
                    Presenter.JoinTable(tda.Gametype, tda.RoomId.ToByte(), tda.TableID.ToByte(), tda.TablePass, tda.TableOptions, -1, tda.SmallBlind, false,true);
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        public void OnCreateTableError(TablePresenter.ECreateTableError reason)
        {
            try
            {
                // Hides the waiting panel shown when the request was sent; any reason other than
                // Unqualified gets the generic message.
                WaitingPanel.Hide();

                string msg;
                switch (reason)
                {
                    case TablePresenter.ECreateTableError.Unqualified:
                        msg = CMyLanguage.GetMsg(CMyLanguage.ST03_TABLE_CREATION_ERROR_UNQUALIFIED);
                        break;
                    default:
                        msg = CMyLanguage.GetMsg(CMyLanguage.ST02_TABLE_CREATION_ERROR_UNKNOWN);
                        break;
                }
                AppView.MyShowTextBox(false, null, msg);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        public void OnJoinTableError(TablePresenter.EJoinTableError reason)
        {
            try
            {
                // Each known reason maps to its own message; anything else falls to the generic
                // join error.
                WaitingPanel.Hide();

                string msg;
                switch (reason)
                {
                    case TablePresenter.EJoinTableError.InvalidPassword:
                        msg = CMyLanguage.GetMsg(CMyLanguage.ST09_TABLE_JOIN_ERROR_INVALID_PASSWORD);
                        break;
                    case TablePresenter.EJoinTableError.SameIp:
                        msg = CMyLanguage.GetMsg(CMyLanguage.ST08_TABLE_JOIN_ERROR_SAME_IP);
                        break;
                    case TablePresenter.EJoinTableError.Unqualified:
                        msg = CMyLanguage.GetMsg(CMyLanguage.ST10_TABLE_JOIN_ERROR_UNQUALIFIED);
                        break;
                    default:
                        msg = CMyLanguage.GetMsg(CMyLanguage.ST07_TABLE_JOIN_ERROR_UNKNOWN);
                        break;
                }
                AppView.MyShowTextBox(false, null, msg);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        public void OnJoinTableSuccess(EGameType gameType, byte roomID, byte tableSequence, string tablePassword, string tableOption, string TablePass, long smallBlind,bool Autotakeseat)
        {
            try
            {
                WaitingPanel.Hide();
                // Room and game type come from this view's _roomID and _gameType, while table id,
                // small blind, option and password come from the arguments; TableNo is derived
                // from the room and table by Definition.GetTableNo.
                SceneManagerUtils.GotoScene(Definition.SCENE_PLAY, true, false, new PolyMatchData()
                {
                    MatchType = EMatchType.FREE_FOR_ALL,
                    RoomID = _roomID,
                    TableID = tableSequence,
                    GameType = _gameType,
                    MapType = 1,
                    TableNo = Definition.GetTableNo(_gameType, _roomID, tableSequence),
                    SmallBlind = smallBlind,
                    TableOption = tableOption,
                    TablePassword = tablePassword
                });
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        public void OnSeverButtonClicked()
        {
            if (!AppView.HasClick()) return;
            SeverData data = new SeverData();
            data = data.Set(SceneManagerUtils.CurrentSceneName, _RomData);
            // Passes the current scene name and _RomData on to the server scene.
            SceneManagerUtils.GotoScene(Definition.SCENE_SEVER, true, true, data);
        }

        /// <summary>
        /// Runs when the create-table panel closes, and only OK with a TableInfo goes on. The small
        /// blind is BlindMoney plus 2, divided by 100 with integer division, and anything below 10
        /// is dropped. For example, BlindMoney 998 gives 10, while 997 gives 9 and no table is
        /// created.
        /// </summary>
        private void OnTableCreationDialogClosed(int ret, object data)
        {
            try
            {
                if (ret != (int)DialogBase.ResultType.OK) return;

                var table = data as TableListSubscription.TableInfo;
                if (table == null)
                    return;

                int nSmallBlind = (table.BlindMoney + 2) / 100;
                if (nSmallBlind < 10)
                    return;

                MyTask.Run(() =>
                {
                    string bo = null;
                    if (table.Options == 2)
                    {
                        bo = "F";
                    }
                    else
                    {
                        bo = "F";
                    }
                    // Rounds down to a fixed step. Values up to 10 become 10; values of 1000 and
                    // above go to whole thousands; values in between take the largest of 500, 200,
                    // 100, 50, 20, 10 that is not above them. Examples: 2500 becomes 2000, 250
                    // becomes 200, 14 becomes 10.
                    if (nSmallBlind <= 10)
                    {
                        nSmallBlind = 10;
                    }
                    else if (nSmallBlind >= 1000)
                    {
                        nSmallBlind = (nSmallBlind / 1000) * 1000;
                    }
                    else
                    {
                        List<int> nMoneyBlindList = new List<int>()
                        {
                            500, 200, 100, 50, 20, 10
                        };

                        foreach (var nBlind in nMoneyBlindList)
                        {
                            if (nSmallBlind >= nBlind)
                            {
                                nSmallBlind = nBlind;
                                break;
                            }
                        }
                    }
                    // Runs inside MyTask.Run; the waiting panel below is shown as soon as the task
                    // is started.
                    Presenter.CreateTable(_gameType, table.RoomID, nSmallBlind, table.Password, table.MaxPlayers, table.TurnTime, bo);
                });

                WaitingPanel.Show(true);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        public void OnBuyMoreButtonClicked()
        {
            if (!AppView.HasClick()) return;

            ShopData data = new ShopData();
            data = data.Set(SceneManagerUtils.CurrentSceneName, _RomData);
            // Passes the current scene name and _RomData on to the shop scene.
            SceneManagerUtils.GotoScene(Definition.SCENE_SHOP, true, true, data);
        }

        public void OnTopRankButtonClicked()
        {
            if (!AppView.HasClick()) return;

            TopData data = new TopData();
            data = data.Set(SceneManagerUtils.CurrentSceneName, _RomData);
            SceneManagerUtils.GotoScene(Definition.SCENE_TOP, true, true, data);
        }

        public void OnBackButtonClicked()
        {
            // Back to the room list has no AppView.HasClick gate.
            SceneManagerUtils.GotoScene(Definition.SCENE_ROOM, true, true);
        }

        public void OnCreateTableButtonClick()
        {
            try
            {
                if (!AppView.HasClick()) return;

                var creator = TableCreationWidgetPrefabResourceName.CreateGameObjectFromPrefab<TablesCreator>();
                // SetData returning false means the dialog is not offered. The message then
                // depends on whether any small blind is allowed for the total chips; the dialog
                // itself is given the available chips.
                if (!creator.SetData(_gameType, _roomID, Presenter.MyProfile.MyAvailableChip, Definition.GetMinTableSmallBlind(_gameType), false, _language))
                {
                    if (Definition.GetMaxTableSmallBlind(_gameType, Presenter.MyProfile.MyTotalChip, true) <= 0)
                    {
                        AppView.MyShowTextBox(false, null, CMyLanguage.GetMsg(CMyLanguage.ST11_TABLE_CREATION_ERROR_WAIT));
                    }
                    else
                    {
                        AppView.MyShowTextBox(false, null, CMyLanguage.GetMsg(CMyLanguage.ST03_TABLE_CREATION_ERROR_UNQUALIFIED));
                    }

                    // The unused dialog instance is destroyed before returning.
                    NGUITools.Destroy(creator.gameObject);
                    return;
                }

                // The close result is handled by OnTableCreationDialogClosed.
                MyPanel.Show(creator, DialogBase.AnimationType.SCALE, OnTableCreationDialogClosed);
                Thread.Sleep(300);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        public void OnRefreshButtonClick()
        {
            try
            {
                if (!AppView.HasClick()) return;
                // Existing rows are cleared first because OnGetTableResponsedSuccess only appends.
                DesTroyAllItem();
                Presenter.GetListTable(_RomData.RoomId.ToInt32());

                Thread.Sleep(300);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }


        /// Xử lý sự kiện khi UserGetGift
        public void OnGetGiftButtonClicked()
        {
            if (!AppView.HasClick())
                return;

            Presenter.GetGift();
        }

        /// Nhận xử lý trả lời GetGift
        public void OnGetGiftResponsedSuccess(long bnGold)
        {
            // Uppdate
            GoldLabel.text = Definition.FormatMoney(Presenter.MyProfile.MyTotalChip);

            // Cập nhật thông báo nhận thưởng.
            AppView.MyShowTextBox(true, CMyLanguage.Cm_Sys_Inform,
                CMyLanguage.GetMsgWithFormat(
                    CMyLanguage.M124_AdsBonus_GotGold, Definition.FormatMoney(bnGold)));
        }

        /// Nhận xử lý trả lời GetAdBonus
        public void OnGetAdBonusResponsedSuccess(long nGoldAdBonus)
        {
            // Uppdate
            GoldLabel.text = Definition.FormatMoney(Presenter.MyProfile.MyTotalChip);

            // Cập nhật thông báo nhận thưởng.
            AppView.MyShowTextBox(true, CMyLanguage.Cm_Sys_Inform,
                CMyLanguage.GetMsgWithFormat(
                    CMyLanguage.M124_AdsBonus_GotGold, Definition.FormatMoney(nGoldAdBonus)));
        }

        private void DesTroyAllItem()
        {
            // Children are destroyed from last to first. The grid is then hidden until the next
            // response activates it, and its MyUIGrid component is switched on again.
            var childCount = GridContain.transform.childCount;
            for (var i = childCount - 1; i >= 0; i--)
            {
                Object.Destroy(GridContain.transform.GetChild(i).gameObject);
            }
            NGUITools.SetActive(GridContain, false);
            GridContain.GetComponent<MyUIGrid>().enabled = true;
        }

        protected void InitStart()
        {
            try
            {
                // Requests WALK so the first timer tick loads walking sprites; the timer object is
                // kept across reveals.
                ChangeCharacterState(ECharacterState.WALK);

                if (_timerCharacterAnimation == null)
                {
                    _timerCharacterAnimation = new UnityTimer("Character-Animation_Timer");
                }

                _timerCharacterAnimation.Repeat(150, AnimateCharacter);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        /// <summary>
        /// Each non-empty entry must have at least ten '|'-separated fields. Fields 2, 4, 6, 7, 8
        /// and 9 are parsed as integers and the rest are passed as text, together with this view's
        /// game type and RoomId. An entry that throws ends the loop, and because activation sits in
        /// the same try, the grid then stays hidden.
        /// </summary>
        public void OnGetTableResponsedSuccess(List<string> listTable)
        {
            try
            {
                if (listTable == null || listTable.Count == 0)
                    return;

                foreach (string table in listTable)
                {
                    if (string.IsNullOrEmpty(table)) continue;
                    var words = table.Split('|').ToList();
                    // Data is set on the template and NGUITools.AddChild clones it, so each row
                    // copies the values set just before it.
                    var go = TableTemplate;
                    go.GetComponent<TableItemTemplate>().SetData(_gameType, _RomData.RoomId, words[0], words[1], words[2].ToInt64(), words[3], words[4].ToInt64(), words[5], words[6].ToInt64(), words[7].ToInt64(), words[8].ToInt64(), words[9].ToInt64());
                    NGUITools.AddChild(GridContain, go);
                }
                NGUITools.SetActive(GridContain, true);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        /// Bắn sự kiện thay đổi hình dạng nhân vật.
        private void ChangeCharacterState(ECharacterState state)
        {
            // DEAD only yields to IDLE; IDLE and WALK also become the default state.
            if (_currentCharacterState == ECharacterState.DEAD && state != ECharacterState.IDLE)
                return;

            if (state == ECharacterState.IDLE || state == ECharacterState.WALK)
            {
                _defaultCharacterState = state;
            }

            _nextCharacterState = state;
        }

        /// Hiển thi trạng thai nhân vật.
        private void AnimateCharacter(MyCancellationToken token)
        {
            try
            {
                // Null when no sprite list exists yet, which forces a load below.
                string spriteName = _currentCharacterSprites?.PeekHead();

                if (string.IsNullOrEmpty(spriteName))
                {
                    // The pending state is compared with 0, the enum's default value, which is
                    // also what the field holds before any request. A DEAD character with nothing
                    // pending keeps its last sprite.
                    if (_currentCharacterState == ECharacterState.DEAD && _nextCharacterState == 0)
                    {
                        return;
                    }

                    // Loads the pending state's sprites, or the default's, then clears the pending
                    // state to NONE and shows the first sprite.
                    ECharacterState newCharacterState = _nextCharacterState == 0 ? _defaultCharacterState : _nextCharacterState;
                    _nextCharacterState = ECharacterState.NONE;
                    _currentCharacterSprites = CharacterManager.GetCharacterSpriteNames(newCharacterState, CharacterID);
                    spriteName = _currentCharacterSprites.PeekHead();
                    _currentCharacterState = newCharacterState;
                }

                Character.spriteName = spriteName;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        /// Xử lý hiện thị chage pass!
        public void OnChanePassClicked()
        {
            MainContainer.SetActive(false);
            ChangePassContainer.SetActive(true);
            SetupChangePassPanel();
        }

        /// Xử lý nút ẩn pass!
        public void OnChanePassBackClicked()
        {
            MainContainer.SetActive(true);
            ChangePassContainer.SetActive(false);
        }

        /// Xử lý nút chage change pass
        public void ChanePassWordClicked()
        {
            if (!AppView.HasClick()) return;

            // Trimmed, so fields holding only spaces count as empty.
            string oldPass = InputValueManager.Get(txtOldPass.name).ConvertString().Trim();
            string newPass = InputValueManager.Get(txtNewPass.name).ConvertString().Trim();
            string confirmPass = InputValueManager.Get(txtConfirmPass.name).ConvertString().Trim();

            // The first empty field receives focus and nothing is sent.
            if (string.IsNullOrEmpty(oldPass))
            {
                Definition.SetFocus(txtOldPass);
                return;
            }
            else if (string.IsNullOrEmpty(newPass))
            {
                Definition.SetFocus(txtNewPass);
                return;
            }
            else if (string.IsNullOrEmpty(confirmPass))
            {
                Definition.SetFocus(txtConfirmPass);
                return;
            }

            // kiem tra validate cua 1 password
            string err = ValidatePassword(newPass);
            // Any non-null result, including the empty string from an exception, rejects the
            // password.
            if (err != null)
            {
                ShowTooltip(txtNewPass, err);
                return;
            }
            else if (!newPass.Equals(confirmPass))
            {
                // The mismatch tooltip is placed beside the new-password field.
                ShowTooltip(txtNewPass, CMyLanguage.GetMsg(CMyLanguage.ST26_PasswordConfirmation_NotMatch));
                return;
            }

            // The old password is only checked for being non-empty.
            Presenter.ChangePassWord(oldPass, newPass);

        }

        /// <summary>
        /// xu lý change pass thanh công!
        /// </summary>
        public void OnChangePassResponsedSuccess()
        {
            MainContainer.SetActive(true);
            ChangePassContainer.SetActive(false);
            // After a successful change the player is sent to the Login scene.
            AppView.MyShowTextBox(true, "Inform", "Change Password Ok!");
            SceneManagerUtils.GotoScene(Definition.SCENE_LOGIN, true, true);
        }

        /// Xử lý khởi tạo màn hình change pass!
        private void SetupChangePassPanel()
        {
            try
            {
                UIInput oldInput = txtOldPass.GetComponent<UIInput>();
                // 20 matches the upper bound in ValidatePassword; each field is also cleared.
                oldInput.characterLimit = 20;
                oldInput.value = string.Empty;

                UIInput newInput = txtNewPass.GetComponent<UIInput>();
                newInput.characterLimit = 20;
                newInput.value = string.Empty;

                UIInput confirmInput = txtConfirmPass.GetComponent<UIInput>();
                confirmInput.characterLimit = 20;
                confirmInput.value = string.Empty;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        /// <summary>
        /// Validate 1 password
        /// </summary>
        /// <returns></returns>
        private static string ValidatePassword(string password)
        {
            try
            {
                // Accepts 6 to 20 characters inclusive that also pass CMyUtils.MyCk_InvalidGamePw,
                // and the same bounds fill the message; for example, a 5-character password fails.
                if (string.IsNullOrEmpty(password) || password.Length < 6 || password.Length > 20 || CMyUtils.MyCk_InvalidGamePw(password))
                {
                    return CMyLanguage.GetMsgWithFormat(CMyLanguage.ST20_LOGIN_ERROR_INPUT_PASSWORD_PATTERN, 6, 20);
                }

                return null;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
                // The empty string is not null, so the caller still treats the password as
                // rejected.
                return string.Empty;
            }
        }

        /// <summary>
		/// Xu ly hien thi tool tip thong bao, hien thi 1 lan
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="text"></param>
		private void ShowTooltip(GameObject obj, string text)
        {
            try
            {
                TooltipLabel label = TooltipManager.CreateTooltipLabel(Root.gameObject);

                label.SetChildrenPivot(UIWidget.Pivot.Right);
                label.SetText(text, Definition.ScreenWidth / 4);

                Vector3 vStart = TooltipManager.GetLocalPosition(obj, UIWidget.Pivot.Left);
                // Shifted 20 units left of the target's left edge so the right-pivoted label ends
                // before the field.
                vStart = new Vector3(vStart.x - 20, vStart.y, vStart.z);
                // Start and end positions are equal, so only the alpha animation runs.
                label.Move(vStart, vStart, 0, false).
                    Alpha(0, 1, 250, true, true, 5000);

            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }
    }
}
