using System;

namespace com.melnezo.garvibex.core.client.network.signal
{
    /// <summary>
    /// Status change of one chat user. Message only matters when GotMessage is true.
    /// </summary>
    public class ChatStatusChangedSignalArgs
    {
        /// <summary>
        /// Chat user id
        /// </summary>
        public String User;
        
        /// <summary>
        /// User status
        /// </summary>
        public Int32 Status;
        
        /// <summary>
        /// Has user status message included
        /// </summary>

        public Boolean GotMessage;
        
        /// <summary>
        /// User status message
        /// </summary>
        public Object Message;
    }
}
