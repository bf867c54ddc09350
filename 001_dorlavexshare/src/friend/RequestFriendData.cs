/*
 * RequestFriendData holds a friend request: the sender's name and the target's ID and name, read
 * from a dictionary.
 */
using System.Collections.Generic;

using com.melnezo.garvibex.core.share.extensions;

namespace dorlavex.share.friend
{
    public class RequestFriendData : IJsonDeserializable<RequestFriendData>
    {
        public string FromUserName;
        public string ToUserID;
        public string ToUserName;

        /// <summary>
        /// Unlike the other parsers, this one has no null-dictionary check before reading keys.
        /// </summary>
        public RequestFriendData ParseFromDictionary(Dictionary<string, object> dic)
        {
            this.FromUserName = dic.GetString("FromUserName", null);
            this.ToUserID = dic.GetString("ToUserID", null);
            this.ToUserName = dic.GetString("ToUserName", null);
            return this;
        }
    }
}
