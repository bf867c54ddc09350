/*
 * Received-data signal arguments that expose client sequence, result code and command code to code
 * in the same assembly.
 */
using System;

namespace com.melnezo.garvibex.core.client.network.signal
{
    public class ServerEventResponseSignalArgs : NetworkEngineReceivedData
    {
        internal Int32 GetClientSequence()
        {
            return CommandClientSequence;
        }

        internal String GetResultCode()
        {
            return ResultCode;
        }

        internal Int16 GetCommandCode()
        {
            return CommandCode;
        }
    }
}
