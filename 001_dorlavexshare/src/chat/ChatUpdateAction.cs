/*
 * ChatUpdateAction is a ChatAction extended with a channel ID, an avatar ID and an unread count.
 */
using System.Collections.Generic;

using com.melnezo.garvibex.core.share.extensions;

namespace dorlavex.share.chat
{
    public class ChatUpdateAction : ChatAction, IJsonDeserializable<ChatUpdateAction>
    {
        public string ChannelID;
        public string AvatarID;
        public int? Unread;

        /// <summary>
        /// This method hides the base method rather than overriding it. Calling through a
        /// ChatAction reference skips the three fields added here.
        /// </summary>
        public new virtual ChatUpdateAction ParseFromDictionary(Dictionary<string, object> dic)
        {
            if (dic == null) return null;

            base.ParseFromDictionary(dic);

            this.ChannelID = dic.GetString("ChannelID", null);
            this.AvatarID = dic.GetString("AvatarID", null);
            // The fallback is 0, not null, even though the field is nullable.
            this.Unread = dic.GetInt32("Unread", 0);

            return this;
        }
    }
}
