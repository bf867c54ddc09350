/*
 * Holds one private chat message with its sender and channel name.
 */
using System;

namespace com.melnezo.garvibex.core.client.network.signal
{
    public class ChatPrivateMessageSignalArgs
    {
        public String Sender;
        public Object Message;
        public String ChannelName;
    }
}
