/*
 * Signal arguments carrying an EServerError and an optional object; ToString prints the error
 * name.
 */
using System;
using com.melnezo.garvibex.core.client.network;

namespace com.melnezo.garvibex.core.client.network.signal
{
    public class ServerErrorSignalArgs
    {
        public EServerError Error;

        public Object ObjParam;

        public override string ToString()
        {
            return Error.ToString();
        }
    }
}
