using System;

namespace com.melnezo.garvibex.core.client.network
{
    /// <summary>
    /// Only C0 exists, and every command shown here is sent on it.
    /// </summary>
    public enum EChannel : Byte 
    {
        // stick back for smartfox reserved channel 0
        // so now, we begin our declaration from C0
        C0 = 0,
        Tcp,
        Unreliable
        
    }
}
