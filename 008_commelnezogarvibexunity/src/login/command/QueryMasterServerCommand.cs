/*
 * Request for the account's master-server location that also carries the caller's success and
 * error callbacks. Only the account type, user name and link-account ID are written into parameter
 * slots, in that order from the custom index. Password and link-account name are kept on the
 * object only.
 */
using dorlavex.share.network;
using com.melnezo.garvibex.core.client.network;
using System;
using System.Collections.Generic;

namespace com.melnezo.garvibex.unity.login.command
{
	/// <summary>
	/// 查詢大伺服器位置
	/// </summary>
	public class QueryMasterServerCommand : CommandBase
	{
		public readonly string AccountType;
		public readonly string UserName;
		public readonly string Password;
		public readonly string LinkAccountID;
		public readonly string LinkAccountName;
		/// <summary>
		/// Both callbacks receive this command back, so a handler can read the stored fields that
		/// were not sent.
		/// </summary>
		public readonly System.Action<QueryMasterServerCommand, string> OnError;
		public readonly System.Action<QueryMasterServerCommand, Dictionary<byte, Object>> OnSuccess;

		public QueryMasterServerCommand(string accountType, string userName, string password, string linkAccountID, string linkAccountName,
			System.Action<QueryMasterServerCommand, Dictionary<byte, Object>> onSuccess, System.Action<QueryMasterServerCommand, string> onError) :
			base(NetworkCommandConstants.COMMAND_CODE_GetAccLocation, EChannel.Unreliable, true, true, false)
		{
			this.AccountType = accountType;
			this.UserName = userName;
			this.Password = password;
			this.LinkAccountID = linkAccountID;
			this.LinkAccountName = linkAccountName;

			this.OnError = onError;
			this.OnSuccess = onSuccess;

			// With custom index n, accountType goes to n, userName to n + 1 and linkAccountID to n
			// + 2.
			short paramIdx = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
			base[paramIdx++] = accountType;
			base[paramIdx++] = userName;
			base[paramIdx++] = linkAccountID;
		}
	}
}
