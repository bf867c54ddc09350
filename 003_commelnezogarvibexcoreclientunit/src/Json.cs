using System.Collections;
using System.Collections.Generic;
using System.IO;
using com.melnezo.garvibex.core.client.network;
using dorlavex.share;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.melnezo.garvibex.core.client.unity
{
    /// <summary>
    /// JSON text to the plain tree the ParseFromDictionary readers take: objects become
    /// Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, whole numbers long, other numbers
    /// double; dates stay strings. Text that is not JSON gives null.
    /// </summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (string.IsNullOrEmpty(json)) return null;
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                    return ToPlain(JToken.ReadFrom(reader));
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dic = new Dictionary<string, object>();
                    foreach (var p in (JObject)token) dic[p.Key] = ToPlain(p.Value);
                    return dic;
                case JTokenType.Array:
                    var list = new List<object>();
                    foreach (var item in (JArray)token) list.Add(ToPlain(item));
                    return list;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }

    /// <summary>
    /// The Serialize / ConvertListToArray / ConvertArrayToList calls ExtManager makes: JSON of
    /// ToSerializableObject(), and the network layer's own list/array converters.
    /// </summary>
    public static class SerializeExtensions
    {
        public static string Serialize(this IJsonSerializable data)
        {
            return data == null ? null : JsonConvert.SerializeObject(data.ToSerializableObject());
        }

        public static string Serialize<T>(this IEnumerable<T> list) where T : IJsonSerializable
        {
            if (list == null) return null;
            var items = new List<object>();
            foreach (var item in list) items.Add(item == null ? null : item.ToSerializableObject());
            return JsonConvert.SerializeObject(items);
        }

        public static object ConvertListToArray(this IList list)
        {
            return NetworkConstants.ConvertListToArray(list);
        }

        public static object ConvertArrayToList(this IList array)
        {
            return NetworkConstants.ConvertArrayToList(array);
        }
    }
}
