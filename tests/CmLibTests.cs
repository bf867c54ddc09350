/*
 * Checks two parts of the library. A dictionary with short keys and mixed values goes through the
 * serializer and comes back with equal values. Encrypting a byte range in place and then
 * decrypting it with the same arguments restores the original bytes and leaves the bytes before
 * the start index alone.
 */
using System;
using System.Collections.Generic;
using DraviNex.ClientUnity.CmLib;
using Xunit;

namespace Tests
{
    public class CmLibTests
    {
        [Fact]
        public void CommandDictionaryRoundTripsThroughTheSerializer()
        {
            var when = new DateTime(2026, 12, 14, 5, 30, 0);
            var dic = new Dictionary<short, object>
            {
                { 10, (short)200 }, { 20, 12345 }, { 25, (byte)1 }, { 13, when }, { 304, 1500L },
                { 11, "R" }, { 301, new List<string> { "1|Room1|0|50", "2|Room2|3|50" } },
                { 302, new List<object> { "x", 7, (byte)2 } }, { 303, new byte[] { 1, 2, 3 } },
                { 305, true }, { 306, 2.5 }, { 307, null }, { 308, "" },
            };
            var buff = CMySerialize.GetNewBufferDefault();
            CMySerialize.SerializeObject(ref buff, dic);
            byte[] bytes = buff.ToArray();
            // The serialized buffer opens with the type code for a dictionary keyed by short.
            Assert.Equal(CMySerialize.TypeCode_DictionaryKeyShort, bytes[0]);

            int idx = 0;
            IDictionary<short, object> back = new Dictionary<short, object>();
            CMySerialize.DeSerializeDictionary(ref bytes, ref idx, ref back);

            // The read index ends at the buffer's length, so reading back the dictionary used
            // every byte written.
            Assert.Equal(bytes.Length, idx);
            Assert.Equal((short)200, back[10]);
            Assert.Equal(12345, back[20]);
            Assert.Equal((byte)1, back[25]);
            Assert.Equal(when, back[13]);
            Assert.Equal(1500L, back[304]);
            Assert.Equal("R", back[11]);
            Assert.Equal(new List<string> { "1|Room1|0|50", "2|Room2|3|50" }, (List<string>)back[301]);
            Assert.Equal(new List<object> { "x", 7, (byte)2 }, (List<object>)back[302]);
            Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])back[303]);
            Assert.Equal(true, back[305]);
            Assert.Equal(2.5, back[306]);
            // A null value, stored under key 307, comes back as null.
            Assert.Null(back[307]);
            Assert.Null(back[308]); // an empty string travels as Null
        }

        [Fact]
        public void CipherRestoresWhatItChangedFromTheStartIndexOn()
        {
            byte[] plain = { 102, 5, 0, 10, 20, 30, 40, 250 };
            byte[] data = (byte[])plain.Clone();
            // Encrypts bytes 3 through 7 in place (start 3, length 8 − 3 = 5). The same first
            // argument is passed to DecryptData below.
            CMyEncryptBase.EncryptData(6, data, 3, data.Length - 3);
            Assert.Equal(plain[..3], data[..3]);
            // NotEqual on the whole tail passes if any one of the five bytes changed.
            Assert.NotEqual(plain[3..], data[3..]);
            CMyEncryptBase.DecryptData(6, data, 3, data.Length - 3);
            Assert.Equal(plain, data);
        }
    }
}
