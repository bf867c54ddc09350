/*
 * Signal arguments pairing a server control code with an Int16-keyed data dictionary. The
 * constructor asserts that the data is not null and then overwrites the 255 field default. Data is
 * readonly, but the code field stays publicly writable.
 */
using com.melnezo.garvibex.core.share;
using System;
using System.Collections.Generic;

namespace com.melnezo.garvibex.core.client.network.signal
{
    public class ServerControlSignalArgs
    {
        public Byte ServerControlCode = 255;
        public readonly IDictionary<Int16, Object> Data;

        public ServerControlSignalArgs (Byte serverControlCode,
                                        IDictionary<Int16, Object> data)
        {
            DebugManager.Assert(data != null);
            ServerControlCode = serverControlCode;
            Data = data;
        }

        public Byte GetServerControlCode()
        {
            return ServerControlCode;
        }
    }
}
