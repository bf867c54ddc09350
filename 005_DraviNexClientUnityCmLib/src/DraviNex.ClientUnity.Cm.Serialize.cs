/*
 * Encodes a fixed set of .NET values into a tagged byte stream and decodes them back. Every value
 * starts with a one-byte type code. Fixed-size types follow it with their raw bytes, and strings,
 * byte arrays and byte or short lists follow it with a 2-byte length. List and dictionary blocks
 * reserve a 2-byte length slot, which is filled in after the nested values are written.
 * SerializeObject picks a Serialize* helper from the runtime type; each helper appends to a shared
 * List<byte> and returns the number of bytes it added. DeSrlSimpleObj reads one value at a moving
 * index, recursing for list elements, and range-checks every read. Null and empty strings, arrays
 * and lists are written as the single null code, so they decode as null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Text;
using System.Linq;
using System.IO.Compression;
using System.Runtime.CompilerServices;

namespace DraviNex.ClientUnity.CmLib
{
    /// <summary>
    /// 序列化
    /// </summary>
    public partial class CMySerialize
    {
        #region 常用字段      
      
        /// <summary>
        /// 缺省开始大小
        /// </summary>
        private const int Default_nBufferSize = 8192;

        /// <summary>
        /// 缺省值0
        /// </summary>
        private const byte Default_Byte0 = 0;
        /// <summary>
        /// 缺省值1
        /// </summary>
        private const byte Default_Byte1 = 1;

        /// <summary>
        /// 类型码
        /// </summary>
        private const byte TypeCode_Null = 0;
        /// <summary>
        /// Each code is the one-byte tag written before a value's payload. The writers and
        /// DeSrlSimpleObj must agree on these exact values.
        /// </summary>
        private const byte TypeCode_Byte = 1;
        private const byte TypeCode_Short = 2;
        private const byte TypeCode_Int = 4;
        private const byte TypeCode_Long = 8;
        private const byte TypeCode_Bool = 11;
        private const byte TypeCode_Double = 12;
        private const byte TypeCode_String = 15;
        private const byte TypeCode_DateTimeRef = 17;
        private const byte TypeCode_ArrayByte = 31;
        private const byte TypeCode_ListByte = 51;
        private const byte TypeCode_ListShort = 52;
        private const byte TypeCode_ListString = 65;
        private const byte TypeCode_ListObject = 69;
        /// <summary>
        /// The dictionary codes are written by the SerializeDictionary overloads in the other part
        /// of this class. DeSrlSimpleObj has no branch for them; DeSerializeDictionary reads such a
        /// block directly.
        /// </summary>
        private const byte TypeCode_DictionaryKeyByte = (byte)101;
        public const byte TypeCode_DictionaryKeyShort = (byte)102;
        public const byte TypeCode_DictionaryKeyShort_Encrypted = (byte)112;
        private const byte TypeCode_DictionaryKeyObject = (byte)109;

        /// <summary>
        /// 类型码_心跳
        /// </summary>
        public const byte TypeCode_Special_HeartBeat = (byte)131;

        /// <summary>
        /// 类型码_服务器信息
        /// </summary>
        public const byte TypeCode_Special_ServerInfo = (byte)132;

        /// <summary>
        /// 应答类型码
        /// </summary>
        public const byte TypeCode_Special_MsgAck = (byte)135;
        #endregion

        #region 工具函数
       
        /// <summary>
        /// 帮助函数, 向数据流中添加长度描述符
        /// </summary>
        private static int Util_AddLength(
            ref List<byte> listBuff,
            int nByteLength)
        {
            // The length is written as a ushort, so anything above 65535 bytes is rejected with an
            // exception before any byte is added. BitConverter uses the machine's byte
            // order, which is little-endian on x86/x64.
            if (nByteLength < 0 || nByteLength > ushort.MaxValue)
            {
                CMyException exp = new CMyException(
                   "DraviNex.CmLib.CMySerialize.Util_AddLength.OutOfRange"
                    , null
                    , "CMySerialize.ErrItem.nByteLength", nByteLength);
                throw exp;
            }
            listBuff.AddRange(BitConverter.GetBytes((ushort)nByteLength));
            // Returns the 2 bytes of the length field itself, not the payload length.
            return sizeof(ushort);
        }

        /// <summary>
        /// 帮助函数, 向数据流中添加数量描述符
        /// </summary>
        private static int Util_AddItemCount(
            ref List<byte> listBuff,
            int nItemCount)
        {
            // The count is cast straight to ushort, so it only round-trips for counts up to 65535.
            // For example, 70000 items would be written as 4464.
            listBuff.AddRange(BitConverter.GetBytes((ushort)nItemCount));
            return sizeof(ushort);
        }

        /// <summary>
        /// 帮助函数, 处理和长度有关的内容
        /// </summary>
        private static int Util_XLengthMarking(
            ref List<byte> listBuff)
        {
            // Reserves two zero bytes for a block length and returns their position.
            // Util_XLengthFill must be called with that position once the block's contents have
            // been appended.
            int nPosMarking = listBuff.Count;
            listBuff.Add(0);
            listBuff.Add(0);
            return nPosMarking;
        }

        private static int Util_XLengthFill(
            ref List<byte> listBuff,
            int nPosXLength)
        {
            // Counts everything appended after the two reserved bytes. For example, with the slot
            // at 10 and the buffer now 25 long, the length is 25 - 10 - 2 = 13. Like the item
            // count, it only round-trips up to 65535.
            int nCountBytesBlock = listBuff.Count - nPosXLength - 2;
            byte[] arrLength = BitConverter.GetBytes((ushort)nCountBytesBlock);
            listBuff[nPosXLength + 0] = arrLength[0];
            listBuff[nPosXLength + 1] = arrLength[1];
            return nCountBytesBlock;
        }

        /// <summary>
        /// 帮助函数, 加块 - 类型码 - 1
        /// </summary>
        private static int Util_SerializeRaw01(
            ref List<byte> listBuff,
            int nByteLength,
            IEnumerable<byte> elistVal)
        {
            // nByteLength must equal the number of bytes in elistVal, because the reader takes
            // exactly that many bytes as the payload.
            Util_AddLength(ref listBuff, nByteLength);
            listBuff.AddRange((IEnumerable<byte>)elistVal);
            return nByteLength + sizeof(ushort);
        }

        /// <summary>
        /// 帮助函数, 分解字典对
        /// </summary>
        private static int Util_GetKeysVals<TKey, TVal>(
            IDictionary<TKey, TVal> dicData,
            out List<TKey> listKeys,
            out List<TVal> listVals)
        {
            // Keys and values come from one ToArray snapshot, so the two lists stay index-aligned.
            // DeSerializeDictionary depends on that when it pairs them back up.
            var arrKeyVals = dicData.ToArray();
            int nCount = arrKeyVals.Length;

            listKeys = new List<TKey>(nCount);
            listVals = new List<TVal>(nCount);

            foreach (var item in arrKeyVals)
            {
                listKeys.Add(item.Key);
                listVals.Add(item.Value);
            }
            return nCount;

        }

        /// <summary>
        /// 为空情况下的应对
        /// </summary>
        private static int Util_FillRawNull(
            ref List<byte> listBuff)
        {
            listBuff.Add(TypeCode_Null);
            return sizeof(byte);
        }

        /// <summary>
        /// 帮助函数, 检查数据流中指定区间是否完整
        /// </summary>
        private static void Util_CheckRange(
            byte[] arrBuff,
            int nIdx,
            int nLength)
        {
            // The check is written as nIdx > Length - nLength rather than nIdx + nLength > Length,
            // so large values cannot overflow. With a 10-byte buffer, index 8 and length 2 pass,
            // but length 3 throws. Callers pass -1 as the index to force this exception.
            if (nIdx < 0 || nLength < 0 || nIdx > arrBuff.Length - nLength)
            {
                CMyException exp = new CMyException(
                   "DraviNex.CmLib.CMySerialize.DeSrlSimpleObj.OutOfRange"
                    , null
                    , "CMySerialize.ErrItem.nIdxPlay", nIdx);
                throw exp;
            }
        }

        private static void AddRawInt8(
            ref List<byte> listBuff,
            byte nVal)
        {
            listBuff.Add(nVal);
        }

        private static void AddRawInt16(
            ref List<byte> listBuff,
            short nVal)
        {
            listBuff.AddRange(BitConverter.GetBytes(nVal));
        }

        private static void AddRawInt32(
            ref List<byte> listBuff,
            int nVal)
        {
            listBuff.AddRange(BitConverter.GetBytes(nVal));
        }

        private static void AddRawInt64(
            ref List<byte> listBuff,
            long nVal)
        {
            listBuff.AddRange(BitConverter.GetBytes(nVal));
        }
        #endregion

        #region 序列化.工具

        /// <summary>
        /// 序列化 byte
        /// </summary>
        private static int SerializeByte(
            ref List<byte> listBuff,
            byte nVal)
        {
            listBuff.Add(TypeCode_Byte);
            listBuff.Add(nVal);
            return 1 * 2;
        }

        /// <summary>
        /// 序列化 bool
        /// </summary>
        private static int SerializeBool(
            ref List<byte> listBuff,
            bool bVal)
        {
            listBuff.Add(TypeCode_Bool);
            // Written as 1 or 0. The reader treats any non-zero byte as true.
            listBuff.Add(bVal ? Default_Byte1 : Default_Byte0);
            return 2 * 1;
        }

        /// <summary>
        /// 序列化 short
        /// </summary>
        private static int SerializeShort(
            ref List<byte> listBuff,
            short nVal)
        {
            listBuff.Add(TypeCode_Short);
            AddRawInt16(ref listBuff, nVal);
            return 1 + 2;
        }

        /// <summary>
        /// 序列化 int
        /// </summary>
        private static int SerializeInt(
            ref List<byte> listBuff,
            int nVal)
        {
            listBuff.Add(TypeCode_Int);
            AddRawInt32(ref listBuff, nVal);
            return 1 + 4;

        }

        /// <summary>
        /// 序列化 long
        /// </summary>
        private static int SerializeLong(
            ref List<byte> listBuff,
            long nVal)
        {
            listBuff.Add(TypeCode_Long);
            AddRawInt64(ref listBuff, nVal);
            return 1 + 8;

        }

        /// <summary>
        /// 序列化 double
        /// </summary>
        private static int SerializeDouble(
          ref List<byte> listBuff,
          double dblVal)
        {
            listBuff.Add(TypeCode_Double);

            // BitConverter yields 8 bytes for a double, so this method adds 9 bytes in total.
            byte[] arrValBuffer = BitConverter.GetBytes(dblVal);
            listBuff.AddRange((IEnumerable<byte>)arrValBuffer);

            return arrValBuffer.Length + 1;
        }

        /// <summary>
        /// 序列化string
        /// </summary>
        private static int SerializeString(
            ref List<byte> listBuff,
            string strVal)
        {
            // Null and empty strings both become the null code, so an empty string decodes as
            // null.
            if (null == strVal || strVal.Length <= 0)
            {
                return Util_FillRawNull(ref listBuff);
            }
            
            listBuff.Add(TypeCode_String);

            // The length prefix counts UTF-8 bytes, not chars, and Util_AddLength throws above
            // 65535. For example, "ab" writes the code, length 2 and two bytes, and the method
            // returns 4 + 1 = 5.
            byte[] arrString = Encoding.UTF8.GetBytes(strVal);
            int nLength = arrString.Length;

            int nTmp = Util_SerializeRaw01(ref listBuff, nLength, arrString);

            return nTmp + 1;
        }

        /// <summary>
        /// 序列化 DateTime_ref
        /// </summary>
        private static int SerializeDateTimeRef(
            ref List<byte> listBuff,
            DateTime? dtimeVal)
        {
            if (null == dtimeVal)
            {
                return Util_FillRawNull(ref listBuff);
            }
            
            listBuff.Add(TypeCode_DateTimeRef);
            // Only Ticks are written, so the DateTimeKind is not kept. The reader rebuilds the
            // value with the default kind.
            long nDTime = dtimeVal.Value.Ticks;

            AddRawInt64(ref listBuff, nDTime);

            return 1 + 8;
        }

        /// <summary>
        /// 序列化 Byte数组
        /// </summary>
        private static int SerializeArrayByte(
            ref List<byte> listBuff,
            byte[] arrVal)
        {
            // An empty array is written like null and decodes as null, not as a zero-length array.
            if (null == arrVal || arrVal.Length == 0)
            {
                return Util_FillRawNull(ref listBuff);
            }
            
            listBuff.Add(TypeCode_ArrayByte);

            int nLength = arrVal.Length;
            int nTmp = Util_SerializeRaw01(ref listBuff, nLength, arrVal);

            return nTmp + 1;
        }

        /// <summary>
        /// 序列化 list byte
        /// </summary>
        private static int SerializeListByte(
            ref List<byte> listBuff,
            List<byte> listVal)
        {
            if (null == listVal || listVal.Count <= 0)
            {
                return Util_FillRawNull(ref listBuff);
            }

            listBuff.Add(TypeCode_ListByte);

            int nLength = listVal.Count;
            // The list itself is passed as the payload because each element is already one byte.
            int nTmp = Util_SerializeRaw01(ref listBuff, nLength, listVal);

            return nTmp + 1;
        }

        /// <summary>
        /// 序列化 list short
        /// </summary>
        private static int SerializeListShort(
            ref List<byte> listBuff,
            List<short> listVal)
        {
            if (null == listVal || listVal.Count <= 0)
            {
                return Util_FillRawNull(ref listBuff);
            }

            listBuff.Add(TypeCode_ListShort);


            // The length is in bytes, two per element. For example, [1, 2] gives length 4 and a
            // return value of 4 + 1 + 2 = 7.
            int nLength = listVal.Count * 2;
            Util_AddLength(ref listBuff, nLength);

            foreach (short item in listVal)
            {
                AddRawInt16(ref listBuff, item);
            }

            return nLength + 1 + 2;
        }

        /// <summary>
        /// 连续序列化 list<string>
        /// </summary>
        private static int SerializeListString(
            ref List<byte> listBuff,
            int nItemCount,
            IEnumerable<string> listVal)
        {
            // nItemCount comes separately from listVal and must match the number of items
            // enumerated, because the reader loops exactly that many times.
            if (!(nItemCount > 0))
            {
                return Util_FillRawNull(ref listBuff);
            }
            
            listBuff.Add(TypeCode_ListString);

            // The layout is the code, a 2-byte block length, a 2-byte item count, and then each
            // string as a full tagged value. The block length covers the count and the items, so
            // for ["ab"] it is 2 + 5 = 7 and the method returns 10.
            int nPosXLength = Util_XLengthMarking(ref listBuff);
            Util_AddItemCount(ref listBuff, nItemCount);

            foreach (string strVal in listVal)
            {
                // Null or empty entries are written as the null code and still count as one item.
                SerializeString(ref listBuff, strVal);
            }

            int nLengthAmount = Util_XLengthFill(ref listBuff, nPosXLength);

            return nLengthAmount + 1 + 2;
        }

        /// <summary>
        /// 连续序列化 list<object>
        /// </summary>
        private static int SerializeListObject(
            ref List<byte> listBuff,
            int nItemCount,
            IEnumerable<object> listVal)
        {
            if (!(nItemCount > 0))
            {
                return Util_FillRawNull(ref listBuff);
            }
            
            listBuff.Add(TypeCode_ListObject);

            int nPosXLength = Util_XLengthMarking(ref listBuff);
            Util_AddItemCount(ref listBuff, nItemCount);

            foreach (object objVal in listVal)
            {
                // Elements recurse through SerializeObject, so each one carries its own type code
                // and may itself be a list or dictionary.
                SerializeObject(ref listBuff, objVal);
            }

            int nLengthAmount = Util_XLengthFill(ref listBuff, nPosXLength);

            return nLengthAmount + 1 + 2;
        }

        /// <summary>
        /// 序列化单个对象, 通过运行时类型选择序列化方式
        /// [应当注意]
        /// 对元素的定义要严格仅使用指定完备的类型 eg:
        /// List[ short ]  -> List[System.Int16]
        /// List[int]      -> List[System.Int32]
        /// 了解详细请查看 TypeCode_XXXX
        /// </summary>
        public static int SerializeObject(
            ref List<byte> listBuff,
            object objVal)
        {
            // DBNull is written the same way as null.
            if (null == objVal || objVal == System.DBNull.Value)
            {
                return Util_FillRawNull(ref listBuff);
            }
            else if (objVal is byte)
            {
                return SerializeByte(ref listBuff, (byte)objVal);
            }
            else if (objVal is bool)
            {
                return SerializeBool(ref listBuff, (bool)objVal);
            }
            else if (objVal is short)
            {
                return SerializeShort(ref listBuff, (short)objVal);
            }
            else if (objVal is int)
            {
                return SerializeInt(ref listBuff, (int)objVal);
            }
            else if (objVal is long)
            {
                return SerializeLong(ref listBuff, (long)objVal);
            }
            else if (objVal is double)
            {
                return SerializeDouble(ref listBuff, (double)objVal);
            }
            else if (objVal is string)
            {
                return SerializeString(ref listBuff, (string)objVal);
            }
            else if (objVal is DateTime?)
            {
                // A boxed DateTime also passes this test, because a nullable value boxes to its
                // underlying value.
                return SerializeDateTimeRef(ref listBuff, (DateTime?)objVal);
            }
            else if (objVal is byte[])
            {
                return SerializeArrayByte(ref listBuff, (byte[])objVal);
            }
            else if (objVal is List<byte>)
            {
                return SerializeListByte(ref listBuff, (List<byte>)objVal);
            }
            else if (objVal is List<short>)
            {
                return SerializeListShort(ref listBuff, (List<short>)objVal);
            }
            else if (objVal is IList<string>)
            {
                // IList<string> is tested before IList<object>. A string array also passes the
                // IList<object> test through array covariance, so this order gives it the string
                // layout.
                IList<string> objList = (IList<string>)objVal;
                return SerializeListString(ref listBuff, objList.Count, objList);
            }
            else if (objVal is IList<object>)
            {
                IList<object> objList = (IList<object>)objVal;
                return SerializeListObject(ref listBuff, objList.Count, objList);
            }

            else if (objVal is IDictionary<byte, object>)
            {
                IDictionary<byte, object> objDic = (IDictionary<byte, object>)objVal;
                return SerializeDictionary(ref listBuff, objDic);
            }
            else if (objVal is IDictionary<short, object>)
            {
                IDictionary<short, object> objDic = (IDictionary<short, object>)objVal;
                return SerializeDictionary(ref listBuff, objDic);
            }
            else if (objVal is IDictionary<object, object>)
            {
                IDictionary<object, object> objDic = (IDictionary<object, object>)objVal;
                return SerializeDictionary(ref listBuff, objDic);
            }

            else
            {
                // Any other type throws, for example int[], List<int>, or dictionaries with other
                // key types.
                CMyException exp = new CMyException(
                   "DraviNex.CmLib.CMySerialize.SerializeObject.TypeNotSupport"
                    , null
                    , "CMySerialize.ErrItem.objVal", objVal);
                throw exp;
            }
        }
        #endregion // 序列化.工具

        #region 反序列化.工具

        /// <summary>
        /// 反序列化单个对象(并于数据流中移动)
        /// </summary>
        public static object DeSrlSimpleObj(
            ref byte[] arrBuff,
            ref int nIdxPlay)
        {
            // Guards the recursion through nested lists: when the stack runs low it throws
            // InsufficientExecutionStackException instead of overflowing.
            RuntimeHelpers.EnsureSufficientExecutionStack();

            object objRet = null;
            Util_CheckRange(arrBuff, nIdxPlay, 1);
            // The type code is consumed here, so each branch below reads from the byte after it.
            byte nTypeCode = arrBuff[nIdxPlay++];

            // null
            if (nTypeCode == TypeCode_Null)
            {
            }

            // byte
            else if (nTypeCode == TypeCode_Byte)
            {
                Util_CheckRange(arrBuff, nIdxPlay, 1);
                objRet = arrBuff[nIdxPlay];
                nIdxPlay += 1;
            }

            // Bool
            else if (nTypeCode == TypeCode_Bool)
            {
                Util_CheckRange(arrBuff, nIdxPlay, 1);
                objRet = (arrBuff[nIdxPlay] != 0);
                nIdxPlay += 1;
            }

            // short
            else if (nTypeCode == TypeCode_Short)
            {
                Util_CheckRange(arrBuff, nIdxPlay, 2);
                objRet = BitConverter.ToInt16(arrBuff, nIdxPlay);
                nIdxPlay += 2;
            }

            // int
            else if (nTypeCode == TypeCode_Int)
            {
                Util_CheckRange(arrBuff, nIdxPlay, 4);
                objRet = BitConverter.ToInt32(arrBuff, nIdxPlay);
                nIdxPlay += 4;
            }

            // long
            else if (nTypeCode == TypeCode_Long)
            {
                Util_CheckRange(arrBuff, nIdxPlay, 8);
                objRet = BitConverter.ToInt64(arrBuff, nIdxPlay);
                nIdxPlay += 8;
            }

            // double
            else if (nTypeCode == TypeCode_Double)
            {
                Util_CheckRange(arrBuff, nIdxPlay, 8);
                objRet = BitConverter.ToDouble(arrBuff, nIdxPlay);
                nIdxPlay += 8;
            }

            // string
            else if (nTypeCode == TypeCode_String)
            {
                Util_CheckRange(arrBuff, nIdxPlay, 2);
                // The 2-byte length is read first, and then the payload range is checked on its
                // own, so a truncated buffer throws instead of reading past its end.
                int nLength = BitConverter.ToUInt16(arrBuff, nIdxPlay);
                Util_CheckRange(arrBuff, nIdxPlay + 2, nLength);
                objRet = Encoding.UTF8.GetString(arrBuff, nIdxPlay + 2, nLength);
                nIdxPlay += 2 + nLength;
            }

            // DateTime_ref
            else if (nTypeCode == TypeCode_DateTimeRef)
            {
                Util_CheckRange(arrBuff, nIdxPlay, 8);
                long nInt64 = BitConverter.ToInt64(arrBuff, nIdxPlay);
                DateTime? datetimeVal = new DateTime(nInt64);
                objRet = datetimeVal;
                nIdxPlay += 8;
            }

            // Byte数组
            else if (nTypeCode == TypeCode_ArrayByte)
            {
                Util_CheckRange(arrBuff, nIdxPlay, 2);
                int nLength = BitConverter.ToUInt16(arrBuff, nIdxPlay);
                Util_CheckRange(arrBuff, nIdxPlay + 2, nLength);
                byte[] arrVal = new byte[nLength];
                Buffer.BlockCopy(
                    arrBuff, nIdxPlay + 2,
                    arrVal, 0, nLength);

                objRet = arrVal;
                nIdxPlay += 2 + (nLength);
            }

            // list byte
            else if (nTypeCode == TypeCode_ListByte)
            {
                Util_CheckRange(arrBuff, nIdxPlay, 2);
                int nLength = BitConverter.ToUInt16(arrBuff, nIdxPlay);
                Util_CheckRange(arrBuff, nIdxPlay + 2, nLength);
                byte[] arrVal = new byte[nLength];

                Buffer.BlockCopy(arrBuff, nIdxPlay + 2, arrVal, 0, nLength);
                objRet = new List<byte>(arrVal);
                nIdxPlay += 2 + (nLength);
            }

            // list short
            else if (nTypeCode == TypeCode_ListShort)
            {
                Util_CheckRange(arrBuff, nIdxPlay, 2);
                int nRawLength = BitConverter.ToUInt16(arrBuff, nIdxPlay);
                Util_CheckRange(arrBuff, nIdxPlay + 2, nRawLength);
                // An odd byte count cannot hold whole shorts, so -1 is passed to force the range
                // exception.
                if ((nRawLength % 2) != 0)
                {
                    Util_CheckRange(arrBuff, -1, nRawLength);
                }
                short[] arrVal = new short[nRawLength / 2];

                // BlockCopy counts bytes, so nRawLength bytes exactly fill the nRawLength / 2
                // shorts, which come out in machine byte order.
                Buffer.BlockCopy(arrBuff, nIdxPlay + 2, arrVal, 0, nRawLength);
                objRet = new List<short>(arrVal);
                nIdxPlay += 2 + (nRawLength);
            }

            // 连续序列化, 数组 字符串
            else if (nTypeCode == TypeCode_ListString)
            {
                // Checks room for both the 2-byte block length and the 2-byte item count before
                // reading them.
                Util_CheckRange(arrBuff, nIdxPlay, 4);
                int nRawLength = BitConverter.ToUInt16(arrBuff, nIdxPlay);
                Util_CheckRange(arrBuff, nIdxPlay + 2, nRawLength);
                int nItemCount = BitConverter.ToUInt16(arrBuff, nIdxPlay + 2);

                List<string> listTmpVals = new List<string>(nItemCount);

                // Elements are read with a separate index that starts after the count. The outer
                // index then skips the whole block by its recorded length.
                int nIdxPlay1 = nIdxPlay + 4;
                for (int ii = 0; ii < nItemCount; ii++)
                {
                    // Each element must decode to a string or null; any other type throws
                    // InvalidCastException.
                    string strVal = (string)DeSrlSimpleObj(ref arrBuff, ref nIdxPlay1);
                    listTmpVals.Add(strVal);
                }

                objRet = listTmpVals;
                // The 2 covers the length field itself. The block length already includes the item
                // count and all elements.
                nIdxPlay += 2 + (nRawLength);
            }

            // 连续序列化, 数组 对象
            else if (nTypeCode == TypeCode_ListObject)
            {
                Util_CheckRange(arrBuff, nIdxPlay, 4);
                int nRawLength = BitConverter.ToUInt16(arrBuff, nIdxPlay);
                Util_CheckRange(arrBuff, nIdxPlay + 2, nRawLength);
                int nItemCount = BitConverter.ToUInt16(arrBuff, nIdxPlay + 2);

                List<object> listTmpVals = new List<object>(nItemCount);

                int nIdxPlay1 = nIdxPlay + 4;
                for (int ii = 0; ii < nItemCount; ii++)
                {
                    object objVal = DeSrlSimpleObj(ref arrBuff, ref nIdxPlay1);
                    listTmpVals.Add(objVal);
                }

                objRet = listTmpVals;
                nIdxPlay += 2 + (nRawLength);
            }

            // TypeException
            else
            {
                // Unknown codes throw here, and so do the dictionary codes.
                CMyException exp = new CMyException(
                   "DraviNex.CmLib.CMySerialize.DeSrlSimpleObj.TypeNotSupport"
                    , null
                    , "CMySerialize.ErrItem.nTypeCode", nTypeCode);
                throw exp;
            }

            return objRet;
        }

        /// <summary>
        /// 获取一个默认大小的空白缓冲区
        /// </summary>
        public static List<byte> GetNewBufferDefault()
        {
            // The 8192 starting capacity only avoids early regrowth; the list still grows beyond
            // it as needed.
            return new List<byte>(Default_nBufferSize);
        }
        #endregion // 反序列化.工具
    }
}
