/*
 * Presenter for the login screen that turns account-server results into view calls. On awake it
 * logs out of the external service when that is in use, dispatches a logout signal and drops the
 * stored profile. Each visit therefore starts signed out. The overridden callbacks cover login
 * success, login, sign-up, password-reset, master-server query and forgot-password replies. Each
 * maps the result to a view method and runs it through RunOnUnityThread, so the view is touched
 * only on the Unity thread.
 */
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.client.network.signal;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share.signal;
using dorlavex.share;
using dorlavex.share.network;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.common.model;
using System;
using System.Runtime.CompilerServices;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.unity.login.command;
using com.melnezo.garvibex.unity.common.signal;

namespace com.melnezo.garvibex.unity.login
{
	public class LoginPresenter : LoginableCommandPresenter<LoginView>
	{

		#region ResultCode 
		private const string PrcCmd_Acc_Account_Register_AccNameExisting = "Err.XWeb.0615_AccRegister_AccNameExisting";
		private const string PrcCmd_16_GetAccLocation_AccNameNotExist_Normal = "XWeb_1620_GetAccLocation_AccNameNotExist";
		private const string PrcCmd_16_GetAccLocation_AccNameNotExist_Ext = "XWeb_1630_GetAccLocation_OssUserNotExist";
		#endregion

		#region 伺服器 ResultCode 改變字串
		/// <summary>
		/// Sign-up error codes, upper-cased in the constructor so GetSingUpErr can match them
		/// case-insensitively by upper-casing the incoming code too.
		/// </summary>
		private string Location_Add;
		private string AccNameExisting;
		private string AccNameInvalid;
		private string AccPwInvalid;
		private string CallXWebErr;
		private string UEmailExisting;
		#endregion
		public enum ESignUpErrorCode
		{
			AccountIsExisted = 0,
			Unknown = 1
		}

		/// <summary>
		/// Marks this presenter as the login screen and turns on both disconnect options that the
		/// base class reads.
		/// </summary>
		public LoginPresenter() : base()
		{
			this.Location_Add = "Err.MstWeb_Acc_Location_Add".ToUpper();
			this.AccNameExisting = "Err.MstWeb_Acc_Location_Add_AccNameExisting".ToUpper();
			this.AccNameInvalid = "Err.MstWeb_Acc_Location_Add_AccNameInvalid".ToUpper();
			this.AccPwInvalid = "Err.MstWeb_Acc_Location_Add_AccPwInvalid".ToUpper();
			this.CallXWebErr = "Err.MstWeb_Acc_Location_Add_CallXWebErr".ToUpper();
			this.UEmailExisting = "Err.MstWeb_Acc_Location_Add_UEmailExisting".ToUpper();
			_screen = EScreen.Login;
			_optionDisconnectCoreNetwork = true;
			_optionDisconnectExtNetwork = true;
		}

		public override void InitAwake(object sceneData)
		{
			try
			{
				base.InitAwake(sceneData);
				// The external logout needs both the manager and a profile, because it passes the
				// profile's account code.
				if (IsUseExtNetwork)
				{
					if (ExtManager != null && MyProfile != null)
						ExtManager.Logout(MyProfile.MyAccountCode);
				}

				// The signal and the profile removal come after the external logout, because that
				// logout still reads MyProfile.MyAccountCode.
				SignalManager.GetSignal<LogoutSignalArgs>().Dispatch(false);
				DestroyMyProfile();

			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}

		public override void OnRevealed(object sceneData)
		{
			try
			{
				base.OnRevealed(sceneData);

				// The as cast yields null for missing or other scene data, which skips the reason
				// check.
				LoginData myData = sceneData as LoginData;
				if (myData != null)
				{
					switch (myData.LogoutReason)
					{
						case ELogoutReason.ServerConnectError:
						case ELogoutReason.ServerForce:
						case ELogoutReason.ServerKick:
							break;
					}
				}

			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}

		override protected void OnCoreServerError(ServerErrorSignalArgs[] args)
		{
			try
			{
				// A null array or null entry is skipped; each remaining error gets its own queued
				// view call.
				if (args == null) { return; }

				foreach (ServerErrorSignalArgs eachArg in args)
				{
					if (eachArg == null) { continue; }

					// Copied into loop-local variables so each queued lambda keeps its own error
					// and parameter.
					EServerError er = eachArg.Error;
					object obj = eachArg.ObjParam;

					this.RunOnUnityThread(() =>
					{
						this.View.OnCoreServerError(er, obj);
					});
				}
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}

		override protected void OnReady(string AccName, string AccPw, string AccCode, string coreServerAddress, string accType)
		{
			try
			{

				this.RunOnUnityThread(() =>
				{
					// Any account type other than "0" is passed as true; for example, "F" gives
					// true here and also sets the signal's last flag below.
					this.View.OnLoginSuccess(AccName, AccPw, AccCode, coreServerAddress, accType != "0");
				});
				// Dispatched on the calling thread, without waiting for the queued view update.
				SignalManager.GetSignal<LoginSignalArgs>().Dispatch(new LoginSignalArgs(AccCode, AccName, true, accType == "F"));

			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}

		override protected void OnLoginError(string errorCode)
		{
			try
			{
				// Only the unknown-name and wrong-password codes count as bad credentials, and any
				// other code goes to the view as a general error. A null code compares false to
				// both.
				bool isWrongUserNameOrPassword = string.Equals(errorCode, CMyCmError.PrcCmd_4115_AccLogin_AccNameNotExist)
					|| string.Equals(errorCode, CMyCmError.PrcCmd_4120_AccLogin_InvalidPassword);
				this.RunOnUnityThread(() =>
				{
					this.View.OnLoginError(isWrongUserNameOrPassword, errorCode);
				});
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}

		override protected void OnSignUpError(string errorCode)
		{
			try
			{
				// The code is translated to a localized message before being queued for the view.
				string ErrorCode = GetSingUpErr(errorCode);

				this.RunOnUnityThread(() =>
				{
					this.View.OnSignUpError(ErrorCode);
				});
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}

		override protected void OnResetPasswordError(string userName)
		{
			this.RunOnUnityThread(() =>
			{
				this.View.OnResetPasswordError(userName);
			});
		}

		override protected void OnResetPasswordSuccess(string userName, string newPassword)
		{
			this.RunOnUnityThread(() =>
			{
				this.View.OnResetPasswordSuccess(userName, newPassword);
			});
		}

		override protected void OnQueryMasterServerError(string errorCode, string masterseverAdr)
		{
			try
			{
				// An account-not-found reply from the location query is shown as a
				// wrong-credentials login error. Every other code is reported as a socket error
				// along with the server address.
				if (errorCode == PrcCmd_16_GetAccLocation_AccNameNotExist_Normal)
				{
					this.RunOnUnityThread(() =>
					{
						this.View.OnLoginError(true, errorCode);
					});
				}
				else
				{
					this.RunOnUnityThread(() =>
					{
						this.View.OnMasterServerError(EServerError.SocketError, errorCode, masterseverAdr);
					});
				}
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}

		#region BELRINIA
		private string GetSingUpErr(string errorCode)
		{
			// A null code throws here; OnSignUpError's catch takes it, and the view is not called.
			// For example, "err.mstweb_acc_location_add_accnameexisting" becomes equal to
			// AccNameExisting.
			errorCode = errorCode.ToUpper();
			if (errorCode.Equals(AccNameExisting))
			{
				return CMyLanguage.GetMsg(CMyLanguage.SL24_LOGIN_ERROR_SIGNUP_ACCNAME_EXISTING);
			}
			else if (errorCode.Equals(AccNameInvalid))
			{
				return CMyLanguage.GetMsg(CMyLanguage.SL25_LOGIN_ERROR_SIGNUP_ACCNAME_INVALID);
			}
			else if (errorCode.Equals(AccPwInvalid))
			{
				return CMyLanguage.GetMsg(CMyLanguage.SL26_LOGIN_ERROR_SIGNUP_ACCPW_INVALID);
			}
			else if (errorCode.Equals(UEmailExisting))
			{
				return CMyLanguage.GetMsg(CMyLanguage.SL27_LOGIN_ERROR_SIGNUP_UEMAIL_EXISTING);
			}
			else if (errorCode.Equals(CallXWebErr))
			{
				return CMyLanguage.GetMsg(CMyLanguage.SL28_LOGIN_ERROR_SIGNUP_CALL_XWEB);
			}
			else
			{
				// Any unmatched code falls through to a generic message that embeds the
				// upper-cased code.
				return CMyLanguage.GetMsgWithFormat(CMyLanguage.SL23_LOGIN_ERROR_SIGNUP_UNKNOWN, errorCode);
			}
		}

		override protected void OnProcessForgotPasswordReponse(string errorCode, string email, string masterseverAdr)
		{
			try
			{
				// Only the exact string "0" counts as success; null or any other code goes to the
				// error view.
				if (string.Equals(errorCode, "0"))
				{
					this.RunOnUnityThread(() =>
					{
						this.View.OnForgotPasswordSuccess(email);
					});
				}
				else
				{
					this.RunOnUnityThread(() =>
					{
						this.View.OnForGotPassError(errorCode, masterseverAdr);
					});
				}
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}
		#endregion

		private void CheckToInstallApp()
		{

		}




		private void CheckToUpdateNewAppVersion()
		{

		}
	}
}
