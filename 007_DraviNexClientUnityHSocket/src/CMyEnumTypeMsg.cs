using DraviNex.ClientUnity.CmLib;

namespace DraviNex.ClientUnity.HSocket
{
    /// <summary>
    /// The first byte of each message on the wire: the serializer's own type codes.
    /// </summary>
    public enum CMyEnumTypeMsg : byte
    {
        MsgCache = CMySerialize.TypeCode_DictionaryKeyShort,
        MsgEncrypt = CMySerialize.TypeCode_DictionaryKeyShort_Encrypted,
        HeartBeat = CMySerialize.TypeCode_Special_HeartBeat,
        ServerInfo = CMySerialize.TypeCode_Special_ServerInfo,
        MsgAck = CMySerialize.TypeCode_Special_MsgAck
    }
}
