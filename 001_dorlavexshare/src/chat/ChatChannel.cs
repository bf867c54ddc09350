/*
 * ChatChannel is a chat channel that holds its type, its name, its member list and its last
 * action. All of these are read from a dictionary.
 */
using System.Collections.Generic;

using com.melnezo.garvibex.core.share.extensions;

namespace dorlavex.share.chat
{
    public class ChatChannel : IJsonDeserializable<ChatChannel>
    {
        /// <summary>
        /// This Private default only holds for an instance that is never parsed.
        /// ParseFromDictionary overwrites it, and a missing key gives 0 (None).
        /// </summary>
        public byte ChannelType = (byte)EChatChannelType.Private;

        public enum EChatChannelType : byte
        {
            None = 0,
            Global = 10,
            Notification = 15,
            Clan = 20,
            Invitation = 25,
            Group = 30,
            Private = 40,
        }

        public string ChannelID;
        public string ChannelName;
        public List<UserData> Actors;
        public ChatAction LastAction;

        public virtual ChatChannel ParseFromDictionary(Dictionary<string, object> dic)
        {
            if (dic == null) return null;

            this.ChannelID = dic.GetString("ChannelID", null);
            this.ChannelName = dic.GetString("ChannelName", null);
            this.ChannelType = dic.GetByte("ChannelType", 0);
            // LastAction is null when there is no LastAction dictionary, because ChatAction
            // returns null for a null input.
            this.LastAction = new ChatAction().ParseFromDictionary(dic.GetObject<Dictionary<string, object>, string, object>("LastAction", null));

            var actors = dic.GetObject<List<object>, string, object>("Actors", null);
            // A missing list gives Actors = null, not an empty list.
            if (actors == null) this.Actors = null;
            else
            {
                this.Actors = new List<UserData>();

                foreach (var actor in actors)
                    this.Actors.Add(new UserData().ParseFromDictionary(actor as Dictionary<string, object>));
            }

            return this;
        }

    }
}
