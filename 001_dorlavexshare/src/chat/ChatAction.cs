/*
 * ChatAction is one chat event, filled from a JSON-style dictionary by ParseFromDictionary.
 * ToChatUpdateAction copies its fields into the derived ChatUpdateAction type.
 */
using System;
using System.Collections.Generic;

using com.melnezo.garvibex.core.share.extensions;

namespace dorlavex.share.chat
{
    public class ChatAction : IJsonDeserializable<ChatAction>
    {
        /// <summary>
        /// These are the byte values that ChatActionType is expected to hold. The values 2 and 3
        /// are not defined.
        /// </summary>
        public enum EChatActionType : byte
        {
            TEXT = 0,
            FRIEND_REQUEST_MAKE = 1,
            FRIEND_REQUEST_ACCEPT = 4,
            FRIEND_BREAK = 5,
            NOTIFICATION = 6,
        }

        public string ChatID;
        public string ActorID;
        public string ActorName;
        public string Avatar;
        public string Data;

        public DateTime LastUpdatedTime;
        /// <summary>
        /// The type is stored as a raw byte, not as EChatActionType, so unknown values from the
        /// dictionary are kept unchanged.
        /// </summary>
        public byte ChatActionType;

        public virtual ChatAction ParseFromDictionary(Dictionary<string, object> dic)
        {
            // A null dictionary gives null rather than this, so a chained call such as new
            // ChatAction().ParseFromDictionary(x) can return null.
            if (dic == null) return null;

            this.ChatID = dic.GetString("ChatID", null);
            this.ActorID = dic.GetString("ActorID", null);
            this.ActorName = dic.GetString("ActorName", null);
            this.Avatar = dic.GetString("Avatar", null);
            this.Data = dic.GetString("Data", null);
            // DateTime.Parse throws if the stored string is not a parsable date.
            this.LastUpdatedTime = DateTime.Parse(dic.GetString("LastUpdatedTime", null));
            this.ChatActionType = dic.GetByte("ChatActionType", 0);

            return this;
        }

        public ChatUpdateAction ToChatUpdateAction()
        {
            // Only the fields of the base class are copied. ChannelID, AvatarID and Unread keep
            // their default values.
            ChatUpdateAction upAction = new ChatUpdateAction();
            upAction.ChatID = this.ChatID;
            upAction.ActorID = this.ActorID;
            upAction.ActorName = this.ActorName;
            upAction.Avatar = this.Avatar;
            upAction.Data = this.Data;
            upAction.LastUpdatedTime = this.LastUpdatedTime;
            upAction.ChatActionType = this.ChatActionType;
            return upAction;
        }
    }
}
