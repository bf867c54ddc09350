/*
 * Account registration request that writes all ten constructor arguments into consecutive
 * parameter slots from the custom index, in constructor order. The password is written as passed
 * in, with no hashing here. The three device IDs are sent but not kept as fields.
 */
using dorlavex.share.network;
using com.melnezo.garvibex.core.client.network;

namespace com.melnezo.garvibex.unity.login.command
{
	public class SignUpCommand : CommandBase
	{
		public readonly string UserName;
		public readonly string Password;
		public readonly string AgentID;
		public readonly string AccountType;
		public readonly string LinkAccountID;
		public readonly string LinkAccountName;
		public readonly string ServerID;


		public SignUpCommand(string userName, string password, string deviceID0,
			string deviceID1, string deviceID2, string agentID, string accountType,
			string linkAccountID, string linkAccountName, string serverID) :
			base(NetworkCommandConstants.COMMAND_CODE_AccRegister, EChannel.Unreliable, true, true, false)
		{
			this.UserName = userName;
			this.Password = password;
			this.AgentID = agentID;
			this.AccountType = accountType;
			this.LinkAccountID = linkAccountID;
			this.LinkAccountName = linkAccountName;
			this.ServerID = serverID;

			// With custom index n, userName goes to n, the device IDs to n + 2 through n + 4 and
			// serverID to n + 9. Changing the order shifts every later slot.
			short paramIdx = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
			base[paramIdx++] = userName;
			base[paramIdx++] = password;
			base[paramIdx++] = deviceID0;
			base[paramIdx++] = deviceID1;
			base[paramIdx++] = deviceID2;
			base[paramIdx++] = agentID;
			base[paramIdx++] = accountType;
			base[paramIdx++] = linkAccountID;
			base[paramIdx++] = linkAccountName;
			base[paramIdx++] = serverID;

		}
	}
}
