/*
 * Declares a contract for filling a T from a string-keyed dictionary.
 */
using System.Collections.Generic;

namespace dorlavex.share
{
    public interface IJsonDeserializable<T>
    {
        T ParseFromDictionary(Dictionary<string, object> dic);
    }
}
