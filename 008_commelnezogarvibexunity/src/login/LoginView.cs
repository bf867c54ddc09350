/*
 * Runs the login scene: it fills and clears the input fields, checks what the player types, and
 * passes login, sign-up and forgot-password requests to the presenter on a background task through
 * MyTask.Run. A login or sign-up request first passes local validation and a reachability check.
 * DisableInput(true) then shows the waiting panel and re-arms the single network-error alert. The
 * handlers named On... hide the panel and show a message box or a tooltip, and OnLoginSuccess
 * switches to the Room scene. The password typed at click time is held in _AccLastPw_Raw until
 * OnLoginSuccess writes it to LocalStorage, together with the remember flag that InitAwake reads
 * when the view next starts.
 */
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.client.unity.extensions;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.unity.app;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.common.model;
using com.melnezo.garvibex.unity.widgets.dialog;
using com.melnezo.garvibex.unity.widgets.input;
using com.melnezo.garvibex.unity.widgets.panel;
using com.melnezo.garvibex.unity.widgets.tooltip;
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using com.melnezo.garvibex.core.client.unity;
using com.melnezo.garvibex.unity.home;
using Extensions = com.melnezo.garvibex.core.client.unity.extensions.Extensions;

namespace com.melnezo.garvibex.unity.login
{
    /// <summary>
    /// Screen component for the login scene. Its public GameObject fields are serialized by Unity
    /// and are never assigned in this code except to null, so they must be set from the scene. The
    /// public parameterless On...Clicked methods act as UI handlers, and most of them go through
    /// AppView.HasClick before doing anything.
    /// </summary>
    public class LoginView : UICommandView<LoginPresenter>
    {
        /// <summary>
        /// SetupLoginPanel and SetupSignUpPanel always switch these two containers as a pair.
        /// OnLoginSuccess uses whether the login container is active to decide how the password is
        /// saved.
        /// </summary>
        public GameObject _loginContainer;
        public GameObject _signupContainer;

        /// <summary>
        /// The forgot-password handlers and OnForgotPasswordSuccess swap these two widgets against
        /// each other. SetupLoginPanel only hides _WidgetForgotPass.
        /// </summary>
        public GameObject _WidgetLoginContainer;
        public GameObject _WidgetForgotPass;

        /// <summary>
        /// Each field is a GameObject that carries a UIInput. Its GameObject name is the key passed
        /// to InputValueManager.Get when the typed value is read, so the field names have to stay
        /// distinct.
        /// </summary>
        public GameObject _txtLoginAccountName;
        public GameObject _txtLoginPassword;

        public GameObject _txtSignUpAccountName;
        public GameObject _txtSignUpPassword;
        public GameObject _txtSignUpRetypedPassword;
        public GameObject _txtSignUpEmail;
        public GameObject _txtForgotEmail;

        /// <summary>
        /// The remember-password toggle is read by name through InputValueManager, and
        /// ToBool(false) makes a missing value count as unchecked.
        /// </summary>
        public GameObject _chbLoginRemember;

        /// <summary>
        /// _isInitLoginPanel lets SetupLoginPanel clear and limit the login fields only once.
        /// Values that InitAwake fills in later, and any text the player types, therefore survive a
        /// return from the sign-up panel.
        /// </summary>
        private bool _isInitLoginPanel = false;
        private bool _isInitSignUpPanel = false;
        /// <summary>
        /// The flag is set when a network-error alert is shown and cleared only by
        /// DisableInput(true). One request therefore shows at most one alert, even when both core
        /// and master server errors arrive.
        /// </summary>
        private bool _isShowingDialogAlertNetworkConnectionError = false;
        /// <summary>
        /// Holds the password captured when a login or sign-up is sent. OnLoginSuccess saves it,
        /// and OnLoginError, OnSignUpError and DoSignupOAuth set it back to null.
        /// </summary>
        private string _AccLastPw_Raw = null;
        const string PREFAB_NAME_SIMPLE_AVATAR_SELECTOR = "Prefabs/SimpleAvatarSelector";

        /// <summary>
        /// The offline stage is read once in InitAwake from the LS_HOME_OS key, defaulting to 0.
        /// Only DoSignupOAuth sends this copy; OnSignUpButtonClicked reads the same key again.
        /// </summary>
        int OfflineStage = 0;
        protected override void InitAwake(object sceneData)
        {
            try
            {
                // Most handlers in this class wrap their body the same way and send any exception
                // to ExceptionManager.ProcessException instead of letting it leave the Unity
                // callback.
                base.InitAwake(sceneData);

                GameObject.Find("lblVersion").GetComponent<UILabel>().text = String.Format("v{0}", Device.GetAppVersion());

                // SetupLoginPanel must run before the fields are filled, because its first call
                // empties them. Reversing the order would wipe the saved account name and
                // password.
                SetupLoginPanel();
                // The saved password is restored only when the flag written by OnLoginSuccess
                // equals the string "1". Any other value, including null, leaves the password
                // field empty.
                var bIsSavePw = Equals("1", LocalStorage.GetString("LSLOk_IsSavePw"));
                this._txtLoginAccountName.GetComponent<UIInput>().value = CMyGlobalData.LoginOk_AccName;
                this._txtLoginPassword.GetComponent<UIInput>().value = bIsSavePw ? CMyGlobalData.LoginOk_AccPw : String.Empty;
                OfflineStage = LocalStorage.GetInt32("LS_HOME_OS", 0);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// Clears the scene object references before base.Destroy. That call sits outside the try
        /// block, so it still runs if clearing the references throws.
        /// </summary>
        protected override void Destroy()
        {
            try
            {
                this._loginContainer = null;
                this._signupContainer = null;

                this._txtLoginAccountName = null;
                this._txtLoginPassword = null;

                this._txtSignUpAccountName = null;
                this._txtSignUpPassword = null;
                this._txtSignUpRetypedPassword = null;
                this._txtForgotEmail = null;
                this._txtSignUpEmail = null;

                this._chbLoginRemember = null;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }

            base.Destroy();
        }
        protected override void OnRevealed(object sceneData)
        {
            try
            {
                var msg = "Login.OnRevealed: Server_strMinClientVersionCode=" + CMyGlobalData.Server_strMinClientVersionCode;
                LogManager.LogError(msg);

                // The base class handles the reveal first, and only then is the logout reason
                // examined.
                base.OnRevealed(sceneData);

                // Scene data that is null or is not a LoginData shows nothing. Otherwise the
                // logout reason selects either a message box or an automatic action.
                LoginData data = sceneData as LoginData;
                if (data == null)
                    return;

                switch (data.LogoutReason)
                {
                    case ELogoutReason.ServerConnectError:
                        AppView.MyShowTextBox(false, null, CMyLanguage.GetMsg(CMyLanguage.SL20_LOGIN_MESSAGE_SERVER_CONNECT_ERROR));
                        break;
                    case ELogoutReason.ServerForce:
                        AppView.MyShowTextBox(false, null, CMyLanguage.GetMsg(CMyLanguage.SL19_LOGIN_MESSAGE_SERVER_FORCE));
                        break;
                    case ELogoutReason.ServerKick:
                        AppView.MyShowTextBox(false, null, CMyLanguage.GetMsg(CMyLanguage.SL18_LOGIN_MESSAGE_SERVER_KICK));
                        break;
                    case ELogoutReason.Relogin:
                        {
                            // Relogin resubmits whatever the login fields hold, which InitAwake
                            // prefilled from CMyGlobalData. The request goes through the same
                            // click gate, validation and network check as a manual press.
                            this.OnLoginButtonClicked();
                            break;
                        }
                    case ELogoutReason.MyTest99:
                        {
                            String strAccCode = "H28";
                            String strAccName = "TestUser28";
                            String strAccPw = "<password>";
                            
                            String strMasterServerIP = "VN.HN0";
                            String strMasterServerName = "VN.Hà Nội.0";
                            String strServerAddr = "Type=TCP:IP:P;Address=203.0.113.10:443;TimeOut=3000;Password=<password>";
                            String strServerIp = "ASIAPACIFIC";

                            // This branch stores server core information in CMyGlobalData and then
                            // calls Presenter.DoLogin directly on a background task. It skips form
                            // validation, the reachability check, DisableInput and the
                            // _AccLastPw_Raw capture.
                            CMyGlobalData.Cache_ServerCoreInfo(strMasterServerIP, strMasterServerName, strServerIp, strServerAddr, String.Empty, String.Empty, String.Empty);

                            MyTask.Run(() => { this.Presenter.DoLogin(strAccName, strAccPw, strAccCode, strServerAddr); });
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        internal void OnCoreServerError(EServerError error, object objParam)
        {
            try
            {
                // HELO_ClientKicked returns before anything else, so the waiting panel stays as it
                // is for that error.
                if (error == EServerError.HELO_ClientKicked)
                    return;

                // For every other error the waiting panel is hidden, but the alert is shown only
                // if none has appeared since the last DisableInput(true).
                this.DisableInput(false);

                if (this._isShowingDialogAlertNetworkConnectionError)
                    return;

                this._isShowingDialogAlertNetworkConnectionError = true;

                // objParam and the error value are the arguments used to format the
                // connection-error text.
                AppView.MyShowTextBox(false, null, CMyLanguage.GetMsgWithFormat(CMyLanguage.SL20_LOGIN_MESSAGE_SERVER_CONNECT_ERROR, objParam, error));
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// Uses the same kick check and one-alert gate as OnCoreServerError. The box carries the
        /// system inform title, and its text is formatted with the master server address and the
        /// error code.
        /// </summary>
        internal void OnMasterServerError(EServerError error, string ErrCode, string masterseverAdr)
        {
            try
            {
                if (error == EServerError.HELO_ClientKicked)
                    return;

                this.DisableInput(false);

                if (this._isShowingDialogAlertNetworkConnectionError)
                    return;

                this._isShowingDialogAlertNetworkConnectionError = true;

                AppView.MyShowTextBox(true, CMyLanguage.Cm_Sys_Inform, CMyLanguage.GetMsgWithFormat(CMyLanguage.SL20_LOGIN_MESSAGE_SERVER_CONNECT_ERROR, masterseverAdr, ErrCode));
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        /// <summary>
        /// Reuses the connection-error text with the address and the code. It neither checks the
        /// one-alert flag nor touches the waiting panel.
        /// </summary>
        internal void OnForGotPassError(string ErrCode, string masterseverAdr)
        {
            try
            {
                AppView.MyShowTextBox(true, CMyLanguage.Cm_Sys_Inform, CMyLanguage.GetMsgWithFormat(CMyLanguage.SL20_LOGIN_MESSAGE_SERVER_CONNECT_ERROR, masterseverAdr, ErrCode));
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        internal void OnLoginSuccess(string AccName, string AccPw, string AccCode, string coreServerAddress, bool isAuth)
        {
            try
            {
                // The password is saved only when isAuth is false. The inner try keeps a storage
                // failure from stopping the panel hide and the scene change below.
                if (!isAuth)
                {
                    try
                    {
                        // The password is written first, and the unchecked-remember branch then
                        // overwrites it with an empty string.
                        LocalStorage.SetString("LSLOk_AccPw", _AccLastPw_Raw);

                        if (Definition.GetActive(this.GetLoginContainer()))
                        {
                            // Example: with the login container visible and the toggle unchecked,
                            // LSLOk_IsSavePw becomes "0" and LSLOk_AccPw is emptied, so InitAwake
                            // leaves the password field blank next time.
                            if (InputValueManager.Get(this._chbLoginRemember.name).ToBool(false))
                            {
                                LocalStorage.SetString("LSLOk_IsSavePw", "1");
                            }
                            else
                            {
                                LocalStorage.SetString("LSLOk_IsSavePw", "0");
                                LocalStorage.SetString("LSLOk_AccPw", String.Empty, true);
                            }
                        }
                        else
                        {
                            // This branch runs when the login container is hidden, as it is after
                            // SetupSignUpPanel, and it marks the password as saved.
                            LocalStorage.SetString("LSLOk_IsSavePw", "1");
                        }
                    }
                    catch (Exception ex11)
                    {
                        ExceptionManager.ProcessException(ex11);
                    }
                }
                WaitingPanel.Hide();
                this.DisableInput(false);

                // The Room scene is loaded only after the waiting panel has been hidden.
                SceneManagerUtils.GotoScene("Room", true, true, 1);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        internal void OnLoginError(bool isWrongUserNameOrPassword, string errorCode)
        {
            try
            {
                WaitingPanel.Hide();
                this.DisableInput(false);

                // Both kinds of error anchor the tooltip on the account-name field. A wrong name
                // or password gets fixed text; any other failure gets a message containing the
                // server error code.
                this.ShowTooltip(_txtLoginAccountName,isWrongUserNameOrPassword ? CMyLanguage.GetMsg(CMyLanguage.SL08_LOGIN_ERROR_SERVER_INVALID) : CMyLanguage.GetMsgWithFormat(CMyLanguage.SL09_LOGIN_ERROR_SERVER_UNKNOWN, errorCode));

                // Drops the password captured at click time so that it is not kept after a failed
                // attempt.
                this._AccLastPw_Raw = null;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        internal void OnSignUpError(string errorCode)
        {
            try
            {
                // Hides the panel directly; this has the same effect as DisableInput(false), which
                // also leaves the alert flag untouched.
                WaitingPanel.Hide();

                // errorCode is used as the box text exactly as received, without a CMyLanguage
                // lookup.
                AppView.MyShowTextBox(false, null, errorCode);

                this._AccLastPw_Raw = null;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        internal void OnForgotPasswordSuccess(string email)
        {
            try
            {
                // Returns the view from the forgot-password widget to the login widget.
                this._WidgetLoginContainer.SetActive(true);
                this._WidgetForgotPass.SetActive(false);
                // The email is stored under LSL_EM. SetupLoginPanel loads it into the forgot-email
                // field the first time it runs in a later view.
                LocalStorage.SetString("LSL_EM", email);
                var mg = CMyLanguage.GetMsgWithFormat(CMyLanguage.M002_Msg_GuildForCheckingEmailToResetPassword_P1, email);
                AppView.MyShowTextBox(false, "Inform", mg);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        internal void OnResetPasswordSuccess(string userName, string newPassword)
        {
            try
            {
                this.DisableInput(false);

                // The success text is formatted with both the user name and the new password.
                AppView.MyShowTextBox(false, null, CMyLanguage.GetMsgWithFormat(CMyLanguage.SL14_LOGIN_FORGETPASSWORD_MESSAGE_SUCCESS, userName, newPassword));
                // The new password goes straight into the login field, so the next login press
                // sends it.
                this._txtLoginPassword.GetComponent<UIInput>().value = newPassword;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        internal void OnResetPasswordError(string userName)
        {
            this.DisableInput(false);
            // The tooltip is anchored on the account-name field, and its text is formatted with
            // the app name and the user name.
            this.ShowTooltip(_txtLoginAccountName, CMyLanguage.GetMsgWithFormat(CMyLanguage.SL13_LOGIN_FORGETPASSWORD_MESSAGE_ERROR, CMyLanguage.Cm_Sys_AppName,userName));
        }
        internal void AskToInstallApp()
        {
        }

        internal void AskToUpdateNewAppVersion()
        {
        }

        /// <summary>
        /// Runs every time the sign-up panel opens and empties all four of its fields on each call.
        /// The name and password fields accept Login_nLengthMax characters, and the email field
        /// accepts 50.
        /// </summary>
        private void SetupSignUpPanel()
        {
            try
            {
                this.GetLoginContainer().SetActive(false);
                this.GetSignUpContainer().SetActive(true);

                UIInput uiInput = null;

                uiInput = this._txtSignUpAccountName.GetComponent<UIInput>();
                uiInput.characterLimit = CMyGlobalData.Login_nLengthMax;
                uiInput.value = String.Empty;

                uiInput = this._txtSignUpPassword.GetComponent<UIInput>();
                uiInput.characterLimit = CMyGlobalData.Login_nLengthMax;
                uiInput.value = String.Empty;

                uiInput = this._txtSignUpRetypedPassword.GetComponent<UIInput>();
                uiInput.characterLimit = CMyGlobalData.Login_nLengthMax;
                uiInput.value = String.Empty;

                uiInput = this._txtSignUpEmail.GetComponent<UIInput>();
                uiInput.characterLimit = 50;
                uiInput.value = String.Empty;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        private void SetupLoginPanel()
        {
            try
            {
                this.GetSignUpContainer().SetActive(false);
                this.GetLoginContainer().SetActive(true);

                // The forgot-password widget is hidden whenever the login panel is set up.
                this._WidgetForgotPass.SetActive(false);

                if (this._isInitLoginPanel == false)
                {
                    this._isInitLoginPanel = true;

                    UIInput uiInput = null;

                    uiInput = this._txtLoginAccountName.GetComponent<UIInput>();
                    uiInput.characterLimit = CMyGlobalData.Login_nLengthMax;
                    uiInput.value = String.Empty;

                    uiInput = this._txtLoginPassword.GetComponent<UIInput>();
                    uiInput.characterLimit = CMyGlobalData.Login_nLengthMax;
                    uiInput.value = String.Empty;

                    // The forgot-email field takes up to 50 characters and starts with the address
                    // that OnForgotPasswordSuccess last stored.
                    uiInput = this._txtForgotEmail.GetComponent<UIInput>();
                    uiInput.characterLimit = 50;
                    uiInput.value = LocalStorage.GetString("LSL_EM");
                }

                // Focus goes to the account field on every call, whether or not this is the first
                // setup.
                Definition.SetFocus(this._txtLoginAccountName);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        private GameObject GetSignUpContainer()
        {
            return _signupContainer;
        }

        private GameObject GetLoginContainer()
        {
            return _loginContainer;
        }
        private void OnSubmit()
        {
        }

        public void OnHotlineButtonClicked()
        {
            // When AppView.HasClick returns false the press is ignored.
            if (!AppView.HasClick()) return;
            Device.OpenPhoneCall("0123456789");
        }
        public void OnWebsiteButtonClicked()
        {
            // The log line is written before the click gate, so it also appears for presses that
            // the gate rejects.
            LogManager.LogError("OnWebsiteButtonClicked(): " + DateTime.Now.ToString("yyyyMMdd.HHmmss"));
            if (!AppView.HasClick()) return;
            Device.OpenWebsite("https://polylinewar.example");
        }

        public void OnLoginSignUpButtonClicked()
        {
            try
            {
                // Opens the sign-up panel, which also resets all of its fields.
                this.SetupSignUpPanel();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public void OnSignUpBackButtonClicked()
        {
            if (!AppView.HasClick()) return;
            // Returns to the login panel. After the first setup this keeps the text already in the
            // login fields.
            this.SetupLoginPanel();
        }

        public void OnLoginButtonClicked()
        {
            try
            {
                if (!AppView.HasClick()) return;

                String AccCode; String coreServerAddress;

                // Both values are trimmed, so leading and trailing spaces are never sent and never
                // count toward the length rules.
                String strAccName = InputValueManager.Get(this._txtLoginAccountName.name).ConvertString().Trim();
                String strAccPw = InputValueManager.Get(this._txtLoginPassword.name).ConvertString().Trim();

                // The validator sets focus and shows any tooltip itself, so this early return
                // needs no extra message.
                if (!this.ValidateLoginForm(strAccName, strAccPw)) return;

                String strAccNameAsKey = strAccName.ToUpper();
                // The password is captured before the network check, so it stays set even when
                // that check fails.
                this._AccLastPw_Raw = strAccPw;

                CMyGlobalData.LoginCurr_AccName = strAccName;
                // Looks up the account code and the core server address for this name in the
                // CMyGlobalData cache. Both out values are passed unchanged to Presenter.Login.
                CMyGlobalData.Cache_CkAndGetConnectInfo(strAccName, out AccCode, out coreServerAddress);
                if (!this.CheckNetworkAvailability()) return;

                // DisableInput(true) runs on the calling thread before the background task starts.
                // It shows the waiting panel and re-arms the network-error alert, and a handler
                // such as OnLoginSuccess or OnLoginError has to hide the panel afterwards.
                this.DisableInput(true); MyTask.Run(() => { this.Presenter.Login(strAccName, strAccPw, AccCode, coreServerAddress); });
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public void OnForgotPassButtonClicked()
        {
            try
            {
                // These two handlers only swap the login widget and the forgot-password widget;
                // they do not go through the click gate.
                this._WidgetLoginContainer.SetActive(false);
                this._WidgetForgotPass.SetActive(true);
                Definition.SetFocus(this._txtForgotEmail);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        public void OnForgotPassBackButtonClicked()
        {
            try
            {
                this._WidgetLoginContainer.SetActive(true);
                this._WidgetForgotPass.SetActive(false);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        public void OnSendEmailButtonClicked()
        {
            try
            {
                if (!AppView.HasClick()) return;

                string Email = InputValueManager.Get(this._txtForgotEmail.name).ConvertString().Trim();

                // A request is sent only after the address passes the email pattern and the
                // network is reachable. No waiting panel is shown for this request.
                if (!this.ValidateEmailForm(Email)) return;

                if (!this.CheckNetworkAvailability()) return;

                MyTask.Run(() => { this.Presenter.ForgotPassword(Email); });
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        public void OnSignUpButtonClicked()
        {
            try
            {
                if (!AppView.HasClick()) return;

                string AccName = InputValueManager.Get(this._txtSignUpAccountName.name).ConvertString().Trim();
                string AccPw = InputValueManager.Get(this._txtSignUpPassword.name).ConvertString().Trim();
                string retypedPass = InputValueManager.Get(this._txtSignUpRetypedPassword.name).ConvertString().Trim();
                string email = InputValueManager.Get(this._txtSignUpEmail.name).ConvertString().Trim();

                string signupOnline = LocalStorage.GetString("LSTO_HOME_ISONLINEREGISTERED");
                int signupOffline = LocalStorage.GetInt32("LS_HOME_OS", 0);
                // A user already registered online sends -1; otherwise the stored LS_HOME_OS value
                // is sent, for example 2.
                int nOfflineStageForSend = Equals(signupOnline, "1") == true ? -1 : signupOffline;

                if (CMyGlobalData.Client_PlatForm_bIsPC == true)
                {
                    // On PC the stage is raised to at least 3. An online-registered -1 becomes 3,
                    // a stored 2 becomes 3, and a stored 5 stays 5.
                    nOfflineStageForSend = Math.Max(3, nOfflineStageForSend);
                }

                // The name and both passwords must pass before the email is looked at. A bad email
                // alone does not block sign-up outright.
                if (!this.ValidateSignUpForm(AccName, AccPw, retypedPass)) return;

                // An invalid email opens a MyShowBox. Only a result of 3 from that box continues,
                // and it sends the email text as typed.
                if (!ValidateEmailForm(email)) {
                    MyShowBox box = Extensions.CreateGameObjectFromPrefab<MyShowBox>("Prefabs\\MyShowBox", false);
                    box.SetData(true, CMyLanguage.Cm_Sys_Inform, CMyLanguage.GetMsg(CMyLanguage.SL29_LOGIN_ERROR_SIGNUP_EMAIL_INVALID), true);

                    MyPanel.Show(box, DialogBase.AnimationType.SCALE,
                     (result, input) =>
                     {
                         try
                         {
                             if (result == 3)
                             {
                                 // The closure reuses the name, password, email and stage computed
                                 // before the box opened. It repeats the capture, network check
                                 // and waiting-panel steps of the else branch.
                                 this._AccLastPw_Raw = AccPw;
                                 CMyGlobalData.LoginCurr_AccName = AccName;
                                 if (!this.CheckNetworkAvailability()) return;
                                 this.DisableInput(true);
                                 MyTask.Run(() => { this.Presenter.SignUp(AccName, AccPw, email, nOfflineStageForSend); });
                             }
                         }
                         catch (Exception ex)
                         {
                             ExceptionManager.ProcessException(ex);
                         }
                     });
                }
                else
                {
                    // With a valid email, sign-up runs the same steps as the login press: capture
                    // the password, record the name, check reachability, show the waiting panel,
                    // then call the presenter on a background task.
                    this._AccLastPw_Raw = AccPw;
                    
                    CMyGlobalData.LoginCurr_AccName = AccName;
                    if (!this.CheckNetworkAvailability()) return;
                    this.DisableInput(true);
                    MyTask.Run(() => { this.Presenter.SignUp(AccName, AccPw, email, nOfflineStageForSend); });
                }

            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        public void DoSignupOAuth(string linkAccountID, string linkAccountName)
        {
            try
            {
                this._AccLastPw_Raw = null;

                // The input dialog checks the typed name with ValidateUserName and limits it to
                // Login_nLengthMax characters.
                InputBodyDialog body = Extensions.CreateGameObjectFromPrefab<InputBodyDialog>("InputBodyDialog");
                body.SetData(CMyLanguage.GetMsgWithFormat(CMyLanguage.SL02_LOGIN_INPUT_PLAYER_NAME_DESCRIPTION, CMyLanguage.Cm_Sys_AppName),
                    null,
                    CMyLanguage.GetMsgWithFormat(CMyLanguage.SL04_LOGIN_ERROR_INPUT_ACCOUNT_PATTERN, CMyGlobalData.Login_nLengthMin, CMyGlobalData.Login_nLengthMax),
                    true, true, CMyGlobalData.Login_nLengthMax,
                    this.ValidateUserName);

                Dialog dlg = Dialog.Show(CMyLanguage.GetMsg(CMyLanguage.SL01_LOGIN_INPUT_PLAYER_NAME_TITLE), body,
                    DialogBase.AnimationType.SCALE,
                    (ret, text) =>
                    {
                        try
                        {
                            // Any result other than 3 closes without signing up. A name that is
                            // empty after trimming also stops here.
                            if (ret != 3)
                                return;

                            string AccName = text.ConvertString().Trim();
                            string mail = null;

                            if (String.IsNullOrEmpty(AccName)) return;
                            // The password is built by Presenter.GenerateOAuthPassword from the
                            // name and linkAccountID. The email is null, and OfflineStage is the
                            // value read in InitAwake.
                            MyTask.Run(() => { this.Presenter.SignUp(AccName, this.Presenter.GenerateOAuthPassword(AccName, linkAccountID), mail, OfflineStage); });
                        }
                        catch (Exception ex)
                        {
                            ExceptionManager.ProcessException(ex);
                        }
                    });
                // The dialog cannot be dismissed by tapping its background.
                dlg.HideWhenClickBackground = false;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        public void OnLoginResetPasswordButtonClicked()
        {
            try
            {
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        public void OnLoginRememberPasswordValueChanged()
        {
            try
            {
                if (UIToggle.current == null || UIToggle.current.value)
                    return;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        public void OnHomeButtonClicked()
        {
            if (!AppView.HasClick()) return;
            // Leaves for the Home scene after passing the click gate.
            SceneManagerUtils.GotoScene("Home", true, true, null);
        }

        /// <summary>
        /// Follows the validator convention: null means valid, an empty string means blank input
        /// and sets focus without a tooltip, and any other string is the message to show. The name
        /// is checked first, so only one field is flagged per press.
        /// </summary>
        private bool ValidateLoginForm(string userName, string password)
        {
            try
            {
                string error = this.ValidateUserName(userName);
                if (error != null)
                {
                    Definition.SetFocus(this._txtLoginAccountName);
                    if (error != String.Empty)
                    {
                        ShowTooltip(_txtLoginAccountName, error);
                    }
                    return false;
                }

                error = this.ValidatePassword(password);
                if (error != null)
                {
                    Definition.SetFocus(this._txtLoginPassword);
                    if (error != String.Empty)
                    {
                        ShowTooltip(_txtLoginPassword, error);
                    }
                    return false;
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
        /// Checks the name, the password, the retyped password and finally whether the two match,
        /// stopping at the first failure. Two passwords that each pass the rules but differ fail
        /// only at the last step, which has its own mismatch message.
        /// </summary>
        private bool ValidateSignUpForm(string userName, string password, string retypedPassword)
        {
            try
            {
                string error = this.ValidateUserName(userName);

                if (error != null)
                {
                    Definition.SetFocus(this._txtSignUpAccountName);
                    if (error != String.Empty)
                    {
                        ShowTooltip(_txtSignUpAccountName, error);
                    }
                    return false;
                }

                error = this.ValidatePassword(password);
                if (error != null)
                {
                    Definition.SetFocus(this._txtSignUpPassword);
                    if (error != String.Empty)
                    {
                        ShowTooltip(_txtSignUpPassword, error);
                    }
                    return false;
                }

                error = this.ValidatePassword(retypedPassword);
                if (error != null)
                {
                    Definition.SetFocus(this._txtSignUpRetypedPassword);
                    if (error != String.Empty)
                    {
                        ShowTooltip(_txtSignUpRetypedPassword, error);
                    }
                    return false;
                }

                if (password != retypedPassword)
                {
                    Definition.SetFocus(this._txtSignUpRetypedPassword);
                    ShowTooltip(_txtSignUpRetypedPassword, CMyLanguage.GetMsg(CMyLanguage.SL17_PasswordConfirmation_NotMatch));
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
                return false;
            }
        }

        private bool ValidateEmailForm(string email)
        {
            try
            {
                string pattern = @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*";

                Regex rg = new Regex(pattern);
                if (string.IsNullOrEmpty(email) || !rg.IsMatch(email))
                {
                    ShowTooltip(_txtSignUpEmail, "Invalid Email");
                    return false;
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
        /// Applies the name check of ValidateLoginForm alone and flags the login account field.
        /// </summary>
        private bool ValidateResetPasswordForm(string userName)
        {
            try
            {
                string error = this.ValidateUserName(userName);
                if (error != null)
                {
                    Definition.SetFocus(this._txtLoginAccountName);
                    if (error != String.Empty)
                    {
                        ShowTooltip(_txtLoginAccountName, error);
                    }
                    return false;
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
        /// Returns String.Empty for null or blank input after trimming. It returns the length
        /// message when the length is outside Login_nLengthMin to Login_nLengthMax, the pattern
        /// message when CMyUtils rejects the name, and null when the name is valid. An exception
        /// also yields String.Empty, which callers treat as a failure with no tooltip.
        /// </summary>
        private string ValidateUserName(string userName)
        {
            try
            {
                if (String.IsNullOrEmpty(userName)) return String.Empty;
                userName = userName.Trim(); if (String.IsNullOrEmpty(userName)) return String.Empty;

                if (userName.Length < CMyGlobalData.Login_nLengthMin || userName.Length > CMyGlobalData.Login_nLengthMax)
                    return CMyLanguage.GetMsgWithFormat(CMyLanguage.SL10_LOGIN_ERROR_INPUT_ACCOUNT_LENGTH, CMyGlobalData.Login_nLengthMin, CMyGlobalData.Login_nLengthMax);

                if (CMyUtils.MyCk_InvalidGameObjName(userName))
                    return CMyLanguage.GetMsgWithFormat(CMyLanguage.SL04_LOGIN_ERROR_INPUT_ACCOUNT_PATTERN, CMyGlobalData.Login_nLengthMin, CMyGlobalData.Login_nLengthMax);

                return null;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
                return String.Empty;
            }
        }

        /// <summary>
        /// Uses the same return convention as ValidateUserName but does not trim, so any spaces the
        /// caller passes count toward the length and reach CMyUtils.MyCk_InvalidGamePw.
        /// </summary>
        private string ValidatePassword(string password)
        { 
            try
            {
                if (String.IsNullOrEmpty(password)) return String.Empty;
                if ((password.Length < CMyGlobalData.Login_nLengthMin) || (password.Length > CMyGlobalData.Login_nLengthMax))
                    return CMyLanguage.GetMsgWithFormat(CMyLanguage.SL11_LOGIN_ERROR_INPUT_PASSWORD_LENGTH, CMyGlobalData.Login_nLengthMin, CMyGlobalData.Login_nLengthMax);

                if (CMyUtils.MyCk_InvalidGamePw(password))
                    return CMyLanguage.GetMsgWithFormat(CMyLanguage.SL05_LOGIN_ERROR_INPUT_PASSWORD_PATTERN, CMyGlobalData.Login_nLengthMin, CMyGlobalData.Login_nLengthMax);

                return null;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
                return String.Empty;
            }
        }

        private void DisableInput(Boolean disable)
        {
            if (disable)
            {
                // Only the true branch clears the alert flag. Hiding the panel after an error
                // therefore keeps further alerts suppressed until the next request starts.
                this._isShowingDialogAlertNetworkConnectionError = false;
                WaitingPanel.Show(CMyLanguage.Cm_Sys_NetworkConnecting, true, false);
            }
            else
                WaitingPanel.Hide();
        }
        private Boolean CheckNetworkAvailability()
        {
            // Unity reports NotReachable only when there is no network at all. Carrier or
            // local-network reachability passes without confirming that any server answers.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                AppView.MyShowTextBox(false, null, CMyLanguage.GetMsg(CMyLanguage.SL06_LOGIN_NETWORK_UNAVAILABLE_DESKTOP));
                return false;
            }
            return true;
        }


        public void ShowTooltip(GameObject obj, string text)
        {
            try
            {
                // Every call creates a new tooltip label under Root, at most a third of the screen
                // wide, so repeated errors stack separate labels.
                TooltipLabel newLabel = TooltipManager.CreateTooltipLabel(Root.gameObject);
                newLabel.SetChildrenPivot(UIWidget.Pivot.Right);
                newLabel.SetText(text, Definition.ScreenWidth / 3);
                Vector3 position = TooltipManager.GetLocalPosition(obj, UIWidget.Pivot.Left);
                // Places the label 20 units to the left of the target's left edge, keeping the
                // same height and depth.
                position = new Vector3(position.x - 20, position.y, position.z);

                // Move receives the same start and end position, so the label stays in place while
                // Alpha animates it from 0 to 1.
                newLabel.Move(position, position, 0, false).Alpha(0, 1, 250, true, true, 5000);

            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
    }
}
