/*
 * Signal arguments for a command response that expose CommandClientSequence to code in the same
 * assembly.
 */
using System;

namespace com.melnezo.garvibex.core.client.network.signal
{
    public class ServerCommandResponseSignalArgs : NetworkEngineCommandResponse
    {
        internal Int32 GetClientSequence ()
        {
            return CommandClientSequence;
        }
    }
}
