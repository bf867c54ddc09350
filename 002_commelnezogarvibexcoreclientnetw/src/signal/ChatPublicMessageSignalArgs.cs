/*
 * Holds a chat channel name with arrays of senders and messages.
 */
using System;

namespace com.melnezo.garvibex.core.client.network.signal
{
    public class ChatPublicMessageSignalArgs
    {
        public String ChannelName;
        public String[] Senders;
        public Object[] Messages;
        
    }
}
