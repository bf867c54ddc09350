/*
 * Immutable login result: user id, name, whether the core server login succeeded, and whether the
 * account is a Facebook account.
 */
namespace com.melnezo.garvibex.unity.common.signal
{
	public class LoginSignalArgs
	{
		public readonly string UserID;
		public readonly string UserName;
		public readonly bool IsLoginedToCoreServer;
		public readonly bool IsFacebookAccount;

		public LoginSignalArgs(string userID, string userName, bool isLoginedToCoreServer, bool isFacebookAccount)
		{
			this.UserID = userID;
			this.UserName = userName;
			this.IsLoginedToCoreServer = isLoginedToCoreServer;
			this.IsFacebookAccount = isFacebookAccount;
		}
	}
}
