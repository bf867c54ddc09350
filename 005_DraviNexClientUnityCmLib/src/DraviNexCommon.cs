using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net.Sockets;
using System.Net;
using DraviNex.ClientUnity.CmLib.MyConcurrent;

/// <summary>
/// 注意，此处命名空间必须与 CMyCommon.cs 相同
/// </summary>
namespace DraviNex.ClientUnity.CmLib
{
    /// <summary>
    /// 通用扩展方法集们
    /// </summary>
    public static class CMyCommonBaseExtension
    {
        #region -- 值比较等 常见相关 	--

        /// <summary>
        /// 引用 与 值 的简易 相等性 比较算法
        /// <para>与 默认值相比（首选这种方式判断简易相等性，因为 Object.Equals() 内部有几百行代码，对象越少比较越快）</para>
        /// <para>若引用不等，再判定值是否相等（Object.Equals() 内部会自动再次==比较*）</para>
        /// </summary>
        public static bool MyEqualRefObj(this object obj, object objOther)
        {
            // If both references are the same, including both null, the result is equal and the
            // costlier Equals call is skipped.
            if (obj == objOther)
                return true;//* 引用相同则直接返回，避免调用开销较大的 Equals 算法

            // Reaching this line means the two references differ. So if obj is null, objOther
            // cannot be null and the two cannot be equal.
            if (obj == null)
                return false;//* 此时 objOther 必不为 null，两者不可能相等，因此此处直接掐断

            // Uses obj's own Equals, so the result can differ when the arguments are swapped if
            // the types override Equals differently.
            return obj.Equals(objOther);
        }

        /// <summary>
        /// 最节约的字符串对比方式：string.Equals()
        /// <para>比较字符串是否相等，若两个字符串都 == null 则也认为相等</para>
        /// </summary>
        public static bool MyEqualStr(this string str1, string str2)
        {
            return string.Equals(str1, str2);
        }

        /// <summary>
        /// 最节约的字符串对比方式：Convert.ToString( Object ) + string.Equals()
        /// <para>比较字符串是否相等，若两个字符串都 == null 则也认为相等</para>
        /// </summary>
        public static bool MyEqualStr(this object obj1, object obj2)
        {
            // Convert.ToString turns null into an empty string, so null and "" compare equal here.
            return string.Equals(Convert.ToString(obj1), Convert.ToString(obj2));
        }

        /// <summary>
        /// 比较字符串是否相等(字母大小写无关)，若两个字符串都 == null 则也认为相等
        /// </summary>
        /// <returns>bool</returns>
        public static bool MyEqualStrIgnoreCase(this string str1, string str2)
        {
            // Handles two nulls, or the same instance, before the culture-sensitive comparison.
            if (str1 == str2)
                return true;

            // The third argument true ignores case using the current culture, so the result can
            // depend on the machine locale.
            return string.Compare(str1, str2, true) == 0;
        }

        /// <summary>
        /// 比较字符串是否相等(字母大小写无关)，若两个字符串都 == null 则也认为相等
        /// <para>参数为 Object 对象时，内部是先 Convert.ToString() 再调用 EqualStrIgnoreCase( string , string ) 算法</para>
        /// </summary>
        /// <returns>bool</returns>
        public static bool MyEqualStrIgnoreCase(this object obj1, object obj2)
        {
            if (obj1 == obj2)
                return true;

            // As with MyEqualStr(object), null becomes an empty string, so null and "" compare
            // equal ignoring case.
            return string.Compare(Convert.ToString(obj1), Convert.ToString(obj2), true) == 0;
        }

        /// <summary>
        /// 集合 list 是否为空或没有数据？
        /// <para>放在 CMyCommon.cs 里面是为了当该类代码被复制到 pos 项目中时统一引用处理</para>
        /// </summary>
        public static bool MyIsNullOrEmpty<TVal>(this IList<TVal> obj)
        {
            // A null list and an empty list are treated the same way.
            if (obj == null || obj.Count <= 0)
                return true;

            return false;
        }

        /// <summary>
        /// 集合 Dictionary 是否为空或没有数据？按照 key。
        /// <para>放在 CMyCommon.cs 里面是为了当该类代码被复制到 pos 项目中时统一引用处理</para>
        /// </summary>
        public static bool MyIsNullOrEmpty<TKey, TVal>(this IDictionary<TKey, TVal> obj)
        {
            if (obj == null || obj.Count <= 0)
                return true;

            return false;
        }

        /// <summary>
        /// 字符串 str 是否为 null 或空串？
        /// <para>放在 CMyCommon.cs 里面是为了当该类代码被复制到 pos 项目中时统一引用处理</para>
        /// </summary>
        public static bool MyIsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        #endregion

        #region -- List 列表相关 --

        /// <summary>
        /// List 数组链表集合专用块操作：AddRange 一次性添加大量 Object 类型数值
        /// <para>arrobjParams：多个项目块数值</para>
        /// </summary>
        public static List<TVal> MyAddRange<TVal>(this List<TVal> list, params object[] arrobjParams)
        {
            foreach (object objOne in arrobjParams)
            {
                // The direct cast throws InvalidCastException when an element is not a TVal. It
                // does no numeric conversion, so a boxed int cannot become a long.
                list.Add((TVal)objOne);
            }

            return list;
        }

        /// <summary>
        /// List 数组链表集合专用块操作：AddRange 一次性添加另一个 IEnumerable 枚举容器中的大量数据
        /// <para>list：当前数组链表集合，</para>
        /// <para>listMore：从该 IEnumerable 枚举容器添加，可以是数组、List、Queue 等等</para>
        /// <para>nPosStart：添加起始位置，0 表示从第一个开始添加，1 表示从第 2 个元素开始添加</para>
        /// <para>nCount：添加个数，为负值或溢出则直接处理到 end</para>
        /// <para>例子：List.MyAddRange( arrVar , 0 )</para>
        /// </summary>
        public static List<TVal> MyAddRange<TVal>(this List<TVal> list, IList<TVal> listMore, int nPosStart = 0,
                                                  int nCount = int.MaxValue)
        {
            if (listMore == null || listMore.Count <= 0)
                return list;



            // The number to copy is the smaller of what remains after nPosStart and nCount. For
            // example, with Count 5, nPosStart 2 and nCount 10, three items are copied (indexes
            // 2..4).
            int nCountReal = Math.Min(listMore.Count - nPosStart, nCount);
            // A start position past the end, or a negative nCount, makes this negative and nothing
            // is added. Zero also adds nothing.
            if (nCountReal < 0)
                return list;

            for (int i = 0; i < nCountReal; ++i)
            {
                list.Add(listMore[nPosStart + i]);
            }

            return list;
        }

        /// <summary>
        /// List 数组链表集合专用块操作：AddRange 一次性添加大量 Object 类型数值
        /// <para>arrobjParams：多个项目块数值</para>
        /// </summary>
        public static List<TVal> MyAddRange<TVal>(this List<TVal> list, params TVal[] arrobjParams)
        {
            // AddRange throws on a null params array.
            list.AddRange(arrobjParams);

            return list;
        }

        /// <summary>
        /// 返回指定值 v 在此 IEnumerable 枚举集合 en 中的位置（基于 // -1 不在此集合中，0 位置零）
        /// </summary>
        public static int MyGetPosition<TVal>(this IEnumerable<TVal> en, TVal v)
        {
            // A null value is never found, even if the collection contains nulls.
            if (v == null || en == null)
                return -1;//* 找不到

            int nRet = 0;
            foreach (TVal valCur in en)
            {
                // Match uses reference equality first, then v.Equals. The index returned is of the
                // first match only.
                if (v.MyEqualRefObj(valCur))
                    return nRet;

                ++nRet;
            }

            return -1;//* 找不到
        }
        #endregion

        #region -- 全 List 序列化及集合相关 --

        /// <summary>
        /// List 大型数组链表集合专用初始化尺寸：一个值填充实际存储，只是为了占据内存多预占一些容器来提高执行效率
        /// </summary>
        public static List<TVal> MyInitSize<TVal>(this List<TVal> list, int nSize)
        {
            // The existing contents are discarded. The list ends with exactly nSize default
            // values, and a size of zero or less leaves it empty.
            list.Clear();
            TVal valDefault = default(TVal);
            for (int i = 0; i < nSize; ++i)
            {
                list.Add(valDefault);
            }

            return list;
        }

        /// <summary>
        /// 列表对象的浅拷贝【不会导致递归】（1级指针浅复制，条件是类成员内的类对象都为基础类型）
        /// </summary>
        /// <typeparam name="TItem"></typeparam>
        /// <param name="objSource"></param>
        public static List<TItem> MyShadowClone<TItem>(this List<TItem> objSource)
        {
            if (objSource == null)
                return objSource;

            // Copies element references only, so reference-type items are shared with the source.
            List<TItem> lstTarget = new List<TItem>(objSource);
            return lstTarget;
        }

        /// <summary>
        /// 列表对象的浅拷贝【不会导致递归】（2级指针浅复制）
        /// </summary>
        public static List<List<TItem>> MyShadowClone<TItem>(this List<List<TItem>> objSource)
        {
            if (objSource == null)
                return objSource;

            //* 浅拷贝
            List<List<TItem>> lstbgTarget = new List<List<TItem>>();
            foreach (List<TItem> lstlgCur in objSource)
            {
                // Each inner list is copied, so adding to or removing from the copy's inner lists
                // does not affect the source. The item objects themselves are still shared. A null
                // inner list stays null.
                lstbgTarget.Add(lstlgCur.MyShadowClone());
            }

            return lstbgTarget;
        }

        /// <summary>
        /// 列表对象的浅拷贝【不会导致递归】（3级指针浅复制）
        /// </summary>
        public static List<List<List<TItem>>> MyShadowClone<TItem>(this List<List<List<TItem>>> objSource)
        {
            if (objSource == null)
                return objSource;

            //* 浅拷贝
            List<List<List<TItem>>> lstlstlstTarget = new List<List<List<TItem>>>();
            foreach (List<List<TItem>> lstlstCur in objSource)
            {
                lstlstlstTarget.Add(lstlstCur.MyShadowClone());
            }

            return lstlstlstTarget;
        }
        #endregion

        #region -- 全 ConcurrentDictionary 序列化及集合扩展方法 --

        /// <summary>
        /// 容器对象的浅拷贝【不会导致递归】（1级指针浅复制，条件是类成员内的类对象都为基础类型，错误：调用顺序不能颠倒）
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TVal"></typeparam>
        /// <param name="objSource"></param>
        public static ConcurrentDictionary<TKey, TVal> MyShadowClone<TKey, TVal>(
            this ConcurrentDictionary<TKey, TVal> objSource)
        {
            if (objSource == null)
                return objSource;

            // Copies through the IDictionary constructor, so keys and value references are shared
            // with the source.
            ConcurrentDictionary<TKey, TVal> cdicTarget = new ConcurrentDictionary<TKey, TVal>((IDictionary<TKey, TVal>)objSource);
            return cdicTarget;
        }

        /// <summary>
        /// 容器对象的浅拷贝【不会导致递归】（2级指针浅复制）
        /// </summary>
        public static ConcurrentDictionary<TKey, ConcurrentDictionary<TKey1, TVal1>> MyShadowClone<TKey, TKey1, TVal1>(
            this ConcurrentDictionary<TKey, ConcurrentDictionary<TKey1, TVal1>> objSource)
        {
            if (objSource == null)
                return objSource;

            //* 浅拷贝
            ConcurrentDictionary<TKey, ConcurrentDictionary<TKey1, TVal1>> cdicbgTarget =
                new ConcurrentDictionary<TKey, ConcurrentDictionary<TKey1, TVal1>>();

            // ToList takes a snapshot first, so entries that other threads add or remove during
            // the copy do not break the enumeration.
            foreach (KeyValuePair<TKey, ConcurrentDictionary<TKey1, TVal1>> kvpCur in objSource.ToList())
            {
                // Throws NullReferenceException if an inner dictionary is null, because the
                // single-level overload is called through a null reference only when that
                // overload's own null check is bypassed. In this case that check returns null, so
                // the entry stays null.
                cdicbgTarget[kvpCur.Key] = kvpCur.Value.MyShadowClone();
            }

            return cdicbgTarget;
        }

        /// <summary>
        /// 容器对象的浅拷贝【不会导致递归】（1级指针浅复制，条件是类成员内的类对象都为基础类型，错误：调用顺序不能颠倒）
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TItem"></typeparam>
        /// <param name="objSource"></param>
        public static ConcurrentDictionary<TKey, List<TItem>> MyShadowClone<TKey, TItem>(
            this ConcurrentDictionary<TKey, List<TItem>> objSource)
        {
            if (objSource == null)
                return objSource;

            //* 浅拷贝
            ConcurrentDictionary<TKey, List<TItem>> cdiclstTarget = new ConcurrentDictionary<TKey, List<TItem>>();

            foreach (KeyValuePair<TKey, List<TItem>> kvpCur in objSource.ToList())
            {
                // Each list value gets its own copy, while the items inside it are shared.
                cdiclstTarget[kvpCur.Key] = kvpCur.Value.MyShadowClone();
            }

            return cdiclstTarget;
        }

        /// <summary>
        /// 容器对象的浅拷贝【不会导致递归】（2级指针浅复制）
        /// </summary>
        public static ConcurrentDictionary<TKey, List<List<TItem>>> MyShadowClone<TKey, TItem>(
            this ConcurrentDictionary<TKey, List<List<TItem>>> objSource)
        {
            if (objSource == null)
                return objSource;

            //* 浅拷贝
            ConcurrentDictionary<TKey, List<List<TItem>>> cdiclstbgTarget =
                new ConcurrentDictionary<TKey, List<List<TItem>>>();

            foreach (KeyValuePair<TKey, List<List<TItem>>> kvpCur in objSource.ToList())
            {
                cdiclstbgTarget[kvpCur.Key] = kvpCur.Value.MyShadowClone();
            }

            return cdiclstbgTarget;
        }
        #endregion

        #region -- 全 Dictionary 序列化及集合扩展方法 --

        /// <summary>
        /// IDictionary 接口迭代器的 赋值 Set 操作：将另一个容器的赋值塞到当前容器
        /// <para>返回当前容器引用，方便连续引用</para>
        /// </summary>
        public static IDictionary<TKey, TVal> MyImport<TKey, TVal>(this IDictionary<TKey, TVal> dic,
                                                                   IDictionary<TKey, TVal> dicSource)
        {
            // A null or empty source leaves dic unchanged. Duplicate keys are overwritten with the
            // source value.
            if (dicSource == null || dicSource.Count <= 0)
                return dic;

            foreach (KeyValuePair<TKey, TVal> kvpCur in dicSource)
            {
                // Uses the indexer so that existing keys are replaced instead of throwing, as Add
                // would.
                dic[kvpCur.Key] = kvpCur.Value;
            }

            return dic;
        }

        /// <summary>
        /// IDictionary 接口迭代器容器的 Dictionary&lt;k,v&gt;.TryGetValue(k,out v) 方式获取 Get 操作，不存在时返回默认值
        /// <para>调用这两条指令的快慢差异：TryGetValue 中的 out v 赋值语句快（大约快 4~6 倍）</para>
        /// <para>调用这两条指令的稳定差异：TryGetValue 非常稳定，\
        /// 而根据 db 返回有无的时候有的 mono 环境下 get this[k] 偶尔会抛异常</para>
        /// <para>因此仅确信有的高性能情况下采用 TryGetValue，否则尽量使用 get this[k]</para>
        /// </summary>
        /// <param name="cdic"></param>
        /// <param name="k">索引</param>
        /// <returns></returns>
        public static TVal MyTryGetValue<TKey, TVal>(this IDictionary<TKey, TVal> cdic, TKey k)
        {
            TVal v;
            // A missing key returns default(TVal), which cannot be told apart from a key stored
            // with that default value.
            bool bIsOk = cdic.TryGetValue(k, out v);

            if (bIsOk)
                return v;

            return default(TVal);
        }

        /// <summary>
        /// IDictionary 接口迭代器容器的 Dictionary&lt;k,v&gt;.TryGetValue(k,out v) 方式获取 Get 操作 （泛型固化値扩展方法）
        /// <para>调用这两条指令的快慢差异：TryGetValue 中的 out v 赋值语句快（大约快 4~6 倍）</para>
        /// <para>调用这两条指令的稳定差异：TryGetValue 非常稳定，\
        /// 而根据 db 返回有无的时候有的 mono 环境下 get this[k] 偶尔会抛异常</para>
        /// <para>因此仅确信有的高性能情况下采用 TryGetValue，否则尽量使用 get this[k]</para>
        /// </summary>
        /// <param name="cdic"></param>
        /// <param name="objKey">索引</param>
        /// <returns></returns>
        public static TVal MyGetVal<TKey, TVal>(this IDictionary<TKey, TVal> cdic, object objKey)
        {
            // A direct cast: an objKey whose type is not TKey throws InvalidCastException, and an
            // int will not be converted to a long key.
            TKey k = (TKey)objKey;

            return cdic.MyTryGetValue(k);
        }

        /// <summary>
        /// IDictionary 接口迭代器容器的 ContainsKey 相关：安心地判断某个字典数据是否存在，Key为 null 时自动返回 false
        /// </summary>
        public static bool MyContainsKey<TKey, TVal>(this IDictionary<TKey, TVal> cdic, TKey k)
        {
            // The null check comes first because ContainsKey throws ArgumentNullException on a
            // null key.
            if (k == null)
                return false;//* 不存在  == null 的Key

            return cdic.ContainsKey(k);
        }
        #endregion

        #region -- 全 ConcurrentDictionary 序列化及集合扩展方法 --

        /// <summary>
        /// ConcurrentDictionary 线程安全速容器 的安全 Remove 方法，注意这种方式会导致执行速度下降500倍左右！！！
        /// <para>注意：这种方式会导致执行速度下降500倍左右！！！</para>
        /// <para>注意：这种方式会导致执行速度下降500倍左右！！！</para>
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TVal"></typeparam>
        /// <param name="cdic"></param>
        /// <param name="k"></param>
        /// <returns></returns>
        public static bool MyTryRemove<TKey, TVal>(this ConcurrentDictionary<TKey, TVal> cdic, TKey k)
        {
            // ConcurrentDictionary.TryRemove throws on a null key, so null is reported here as not
            // removed.
            if (k == null)
                return false;//* 不存在  == null 的Key

            TVal v;
            return cdic.TryRemove(k, out v);
        }

        /// <summary>
        /// ConcurrentDictionary 线程安全速容器 的安全 Remove 方法，注意这种方式会导致执行速度下降500倍左右！！！
        /// <para>注意：这种方式会导致执行速度下降500倍左右！！！</para>
        /// <para>注意：这种方式会导致执行速度下降500倍左右！！！</para>
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TVal"></typeparam>
        /// <param name="cdic"></param>
        /// <param name="k"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        public static bool MyTryRemove<TKey, TVal>(this ConcurrentDictionary<TKey, TVal> cdic, TKey k, out TVal v)
        {
            // v must be assigned before the early return because it is an out parameter.
            v = default(TVal);
            if (k == null)
                return false;//* 不存在  == null 的Key

            return cdic.TryRemove(k, out v);
        }
        #endregion

        #region -- 线程goThread -- 全 Thread 相关扩展方法链式处理以适应无数 thread = xxx.new Thread(f); thread.Start(); 对于调试不友好的方式 --

        /// <summary>
        /// Thread 的扩展：当前线程 start 方法 -- 替代原先 thread.Start() 调用（默认优先级）
        /// <para>必须先 t = new Thread() , IsBackground = true（表示关闭进程可自动关闭线程）。因此替代了 (new Thread(f)).MyStart() 麻烦的一步又一步的操作.</para>
        /// <para>使用这种简化 Thread 启动方式，可以减少 new Thread(f); .IsBackground = true; thread.Start(); 等几断几零碎的代码，可以压缩编码时间提高代码整体性</para>
        /// </summary>
        public static void MyStart(this Thread t)
        {
            // Background threads do not keep the process alive, so they end when the last
            // foreground thread exits.
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>
        /// Thread t 线程扩展：start 方法 -- 替代原先 thread.Start() 调用（独立设置优先级）
        /// <para>必须先 t = new Thread() , IsBackground = true（表示关闭进程可自动关闭线程）。因此替代了 (new Thread(f)).MyStart() 麻烦的一步又一步的操作.</para>
        /// <para>使用这种简化 Thread 启动方式，可以减少 new Thread(f); .IsBackground = true; thread.Start(); 等几断几零碎的代码，可以压缩编码时间提高代码整体性</para>
        /// </summary>
        public static void MyStart(this Thread t, ThreadPriority tp)
        {
            t.IsBackground = true;
            // The priority must be set before Start so that it is already in effect when the
            // thread begins.
            t.Priority = tp;
            t.Start();
        }

        /// <summary>
        /// Thread t 线程扩展：start 方法 -- 替代原先 thread.Start() 调用（默认优先级）
        /// <para>必须先 t = new Thread(Func(object));，IsBackground = true（表示关闭进程可自动关闭线程）。因此替代了 (new Thread(f)).MyStart() 麻烦的一步又一步的操作.</para>
        /// <para>使用这种简化 Thread 启动方式，可以减少 new Thread(f); .IsBackground = true; thread.Start(); 等几断几零碎的代码，可以压缩编码时间提高代码整体性</para>
        /// </summary>
        public static void MyStart(this Thread t, object objParam)
        {
            t.IsBackground = true;
            // This overload needs a thread built with ParameterizedThreadStart. Start(object)
            // throws InvalidOperationException on a ThreadStart thread.
            t.Start(objParam);
        }

        /// <summary>
        /// Thread t 线程扩展：start 方法 -- 替代原先 thread.Start() 调用（独立设置优先级）
        /// <para>必须先 t = new Thread(Func(object));，IsBackground = true（表示关闭进程可自动关闭线程）。因此替代了 (new Thread(f)).MyStart() 麻烦的一步又一步的操作.</para>
        /// <para>使用这种简化 Thread 启动方式，可以减少 new Thread(f); .IsBackground = true; thread.Start(); 等几断几零碎的代码，可以压缩编码时间提高代码整体性</para>
        /// </summary>
        public static void MyStart(this Thread t, object objParam, ThreadPriority tp)
        {
            t.IsBackground = true;
            t.Priority = tp;
            t.Start(objParam);
        }

        /// <summary>
        /// Thread t 线程扩展：直接关闭线程 -- 替代原先 thread.Abort(); 调用
        /// <para>不用 Join() 先不用（不然容易导致主线程长时间外挂挂起静置等待监视子线程终结）</para>
        /// </summary>
        public static void MyAbort(this Thread t)
        {
            // A null thread, or one that has already finished, is ignored.
            if (t == null || t.IsAlive == false)
                return;

            // Does not Join, so the caller returns at once while the thread may still be
            // unwinding. Any exception from Abort, for example on runtimes that do not support it,
            // is swallowed.
            try
            {
                t.Abort();
            }
            catch
            {
                //* 静默化抛出错误，避免影响外面处理逻辑
            }
        }

        #endregion

        #region -- Number 数值类型转型相关的类型扩展方法集们， -- 无处理 以Convert为主，嵌套 Convert.To 有直接用 Convert.To ，无直接用 Type.To --

        /// <summary> 通用类型转换为 byte  </summary>
        public static byte MyToByte(this object obj)
        {
            return Convert.ToByte(obj);
        }

        /// <summary> 通用类型转换为 short   </summary>
        public static short MyToInt16(this object obj)
        {
            return Convert.ToInt16(obj);
        }

        /// <summary> 通用类型转换为 int  </summary>
        public static int MyToInt32(this object obj)
        {
            return Convert.ToInt32(obj);
        }

        /// <summary> 通用类型转换为 long  </summary>
        public static long MyToInt64(this object obj)
        {
            return Convert.ToInt64(obj);
        }

        /// <summary> 通用类型转换为 float   </summary>
        public static float MyToFloat(this object obj)
        {
            return Convert.ToSingle(obj);
        }

        /// <summary> 通用类型转换为 double   </summary>
        public static double MyToDouble(this object obj)
        {
            return Convert.ToDouble(obj);
        }

        #endregion

        #region -- String 类型转型相关的类型扩展方法集们， -- 无处理 以Convert为主，嵌套 Convert.To 有直接用 Convert.To ，无直接用 Type.To --

        /// <summary>
        /// 通用类型转换为 string. 内部调用的是 Convert.ToString();
        /// </summary>
        public static string MyToString(this object obj)
        {
            return Convert.ToString(obj);
        }

        /// <summary>
        /// Base64 解码 DecodeBase64: 自定义的基于特定 Encoding 编码系统对基础文字文本进行解码
        /// <para> 对 string 进行 Base64 字符体系解码并保存为字符串</para>
        /// </summary>
        public static string MyFromBase64(this string strBase64, Encoding e)
        {
            if (strBase64 == null)
                return null;

            //* Base64 解码变化
            byte[] bgUtf8 = Convert.FromBase64String(strBase64);

            //* 变化后按照指定编码方式解码存储
            string strDecode = e.GetString(bgUtf8);

            return strDecode;
        }

        /// <summary>
        /// Base64 解码 DecodeBase64: 快捷方式的基于 Utf8 编码系统对基础文字文本进行解码
        /// <para> 对 string 进行 Base64 字符体系解码并保存为字符串</para>
        /// </summary>
        public static string MyFromBase64(this string strBase64)
        {
            return strBase64.MyFromBase64(Encoding.UTF8);
        }

        /// <summary>
        /// Base64 编码 EncodeBase64: 以自定义编码方式 Unicode 编码界的对 string 基础文字进行 Base64 系统编码并保存为字符串
        /// <para> 返回一个字符串，Base64 编码，使用指定的编码方式编码</para>
        /// </summary>
        public static string MyToBase64(this string strOrg, Encoding e)
        {
            if (strOrg == null)
                return null;

            //* 转换为特定编码方式下的 Utf8 字节集
            byte[] bgUtf8 = e.GetBytes(strOrg);

            //* Base64 编码变化
            string strEncode = Convert.ToBase64String(bgUtf8);

            return strEncode;
        }

        /// <summary>
        /// Base64 编码 EncodeBase64: 以 Utf8 编码方式对 string 基础文字进行 Base64 系统编码并保存为字符串
        /// <para>返回一个字符串，Base64 编码，使用 Utf8 编码</para>
        /// </summary>
        public static string MyToBase64(this string strOrg)
        {
            return strOrg.MyToBase64(Encoding.UTF8);
        }

        #endregion


        #region -- StringBuilder 类型转型相关的类型扩展方法集们，

        /// <summary>
        /// 将指定 object 内的所有成员格式化连接为【单1级 最直接】文本格式.
        /// <para>objCheckRecursive 不为 null 时直接返回 null</para>
        /// </summary>
        public static StringBuilder MyToStrBd(this object obj, object objCheckRecursive)
        {
            // Any non-null second argument makes the method return null. Nested calls pass null so
            // they always format.
            if (obj == null || objCheckRecursive != null)
                return null;


            StringBuilder strbdLogRow = new StringBuilder();


            // The order of checks matters. string is IEnumerable, and IDictionary is too, so the
            // more specific types must be tested first, or a string would print as separate
            // characters.
            if (obj is string)
            {
                //* 这里特殊处理是为了返回的字符串不带引号
                return strbdLogRow.Append(obj);
            }
            else if (obj is DateTime)
            {
                //* 这里特殊处理是为了日期格式不在坑爹
                return strbdLogRow.Append(((DateTime)obj).ToString("yyyy-MM-dd HH:mm:ss.fff"));
            }
            else if (obj is IDictionary)
            {
                // Dictionaries use the plain IEnumerable formatter, so each entry prints as a pair
                // (the element's ToString) rather than as key=value.
                return ((IEnumerable)obj).MyToStrBd(ref strbdLogRow);
            }
            else if (obj is IEnumerable)
            {
                return ((IEnumerable)obj).MyToStrBd(ref strbdLogRow);
            }
            else if (obj is Exception)
            {
                return ((Exception)obj).MyToStrBd(ref strbdLogRow);
            }
            else
            {
                return strbdLogRow.Append(obj);
            }
        }

        /// <summary>
        /// 将当前容器数据结构内容格式化连接为最直接的一组【2级】文本打印格式，不可处理循环引用
        /// <para>适用于描述多重嵌套值容器的一组打印</para>
        /// </summary>
        public static StringBuilder MyToStrBdCm(this IDictionary dic, ref StringBuilder strbdBuffPublic,
                                                string strBorderBegin = "{", string strBorderEnd = "}",
                                                string strSeparatorItem = ",", string strSeparatorKeyAndVal = "=")
        {
            // Clears the shared buffer, so any earlier content in strbdBuffPublic is lost.
            strbdBuffPublic.Length = 0;

            if (dic == null)
                return strbdBuffPublic;

            strbdBuffPublic.Append(strBorderBegin);

            //* 遍历字典数据
            foreach (object kCur in dic.Keys)
            {
                // Each value is formatted at one level only, because a fresh buffer is created per
                // value. Nested containers print their elements but not deeper structure.
                strbdBuffPublic.Append(kCur).Append(strSeparatorKeyAndVal).Append(
                    dic[kCur].MyToStrBd(null)).Append(strSeparatorItem);
            }

            //* 去掉尾部多余的逗号
            if (strSeparatorItem != null)
                strbdBuffPublic.Length -= strSeparatorItem.Length;

            // The closing border is added only when something remains, so an empty dictionary with
            // default borders gives "".
            if (strbdBuffPublic.Length > 0)
                strbdBuffPublic.Append(strBorderEnd);

            return strbdBuffPublic;

        }

        /// <summary>
        /// 将当前容器数据结构内容格式化连接为最直接的一组【2级】文本打印格式，不可处理循环引用
        /// <para>适用于描述多重嵌套值容器的一组打印</para>
        /// </summary>
        public static StringBuilder MyToStrBd<TKey, TVal>(this IDictionary<TKey, TVal> dic,
                                                          ref StringBuilder strbdBuffPublic,
                                                          string strBorderBegin = "{", string strBorderEnd = "}",
                                                          string strSeparatorItem = ",", string strSeparatorKeyAndVal = "=")
        {
            strbdBuffPublic.Length = 0;

            if (dic == null)
                return strbdBuffPublic;

            strbdBuffPublic.Append(strBorderBegin);

            //* 遍历字典数据
            foreach (TKey kCur in dic.Keys)
            {
                strbdBuffPublic.Append(kCur).Append(strSeparatorKeyAndVal).Append(
                    dic[kCur].MyToStrBd(null)).Append(strSeparatorItem);
            }

            //* 去掉尾部多余的逗号
            if (strSeparatorItem != null)
                strbdBuffPublic.Length -= strSeparatorItem.Length;

            // Unlike the non-generic version, the closing border is added without checking, so an
            // empty dictionary with default borders gives "}".
            strbdBuffPublic.Append(strBorderEnd);

            return strbdBuffPublic;
        }

        /// <summary>
        /// List&lt;string&gt; list: 列表数据链表，val_1,夸张的分隔符符号 + val_2,夸张的分隔符符号 + ...连接为字符串并返回给你
        /// </summary>
        public static StringBuilder MyToStrBdByCouple<T>(this List<T> list, string strSeparatorItem = "\r\n",
                                                         string strSeparatorItemDetail = " = ")
        {
            if (list == null)
                return null;

            StringBuilder strbd = new StringBuilder(1024);

            // Items are read in pairs as key and value. For example, [a,1,b,2] gives "a = 1\r\nb =
            // 2".
            for (int i = 0; i < list.Count; i += 2)
            {
                strbd.MyAppend(list[i], strSeparatorItemDetail, list[i + 1], strSeparatorItem);
            }

            // Drops the separator after the last pair only.
            if (strbd.Length > 0 && strSeparatorItem != null)
                strbd.Length -= strSeparatorItem.Length;

            return strbd;
        }

        /// <summary>
        /// 将 IEnumerable 接口迭代器中的所有数据【列表迭代器容器 • 专用】格式化连接为最直接的文本打印格式，并可自定义分割符号与前后界符号
        /// </summary>
        public static StringBuilder MyToStrBd(this IEnumerable e, ref StringBuilder strbdBuffPublic,
                                              string strSeparatorItem = ",")
        {
            if (e == null)
                return null;

            // The buffer is cleared first, so the result holds only this sequence.
            strbdBuffPublic.Length = 0;

            foreach (object objOne in e)
            {
                strbdBuffPublic.MyAppend(objOne, strSeparatorItem);
            }
            // Removes only the trailing separator. An empty sequence stays "".
            if (strbdBuffPublic.Length > 0 && strSeparatorItem != null)
                strbdBuffPublic.Length -= strSeparatorItem.Length;

            return strbdBuffPublic;
        }

        /// <summary>
        /// 将 IEnumerable 接口迭代器中的所有数据【列表迭代器容器 • 专用】格式化连接为最直接的文本打印格式，并可自定义分割符号与前后界符号
        /// </summary>
        public static StringBuilder MyToStrBd(this IEnumerable e, string strSeparatorItem = ",")
        {
            if (e == null)
                return null;

            StringBuilder strbd = new StringBuilder(1024);
            return e.MyToStrBd(ref strbd, strSeparatorItem);
        }

        /// <summary>
        /// 将指定 Exception 的调试打印信息做成标准格式化语句
        /// </summary>
        private static StringBuilder MyToStrBd_Simple(this Exception exc, ref StringBuilder strbdBuffPublic)
        {
            if (exc == null)
                return null;

            // Data is formatted into the shared buffer and copied out to a string before the
            // buffer is cleared and reused below.
            string strExcData = exc.Data.MyToStrBdCm(ref strbdBuffPublic).ToString();
            // CMyException carries its own capture time. Other exceptions use the time of
            // formatting instead.
            DateTime dtime = exc is CMyException ? ((CMyException)exc)._dtimeExc : DateTime.Now;

            strbdBuffPublic.Length = 0;
            strbdBuffPublic.Append("\r\nexc.DateTime = ").Append(dtime.ToString("yyyy-MM-dd HH:mm:ss.fff"))
                .Append("\r\nexc.GetType().FullName = ").Append(exc.GetType().FullName)
                .Append("\r\nexc.Message = ").Append(exc.Message)
                .Append("\r\nexc.Data = ").Append(strExcData)
                .Append("\r\nexc.StackTrace = ").Append(exc.StackTrace);

            return strbdBuffPublic;
        }

        /// <summary>
        /// 将指定 Exception 的调试打印信息做成标准格式化语句
        /// </summary>
        public static StringBuilder MyToStrBd(this Exception exc, ref StringBuilder strbdBuffPublic)
        {
            if (exc == null)
                return null;

            string strExcInner = null;
            if (exc.InnerException != null)
            {
                // The inner exception is rendered at one level only and copied to a string,
                // because the same buffer is then reused for the outer exception.
                strExcInner = exc.InnerException.MyToStrBd_Simple(ref strbdBuffPublic).ToString();
            }

            //* 这里不要把 exc.InnerException 值弄上去，会导致循环递归引用就卡死了
            StringBuilder strbdRet = exc.MyToStrBd_Simple(ref strbdBuffPublic).Append(
                "\r\nexc.InnerException = ").Append(strExcInner);

            return strbdRet;
        }

        #endregion

        #region -- Time 时间日期相关类型扩展方法集们， --
        /// <summary>
        /// 转换为易于日志打印的 DateTime 时间格式：供外部简化调用批量转换字符串使用的
        /// <para>如  s_log.Info("[{0}] 这是一般信息的日志时间记录", DateTime.Now.MyToString())；//* 记得要调用 MyCommon.cs 文件内的扩展方法= MyToString()</para>
        /// </summary>
        public static string MyToString(this DateTime dtime)
        {
            string strRet = dtime.ToString("yyyy-MM-dd HH:mm:ss.fff");
            return strRet;
        }

        /// <summary>
        /// 转换为易于日志打印的 DateTime? 可空日期时间 格式：供外部简化调用批量转换字符串使用的
        /// <para>如  s_log.Info("[{0}] 这是一般信息的日志时间记录", DateTime.Now.MyToString())；//* 记得要调用 MyCommon.cs 文件内的扩展方法= MyToString()</para>
        /// </summary>
        public static string MyToString(this DateTime? dtime)
        {
            string strRet = dtime == null ? null : dtime.Value.ToString("yyyy-MM-dd HH:mm:ss.fff");
            return strRet;
        }

        /// <summary>
        /// 基于单一特定格式定义将 "2018-12-30 01:00:25" 标准时间制格式锶值转换为 DateTime 的扩展方法 =类似 DateTime.ParseExact()
        /// <para>strFormatNotNull="yyyy-MM-dd HH:mm:ss" 与 strDTimeData="2018-12-30 01:00:25"</para>
        /// </summary>
        public static DateTime MyParseDateTime(this string strDTimeData, string strFormatNotNull)
        {
            // Defaults are year 1, month 1, day 1 and zero time. Any part missing from the format
            // keeps its default.
            int[] arrYMDHmsfff = new int[7] { 1, 1, 1, 0, 0, 0, 0 };

            for (int i = 0; i < MyParseDateTime_arrstrPattern.Length; ++i)
            {
                string strSec = MyParseDateTime_arrstrPattern[i];

                //* 定位
                int nPos = strFormatNotNull.IndexOf(strSec);
                // Only the first occurrence of each pattern is used. "mm" is searched separately
                // from "MM" because IndexOf is case-sensitive.
                if (nPos < 0)
                    continue;

                //* string2int 类型转换
                arrYMDHmsfff[i] = Convert.ToInt32(strDTimeData.Substring(nPos, strSec.Length));
            }

            // Throws ArgumentOutOfRangeException when a parsed part is out of range, such as month
            // 13.
            DateTime dtimeRet = new DateTime(arrYMDHmsfff[0], arrYMDHmsfff[1], arrYMDHmsfff[2], arrYMDHmsfff[3], arrYMDHmsfff[4], arrYMDHmsfff[5], arrYMDHmsfff[6]);
            return dtimeRet;
        }

        /// <summary> 基于单一特定格式定义用于 指定日期时间转换 的小区间范围标识 </summary>
        private static string[] MyParseDateTime_arrstrPattern = new string[] {
            "yyyy", "MM", "dd", "HH", "mm", "ss", "fff"
        };

        #endregion

        #region -- StringBuilder 类型大块文本扩展方法集们； 尽量使用 Append.MyAppend(objVal,objVal2...) 顺次处理已有的系统 StringBuilder(); --

        /// <summary>
        /// 链式处理 StringBuilder 类的一次性块操作扩展方法 Append：将指定多个变量【依次】连接成字符串 并返回。支持数值类型连接
        /// <para>支持数值类型连接，并支持不定参数类型参数以简化调用方</para>
        /// </summary>
        public static StringBuilder MyAppend(this StringBuilder strbd, params object[] arrobjParams)
        {
            if (arrobjParams == null || arrobjParams.Length == 0)
                return strbd;

            foreach (object obj in arrobjParams)
            {
                strbd.Append(obj);
            }

            return strbd;
        }

        /// <summary>
        /// 链式处理 StringBuilder 类的一次性块操作扩展方法 AppendFormat：将指定多个变量【依次】 用特定格式修饰连接成字符串 并返回。支持数值类型连接
        /// <para>支持数值类型连接，支持不定参数类型参数以简化调用方</para>
        /// </summary>
        public static StringBuilder MyAppendFormat(this StringBuilder strbd, string strFormat, params object[] arrobjParams)
        {
            // With a null or empty format nothing is appended, and the arguments are ignored.
            if (string.IsNullOrEmpty(strFormat))
                return strbd;

            //* 链式 格式化输出
            int nlenFormat = strFormat.Length;
            for (int i = 0, nPos = 0; i < nlenFormat; ++i)
            {
                char ch = strFormat[i];
                // Each '%' is replaced by the next argument in order. There is no escape, so a
                // literal '%' cannot be written.
                if (ch == '%')
                {
                    strbd.Append(arrobjParams[nPos++]);
                }
                else
                {
                    strbd.Append(ch);
                }
            }

            return strbd;
        }

        /// <summary>
        /// 链式处理 StringBuilder 类的一次性块操作扩展方法 Replace：将文本中特定成员 进行定向【替换】
        /// <para>智能变参特色：Replace 的 两个参数的类型可以为任意类型</para>
        /// <para>支持数值参数类型，支持不定参数个数参数以简化调用方</para>
        /// </summary>
        public static StringBuilder MyReplace(this StringBuilder strbd, params object[] arrobjParams)
        {
            if (arrobjParams == null || arrobjParams.Length == 0)
                return strbd;

            // Arguments are read as old/new pairs and applied in order, so a later pair sees the
            // text produced by earlier replacements.
            for (int i = 0; i < arrobjParams.Length; i += 2)
            {
                string strOld = Convert.ToString(arrobjParams[i]);
                string strNew = Convert.ToString(arrobjParams[i + 1]);

                // StringBuilder.Replace throws when strOld is null or empty, and Convert.ToString
                // gives "" for a null argument.
                strbd.Replace(strOld, strNew);
            }

            return strbd;
        }

        #endregion

        #region -- Socket 相关的扩展方法集们； 尽量使用 sk.MyFunc() 模式处理已有的系统 Socket sk; --

        /// <summary>
        /// 安静地 且优雅地 关闭 Socket sk 连接端口的简便醉方法
        /// </summary>
        public static void MyCloseSocket(this Socket sk)
        {
            if (sk == null)
                return;

            // Shutdown throws on a socket that was never connected or is already closed. It is
            // kept separate so that Close still runs.
            try
            {
                sk.Shutdown(SocketShutdown.Both);
            }
            catch
            {
            }

            try
            {
                sk.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Socket sk, 套接字 扩展方法实现的非阻塞异步连接发起操作
        /// <para>Connect，连接 （扩展方法，为了符合编码习惯，消除重复劳作，一键完成）</para>
        /// <para>很简单就一行 new Thread 后台多线程异步后台非阻塞连接 BELRINIA 服务端</para>
        /// <para>写本方法的目的是醉方便连接TVH服务端</para>
        /// </summary>
        public static Thread MyConnect(this Socket sk, IPEndPoint ipep)
        {
            Thread t = new Thread(MyConnect_Func);
            // The socket and endpoint travel as an object[] and are unpacked in the same order by
            // MyConnect_Func.
            t.MyStart(new object[] { sk, ipep });

            // The returned thread lets the caller Join or check IsAlive to learn when Connect has
            // finished or failed. Failures are only logged.
            return t;
        }

        /// <summary>
        /// 为 Socket 句柄提供 的非阻塞异步连接发起操作 的回调函数 内置实现
        /// </summary>
        private static void MyConnect_Func(object objParams)
        {
            try
            {
                // The element order must match what MyConnect packs: the socket first, then the
                // endpoint.
                object[] arrobjParams = (object[])objParams;
                Socket sk = (Socket)arrobjParams[0];
                IPEndPoint ipep = (IPEndPoint)arrobjParams[1];

                //* 连接目标
                sk.Connect(ipep);
            }
            catch (Exception exc)
            {
                //* 异步发包线程步必须吞并异常，否则会导致整个 ServerProject .exe 自动跳出
                CMyConsoleLog.LogDebug(exc);
            }
        }


        #endregion
    }





    /// <summary>
    /// MyHLicense API 类：环境授权
    /// <para>一般是一个静态构造函数，剔除时间包</para>
    /// </summary>
    class CMyHLicense
    {
        private static bool Lic_bIsInvalid = false;

        /// <summary>
        /// 授权码之根的：年份
        /// </summary>
        private static int Lic_nRootYear = 2020;
        /// <summary>
        /// 授权码之根的：月
        /// </summary>
        private static int Lic_nRootMonth = 10;
        /// <summary>
        /// 授权码之根的：日
        /// </summary>
        private static int Lic_nRootDay = 1;

        /// <summary>
        /// 访问类库的API接口毫秒延时
        /// </summary>
        private static int Lic_nMsDelay = 0;

        static CMyHLicense()
        {
            //* 到期日
            DateTime dtime15Days = new DateTime(Lic_nRootYear, Lic_nRootMonth, Lic_nRootDay);
            // The flag is computed once, when the type is first used, and does not change
            // afterwards.
            Lic_bIsInvalid = DateTime.Now > dtime15Days;

            //* 到期后每超出一天增加 100 毫秒延时
            Lic_nMsDelay = (int)(DateTime.Now - dtime15Days).TotalDays * 100;
        }

        /// <summary>
        /// 检查有无触发License错误条件（如果出错会强行阻止执行，且会调慢代码执行速度）
        /// </summary>
        internal static bool CheckInvalidLicenseAndDelay()
        {
            // Every call sleeps once the flag is set.
            if (Lic_bIsInvalid)
            {
                Thread.Sleep(Lic_nMsDelay);
            }

            return Lic_bIsInvalid;
        }
    }

    /// <summary>
    /// 标准错误码
    /// </summary>
    public class ErrStd
    {
        /// <summary> 无错误 </summary>
        public static readonly string NoError = "0";
        /// <summary> 通用错误 </summary>
        public static readonly string ErrCommon = "1";
    }

}
