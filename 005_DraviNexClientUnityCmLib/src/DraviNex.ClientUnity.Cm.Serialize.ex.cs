/*
 * Serializes dictionaries keyed by byte, short or object as one length-prefixed block holding a
 * key list followed by a value list, and reads such a block back into a dictionary the caller
 * supplies. Each writer splits the pairs with Util_GetKeysVals and reserves a length slot. It then
 * writes the keys with the matching list serializer and the values with SerializeListObject, and
 * fills in the slot. The reader pairs keys with values by index, then skips the whole block by its
 * recorded length.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO.Compression;

namespace DraviNex.ClientUnity.CmLib
{
    /// <summary>
    /// 序列化
    /// </summary>
    public partial class CMySerialize
    {
        #region 字典的序列化 和 反序列化

        /// <summary>
        /// 序列化 Dictionary[byte|short|object, object]
        /// </summary>
        private static int SerializeDictionary(
            ref List<byte> listBuff,
            IDictionary<byte, object> dicData)
        {
            // A null or empty dictionary becomes the null code, which DeSerializeDictionary reads
            // back as an empty, cleared output.
            if (null == dicData || !(dicData.Count > 0))
            {
                return Util_FillRawNull(ref listBuff);
            }
            
            listBuff.Add(TypeCode_DictionaryKeyByte);

            int nPosXLength = Util_XLengthMarking(ref listBuff);

            List<byte> listKeys;
            List<object> listVals;
            int nCount = Util_GetKeysVals(dicData, out listKeys, out listVals);

            // Byte keys use the byte-list layout, which DeSrlSimpleObj returns as List<byte>. This
            // is what lets DeSerializeDictionary<byte> cast the key list.
            SerializeListByte(ref listBuff, listKeys);
            SerializeListObject(ref listBuff, nCount, listVals);

            int nLengthAmount = Util_XLengthFill(ref listBuff, nPosXLength);

            return nLengthAmount + 1 + 2;
        }

        private static int SerializeDictionary(
            ref List<byte> listBuff,
            IDictionary<short, object> dicData)
        {
            if (null == dicData || !(dicData.Count > 0))
            {
                return Util_FillRawNull(ref listBuff);
            }
            
            listBuff.Add(TypeCode_DictionaryKeyShort);

            int nPosXLength = Util_XLengthMarking(ref listBuff);

            List<short> listKeys;
            List<object> listVals;
            int nCount = Util_GetKeysVals(dicData, out listKeys, out listVals);

            SerializeListShort(ref listBuff, listKeys);
            SerializeListObject(ref listBuff, nCount, listVals);

            int nLengthAmount = Util_XLengthFill(ref listBuff, nPosXLength);

            return nLengthAmount + 1 + 2;
        }

        private static int SerializeDictionary(
            ref List<byte> listBuff,
            IDictionary<object, object> dicData)
        {
            if (null == dicData || !(dicData.Count > 0))
            {
                return Util_FillRawNull(ref listBuff);
            }
            
            listBuff.Add(TypeCode_DictionaryKeyObject);

            int nPosXLength = Util_XLengthMarking(ref listBuff);

            List<object> listKeys;
            List<object> listVals;
            int nCount = Util_GetKeysVals(dicData, out listKeys, out listVals);

            SerializeListObject(ref listBuff, nCount, listKeys);
            SerializeListObject(ref listBuff, nCount, listVals);

            int nLengthAmount = Util_XLengthFill(ref listBuff, nPosXLength);

            return nLengthAmount + 1 + 2;
        }

        /// <summary>
        /// 指定类型 字典对象(并于数据流中移动)
        /// </summary>
        public static void DeSerializeDictionary<TKey>(
            ref Byte[] arrBuff,
            ref int nIdxPlay,
            ref IDictionary<TKey, object> dicDataOut)
        {
            // The output is cleared first, so a null block leaves it empty.
            dicDataOut.Clear();

            Util_CheckRange(arrBuff, nIdxPlay, 1);
            // The dictionary code is not compared with TKey. A mismatch shows up as an
            // InvalidCastException when the key list is cast below.
            int nTypeCodeDictionary = arrBuff[nIdxPlay++];
            if (nTypeCodeDictionary == TypeCode_Null)
            {
                return;
            }

            Util_CheckRange(arrBuff, nIdxPlay, 2);
            int nRawLength = BitConverter.ToUInt16(arrBuff, nIdxPlay);
            Util_CheckRange(arrBuff, nIdxPlay + 2, nRawLength);

            int nIdxPlay1 = nIdxPlay + 2;
            List<TKey> listKeys = (List<TKey>)DeSrlSimpleObj(ref arrBuff, ref nIdxPlay1);

            int nIdxPlay2 = nIdxPlay1;
            // Values start where the key list ended, so the key list must be fully read first.
            List<object> listVals = (List<object>)DeSrlSimpleObj(ref arrBuff, ref nIdxPlay2);

            // A missing list or unequal counts forces the out-of-range exception through index -1.
            if (null == listKeys || null == listVals || listKeys.Count != listVals.Count)
            {
                Util_CheckRange(arrBuff, -1, nRawLength);
            }

            for (int ii = 0; ii < listKeys.Count; ii++)
            {
                dicDataOut[listKeys[ii]] = listVals[ii];
            }

            // Moves past the length field (2 bytes) plus the block length, which covers both
            // nested lists.
            nIdxPlay += 2 + (nRawLength);
        }
        #endregion // 字典的序列化 和 反序列化
    }
}
