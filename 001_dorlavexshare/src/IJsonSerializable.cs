/*
 * Declares a contract for turning an object into a serializable value.
 */
namespace dorlavex.share
{
    public interface IJsonSerializable
    {
        object ToSerializableObject();
    }
}
