/*
 * Request to reset a password by device. It writes the user ID and three device IDs into slots
 * from the custom index. The user name is kept only as a field for whoever handles the reply.
 */
using dorlavex.share.network;
using com.melnezo.garvibex.core.client.network;

namespace com.melnezo.garvibex.unity.login.command
{
	public class ResetPasswordCommand : CommandBase
	{
		public readonly string UserName;

		public ResetPasswordCommand(string userID, string userName, string deviceID0, string deviceID1, string deviceID2) :
			base(NetworkCommandConstants.COMMAND_CODE_ResetPwByDevice, EChannel.Unreliable, true, true, false)
		{
			this.UserName = userName;
			// Order matters: the user ID goes at the custom index and deviceID2 at the custom
			// index + 3.
			short paramIdx = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
			base[paramIdx++] = userID;
			base[paramIdx++] = deviceID0;
			base[paramIdx++] = deviceID1;
			base[paramIdx++] = deviceID2;
		}
	}
}
