/*
 * Scene data handed to the login screen, carrying why the previous session ended.
 */
using com.melnezo.garvibex.unity.common;

namespace com.melnezo.garvibex.unity.login
{
	public class LoginData
	{
		public readonly ELogoutReason LogoutReason;

		public LoginData(ELogoutReason logoutReason)
		{
			this.LogoutReason = logoutReason;
		}
	}
}
