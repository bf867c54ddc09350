using com.melnezo.garvibex.core.client.network;
using System.Security.Cryptography;

namespace com.melnezo.garvibex.unity.common.command
{
    /// <summary>
    /// Class base cho Mot so loai command khong phai Game Command, nhu command Login, command Logout,...
    /// Keeps current values of the protocol (current client request).
    /// </summary>
    public abstract class BaseCommands : CommandBase
    {
        public BaseCommands(short COMMAND_CODE, bool autoFlag = false)
            : base(COMMAND_CODE, default(EChannel), false, true, autoFlag)
        {

        }
    }
}
