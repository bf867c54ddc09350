/*
 * Builds the account-login network request. The constructor stores its arguments on read-only
 * fields and writes ten of them into numbered parameter slots, starting at the custom index. The
 * plain password stays on the object, but only its simple hash is written into a slot. Slot order
 * is positional, so inserting or reordering assignments shifts every later parameter.
 */
using dorlavex.share.network;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.share.extensions;

namespace com.melnezo.garvibex.unity.login.command
{
	public class LoginCommand : CommandBase
	{
		public readonly string CoreServerAddress;
		public readonly string AccountType;
		public readonly bool IsNewSignUp;
		public readonly string ClientVersion;
		public readonly string ServerType;
		public readonly string ClientType;
		public readonly int IsGetFullInfo;

		/// <summary>
		/// These two fields are writable, but the parameter slots are filled once in the
		/// constructor. Changing the fields later does not change what was written there.
		/// </summary>
		public string AccCode;
		public string AccName;

		public readonly string AccPw;
		public readonly string AccPwHash;
		public readonly string DeviceId0;
		public readonly string DeviceId1;
		public readonly string DeviceId2;


		public LoginCommand(string strClientVersion, string strServerType, string strClientType, int nIsGetFullInfo, string coreServerAddress,
			string strAccCode, string strAccName, string strAccPw, string strDeviceId0,
			string strDeviceId1, string strDeviceId2, bool isNewSignUp) : base(NetworkCommandConstants.COMMAND_CODE_AccLogin, EChannel.Unreliable, true, true, false)
		{
			this.CoreServerAddress = coreServerAddress;
			this.IsNewSignUp = isNewSignUp;
			this.ClientVersion = strClientVersion;
			this.ServerType = strServerType;
			this.ClientType = strClientType;
			this.IsGetFullInfo = nIsGetFullInfo;
			this.AccCode = strAccCode;
			this.AccName = strAccName;
			this.AccPw = strAccPw;
			// Only this hash goes into the request parameters; AccPw is kept on the object alone.
			this.AccPwHash = strAccPw.GetSimpleHash();
			this.DeviceId0 = strDeviceId0;
			this.DeviceId1 = strDeviceId1;
			this.DeviceId2 = strDeviceId2;

			// With custom index n, ClientVersion sits at n, AccPwHash at n + 6 and DeviceId2 at n
			// + 9.
			short paramIdx = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
			base[paramIdx++] = this.ClientVersion;
			base[paramIdx++] = this.ServerType;
			base[paramIdx++] = this.ClientType;
			base[paramIdx++] = this.IsGetFullInfo;
			base[paramIdx++] = this.AccCode;
			base[paramIdx++] = this.AccName;
			base[paramIdx++] = this.AccPwHash;
			base[paramIdx++] = this.DeviceId0;
			base[paramIdx++] = this.DeviceId1;
			base[paramIdx++] = this.DeviceId2;
		}


	}
}
