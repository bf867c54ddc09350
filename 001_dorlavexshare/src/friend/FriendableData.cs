/*
 * FriendableData is a friend candidate with an ID and a name. It can be parsed from a dictionary
 * and written back to one using the same keys, so the two directions round-trip.
 */
using System.Collections.Generic;

using com.melnezo.garvibex.core.share.extensions;

namespace dorlavex.share.friend
{
    public class FriendableData : IJsonDeserializable<FriendableData>, IJsonSerializable
    {
        public string ID;
        public string Name;

        public FriendableData ParseFromDictionary(Dictionary<string, object> dic)
        {
            if (dic == null) return null;

            this.ID = dic.GetString("ID", null);
            this.Name = dic.GetString("Name", null);

            return this;
        }

        public object ToSerializableObject()
        {
            // The keys match the ones ParseFromDictionary reads, so the result can be parsed back
            // into an equal object.
            var dic = new Dictionary<string, object>()
            {
                { "ID", ID },
                { "Name", Name }
            };

            return dic;
        }
    }
}
