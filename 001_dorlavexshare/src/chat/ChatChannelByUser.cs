/*
 * ChatChannelByUser adds this user's unread and unseen counters to a ChatChannel.
 */
using System.Collections.Generic;

using com.melnezo.garvibex.core.share.extensions;

namespace dorlavex.share.chat
{
    public class ChatChannelByUser : ChatChannel, IJsonDeserializable<ChatChannelByUser>
    {
        public int UnRead;
        public int UnSeen;

        /// <summary>
        /// This method uses "new", not "override". A call made through a ChatChannel reference runs
        /// only the base parse and leaves UnRead and UnSeen unset.
        /// </summary>
        public new virtual ChatChannelByUser ParseFromDictionary(Dictionary<string, object> dic)
        {
            if (dic == null) return null;

            base.ParseFromDictionary(dic);

            // int.MinValue is passed as the fallback, so a missing count can be told apart from a
            // real zero.
            this.UnRead = dic.GetInt32("UnRead", int.MinValue);
            this.UnSeen = dic.GetInt32("UnSeen", int.MinValue);

            return this;
        }
    }
}
