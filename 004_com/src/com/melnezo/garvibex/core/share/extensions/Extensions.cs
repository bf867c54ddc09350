/*
 * Static extension helpers that read typed values out of dictionaries, hashtables and plain
 * objects without throwing, convert and trim strings, pack text into a gzip-plus-base64 form, hash
 * strings into short codes and render nested collections as readable text. Almost every reader
 * follows one shape: a null container, a missing key, a null value or an exception from Convert or
 * a cast yields the caller's default, which itself falls back to the DEFAULT_VALUE_* constants.
 * The ConcurrentDictionary variants replace ContainsKey-then-index with single TryGetValue, TryAdd
 * or TryUpdate calls and handle losing a race to another writer. Compress and Decompress work as a
 * pair, since Decompress relies on the 4-byte length prefix Compress writes. The ToStringDebug
 * overloads recurse through the object overload, which picks the array, dictionary or sequence
 * form at run time.
 */
using Unity.IO.Compression;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace com.melnezo.garvibex.core.share.extensions
{
    public static class Extensions
    {
        /// <summary>
        /// Fallback returned when a lookup or conversion fails; being false, it cannot be told
        /// apart from a stored false.
        /// </summary>
        public const bool DEFAULT_VALUE_BOOL = false;
        /// <summary>
        /// Byte fallback is 255, so a stored 255 and a failed read look the same to the caller.
        /// </summary>
        public const byte DEFAULT_VALUE_BYTE = byte.MaxValue;
        /// <summary>
        /// Short fallback is -32768, at the edge of the range, so an ordinary stored value rarely
        /// collides with it; the int and long fallbacks below follow the same pattern.
        /// </summary>
        public const short DEFAULT_VALUE_SHORT = short.MinValue;
        public const int DEFAULT_VALUE_INT = int.MinValue;
        /// <summary>
        /// uint fallback is 4294967295; in this class only ToUInt32 uses it.
        /// </summary>
        public const uint DEFAULT_VALUE_UINT = uint.MaxValue;
        public const long DEFAULT_VALUE_LONG = long.MinValue;
        /// <summary>
        /// Unlike the integer fallbacks this one is 0, so a failed float read is indistinguishable
        /// from a stored zero.
        /// </summary>
        public const float DEFAULT_VALUE_FLOAT = 0;
        /// <summary>
        /// String fallback for ConvertString; the dictionary string readers take null directly as
        /// their default.
        /// </summary>
        public const string DEFAULT_VALUE_STRING = null;

        #region Dictionary
        /// <summary>
        /// Checks in order: null dictionary, absent key, null value, and each returns defaultValue.
        /// Any exception from Convert.ToBoolean, for example on the string "1" or "yes", is
        /// swallowed and also ends in defaultValue, while "true" or "FALSE" parse. ContainsKey
        /// followed by the indexer is two lookups, which is why ConcurrentDictionary gets its own
        /// TryGet* readers further down.
        /// </summary>
        public static bool GetBool<K, V>(this IDictionary<K, V> dic, K key, bool defaultValue = DEFAULT_VALUE_BOOL)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var val = dic[key];
                if (val == null) return defaultValue;
                return Convert.ToBoolean(val);
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }
        /// <summary>
        /// Convert.ToByte rejects anything outside 0..255, so a stored int 300 or -1 lands in the
        /// catch and yields defaultValue (255 unless given); a double such as 2.5 is rounded to
        /// even, giving 2.
        /// </summary>
        public static byte GetByte<K, V>(this IDictionary<K, V> dic, K key, byte defaultValue = DEFAULT_VALUE_BYTE)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var val = dic[key];
                if (val == null) return defaultValue;
                return Convert.ToByte(val);
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }
        /// <summary>
        /// Same lookup chain as GetBool; a value outside -32768..32767, such as 40000, overflows in
        /// Convert.ToInt16 and returns defaultValue.
        /// </summary>
        public static short GetInt16<K, V>(this IDictionary<K, V> dic, K key, short defaultValue = DEFAULT_VALUE_SHORT)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var val = dic[key];
                if (val == null) return defaultValue;
                return Convert.ToInt16(val);
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }
        /// <summary>
        /// A stored string is parsed with the current culture, so "42" gives 42 while "4.2" throws
        /// and yields defaultValue; a stored double 3.5 rounds to even, giving 4.
        /// </summary>
        public static int GetInt32<K, V>(this IDictionary<K, V> dic, K key, int defaultValue = DEFAULT_VALUE_INT)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var val = dic[key];
                if (val == null) return defaultValue;
                return Convert.ToInt32(val);
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }
        /// <summary>
        /// Smaller integer types widen without loss; strings that do not parse, objects without a
        /// conversion and out-of-range floating values reach the catch.
        /// </summary>
        public static long GetInt64<K, V>(this IDictionary<K, V> dic, K key, long defaultValue = DEFAULT_VALUE_LONG)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var val = dic[key];
                if (val == null) return defaultValue;
                return Convert.ToInt64(val);
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }
        /// <summary>
        /// With the default of 0, a missing key and a stored 0 both give 0 unless the caller passes
        /// another defaultValue, for example float.NaN.
        /// </summary>
        public static float GetFloat<K, V>(this IDictionary<K, V> dic, K key, float defaultValue = DEFAULT_VALUE_FLOAT)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var val = dic[key];
                if (val == null) return defaultValue;
                return Convert.ToSingle(val);
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }

        /// <summary>
        /// Nullable twin of GetBool: with the null default a caller can tell absent or
        /// unconvertible (null) apart from a stored false.
        /// </summary>
        public static bool? GetBoolNullable<K, V>(this IDictionary<K, V> dic, K key, bool? defaultValue = null)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var val = dic[key];
                if (val == null) return defaultValue;
                return Convert.ToBoolean(val);
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }
        /// <summary>
        /// Returns null by default for a miss or an out-of-range value such as 300, so 255 stays
        /// usable as a real value, unlike with GetByte.
        /// </summary>
        public static byte? GetByteNullable<K, V>(this IDictionary<K, V> dic, K key, byte? defaultValue = null)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var val = dic[key];
                if (val == null) return defaultValue;
                return Convert.ToByte(val);
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }
        /// <summary>
        /// Nullable form of GetInt16; with the null default, -32768 can be a real stored value.
        /// </summary>
        public static short? GetInt16Nullable<K, V>(this IDictionary<K, V> dic, K key, short? defaultValue = null)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var val = dic[key];
                if (val == null) return defaultValue;
                return Convert.ToInt16(val);
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }
        /// <summary>
        /// Nullable form of GetInt32; null marks an absent, null or unconvertible entry such as a
        /// stored "abc".
        /// </summary>
        public static int? GetInt32Nullable<K, V>(this IDictionary<K, V> dic, K key, int? defaultValue = null)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var val = dic[key];
                if (val == null) return defaultValue;
                return Convert.ToInt32(val);
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }
        /// <summary>
        /// Nullable form of GetInt64, same conversion rules as the non-nullable reader.
        /// </summary>
        public static long? GetInt64Nullable<K, V>(this IDictionary<K, V> dic, K key, long? defaultValue = null)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var val = dic[key];
                if (val == null) return defaultValue;
                return Convert.ToInt64(val);
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }
        /// <summary>
        /// Nullable form of GetFloat, the way to tell a stored 0 from a missing key.
        /// </summary>
        public static float? GetFloatNullable<K, V>(this IDictionary<K, V> dic, K key, float? defaultValue = null)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var val = dic[key];
                if (val == null) return defaultValue;
                return Convert.ToSingle(val);
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }
        /// <summary>
        /// Convert.ToString formats numbers with the current culture, so a stored 1.5 may come back
        /// as "1.5" or "1,5"; a null value or missing key gives defaultValue (null unless given)
        /// rather than an empty string.
        /// </summary>
        public static string GetString<K, V>(this IDictionary<K, V> dic, K key, string defaultValue = null)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var val = dic[key];
                if (val == null) return defaultValue;
                return Convert.ToString(val);
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }
        /// <summary>
        /// Convert.ToDateTime passes a DateTime through or parses a string with the current
        /// culture; a number such as 5 throws InvalidCastException and yields defaultValue.
        /// </summary>
        public static DateTime? GetDateTime<K, V>(this IDictionary<K, V> dic, K key, DateTime? defaultValue = null)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var val = dic[key];
                if (val == null) return defaultValue;
                return Convert.ToDateTime(val);
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }

        /// <summary>
        /// Trả object chung chung
        /// </summary>
        public static T GetObject<T, K, V>(this IDictionary<K, V> dic, K key, T defaultValue = default(T))
        {
            // The double cast through object unboxes or downcasts without any conversion, so for
            // value types the stored runtime type must match T exactly: a boxed int read as long
            // throws and returns defaultValue, where GetInt64 would convert it. A reference value
            // whose type derives from T passes through unchanged.
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var val = dic[key];
                if (val == null) return defaultValue;
                try
                {
                    return (T)(object)val;
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            { }
            return defaultValue;
        }
        /// <summary>
        /// Returns the existing entry cast to T, or creates a new T, stores it under key and
        /// returns that same instance so the caller can fill it in place. If the existing entry is
        /// not a T, or is null while T is a value type, the cast throws and defaultValue comes back
        /// with the dictionary untouched.
        /// </summary>
        public static T GetOrAdd<T, K, V>(this IDictionary<K, V> dic, K key, T defaultValue = default(T)) where T : V, new()
        {
            try
            {
                if (dic == null) return defaultValue;
                if (dic.ContainsKey(key))
                    return (T)(object)dic[key];
                var result = new T();
                dic[key] = result;
                return result;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// Shorthand for T equal to V, so callers write dic.GetOrAdd(key) without naming three type
        /// arguments.
        /// </summary>
        public static V GetOrAdd<K, V>(this IDictionary<K, V> dic, K key, V defaultValue = default(V)) where V : new()
        {
            return GetOrAdd<V, K, V>(dic, key, defaultValue);
        }
        /// <summary>
        /// Fixes K and V for byte-keyed object maps so only T has to be given at the call, e.g.
        /// dic.GetObject&lt;string&gt;(3).
        /// </summary>
        public static T GetObject<T>(this IDictionary<byte, object> dic, byte key, T defaultValue = default(T))
        {
            return GetObject<T, byte, object>(dic, key, defaultValue);
        }
        /// <summary>
        /// Same shortcut as the byte-keyed overload, for short keys.
        /// </summary>
        public static T GetObject<T>(this IDictionary<short, object> dic, short key, T defaultValue = default(T))
        {
            return GetObject<T, short, object>(dic, key, defaultValue);
        }

        /// <summary>
        /// Returns true only when the stored value actually changes: a new key, or an existing
        /// value that differs by Equals. With {a:1}, AddOrUpdate(a, 1) returns false and writes
        /// nothing, while AddOrUpdate(a, 2) writes 2 and returns true. Two nulls count as equal; a
        /// null existing value replaced by a non-null one counts as a change.
        /// </summary>
        public static bool AddOrUpdate<K, V>(this IDictionary<K, V> dic, K key, V value)
        {
            if (dic == null) return false;
            if (!dic.ContainsKey(key))
            {
                dic[key] = value;
                return true;
            }
            else
            {
                var v = dic[key];
                if (v == null && value == null) return false;
                if (v != null && v.Equals(value)) return false;

                dic[key] = value;
                return true;
            }
        }

        /// <summary>
        /// GetObject with T equal to V, so the cast cannot fail; only a null entry or missing key
        /// falls back to defaultValue.
        /// </summary>
        public static V GetValue<K, V>(this IDictionary<K, V> dic, K key, V defaultValue = default(V))
        {
            return GetObject<V, K, V>(dic, key, defaultValue);
        }
        /// <summary>
        /// Reads, then removes; a key holding null is still removed, but defaultValue is returned
        /// because GetValue treats a null entry as absent.
        /// </summary>
        public static V GetAndRemove<K, V>(this IDictionary<K, V> dic, K key, V defaultValue = default(V))
        {
            if (dic == null) return defaultValue;
            if (!dic.ContainsKey(key)) return defaultValue;
            var v = GetValue(dic, key, defaultValue);
            dic.Remove(key);
            return v;
        }
        #endregion

        #region Hastable
        /// <summary>
        /// Hashtable stores plain objects, so (T) is an unbox or downcast: a stored int read as
        /// long throws and returns defaultValue. A null key makes ContainsKey throw, which is also
        /// caught. A present key holding null returns null for a reference T and defaultValue for a
        /// value-type T.
        /// </summary>
        public static T GetObject<T>(this Hashtable ht, System.Object key, T defaultValue = default(T))
        {

            try
            {
                if (ht == null) return defaultValue;
                if (ht.ContainsKey(key)) return (T)ht[key];
                return defaultValue;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// Hashtable counterpart of GetOrAdd: an existing entry is cast to T, otherwise a new T is
        /// stored and returned; a failed cast or null key yields defaultValue without adding
        /// anything.
        /// </summary>
        public static T GetOrAdd<T>(this Hashtable ht, System.Object key, T defaultValue = default(T)) where T : new()
        {
            try
            {
                if (ht == null) return defaultValue;
                if (ht.ContainsKey(key))
                    return (T)ht[key];
                var result = new T();
                ht[key] = result;
                return result;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Reports whether the key was present before removal; a null table or a null key (which
        /// makes ContainsKey throw) gives false instead of an exception.
        /// </summary>
        public static bool Remove(this Hashtable ht, System.Object key)
        {
            try
            {
                if (ht == null) return false;
                if (ht.ContainsKey(key))
                {
                    ht.Remove(key);
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region HashSet
        /// <summary>
        /// Adds every argument through UnionWith, so duplicates within args or already in the set
        /// are ignored; a null set or null array does nothing.
        /// </summary>
        public static void Add<T>(this System.Collections.Generic.HashSet<T> set, params T[] args)
        {
            if (set == null || args == null) return;
            set.UnionWith(args);
        }
        #endregion

        #region ConcurrentDictionary

        /// <summary>
        /// One TryGetValue call replaces ContainsKey plus indexer, so a removal by another thread
        /// between two steps cannot surface as an exception; the rest of the fallback chain matches
        /// GetBool.
        /// </summary>
        public static bool TryGetBool<K, V>(this ConcurrentDictionary<K, V> dic, K key, bool defaultValue = DEFAULT_VALUE_BOOL)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.TryGetValue(key, out var val)) return defaultValue;
                if (val == null) return defaultValue;
                return Convert.ToBoolean(val);
            }
            catch (Exception)
            { }
            return defaultValue;
        }
        /// <summary>
        /// Concurrent twin of GetByte: same 0..255 range rule and 255 fallback.
        /// </summary>
        public static byte TryGetByte<K, V>(this ConcurrentDictionary<K, V> dic, K key, byte defaultValue = DEFAULT_VALUE_BYTE)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.TryGetValue(key, out var val)) return defaultValue;
                if (val == null) return defaultValue;
                return Convert.ToByte(val);
            }
            catch (Exception)
            { }
            return defaultValue;
        }
        /// <summary>
        /// Concurrent twin of GetInt16, with -32768 as the fallback.
        /// </summary>
        public static short TryGetInt16<K, V>(this ConcurrentDictionary<K, V> dic, K key, short defaultValue = DEFAULT_VALUE_SHORT)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.TryGetValue(key, out var val)) return defaultValue;
                if (val == null) return defaultValue;
                return Convert.ToInt16(val);
            }
            catch (Exception)
            { }
            return defaultValue;
        }
        /// <summary>
        /// Concurrent twin of GetInt32; a stored long beyond the int range overflows and returns
        /// defaultValue.
        /// </summary>
        public static int TryGetInt32<K, V>(this ConcurrentDictionary<K, V> dic, K key, int defaultValue = DEFAULT_VALUE_INT)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.TryGetValue(key, out var val)) return defaultValue;
                if (val == null) return defaultValue;
                return Convert.ToInt32(val);
            }
            catch (Exception)
            { }
            return defaultValue;
        }

        /// <summary>
        /// Concurrent twin of GetInt64.
        /// </summary>
        public static long TryGetInt64<K, V>(this ConcurrentDictionary<K, V> dic, K key, long defaultValue = DEFAULT_VALUE_LONG)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.TryGetValue(key, out var val)) return defaultValue;
                if (val == null) return defaultValue;
                return Convert.ToInt64(val);
            }
            catch (Exception)
            { }
            return defaultValue;
        }

        /// <summary>
        /// Nullable concurrent readers: the null default separates a miss from a stored false or
        /// zero.
        /// </summary>
        public static bool? TryGetBoolNullable<K, V>(this ConcurrentDictionary<K, V> dic, K key, bool? defaultValue = null)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.TryGetValue(key, out var val)) return defaultValue;
                if (val == null) return defaultValue;
                return Convert.ToBoolean(val);
            }
            catch (Exception)
            { }
            return defaultValue;
        }

        public static byte? TryGetByteNullable<K, V>(this ConcurrentDictionary<K, V> dic, K key, byte? defaultValue = null)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.TryGetValue(key, out var val)) return defaultValue;
                if (val == null) return defaultValue;
                return Convert.ToByte(val);
            }
            catch (Exception)
            { }
            return defaultValue;
        }

        public static short? TryGetInt16Nullable<K, V>(this ConcurrentDictionary<K, V> dic, K key, short? defaultValue = null)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.TryGetValue(key, out var val)) return defaultValue;
                if (val == null) return defaultValue;
                return Convert.ToInt16(val);
            }
            catch (Exception)
            { }
            return defaultValue;
        }

        public static int? TryGetInt32Nullable<K, V>(this ConcurrentDictionary<K, V> dic, K key, int? defaultValue = null)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.TryGetValue(key, out var val)) return defaultValue;
                if (val == null) return defaultValue;
                return Convert.ToInt32(val);
            }
            catch (Exception)
            { }
            return defaultValue;
        }

        public static long? TryGetInt64Nullable<K, V>(this ConcurrentDictionary<K, V> dic, K key, long? defaultValue = null)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.TryGetValue(key, out var val)) return defaultValue;
                if (val == null) return defaultValue;
                return Convert.ToInt64(val);
            }
            catch (Exception)
            { }
            return defaultValue;
        }

        /// <summary>
        /// A value already of type DateTime passes through Convert; anything else goes through its
        /// string form and DateTime.Parse with the current culture, so a number like 5 becomes "5",
        /// fails to parse and gives defaultValue.
        /// </summary>
        public static DateTime? TryGetDateTime<K, V>(this ConcurrentDictionary<K, V> dic, K key, DateTime? defaultValue = null)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.TryGetValue(key, out var val)) return defaultValue;
                if (val == null) return defaultValue;
                if (val is DateTime) return Convert.ToDateTime(val);
                return DateTime.Parse(Convert.ToString(val));
            }
            catch (Exception)
            { }
            return defaultValue;
        }
        /// <summary>
        /// Concurrent twin of GetString, with the same culture-dependent number formatting.
        /// </summary>
        public static string TryGetString<K, V>(this ConcurrentDictionary<K, V> dic, K key, string defaultValue = null)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.TryGetValue(key, out var val)) return defaultValue;
                if (val == null) return defaultValue;
                return Convert.ToString(val);
            }
            catch (Exception)
            { }
            return defaultValue;
        }
        /// <summary>
        /// Trả dữ liệu cụ thể trong Dictionary
        /// </summary>
        public static T TryGetObject<T, K, V>(this ConcurrentDictionary<K, V> dic, K key, T defaultValue = default(T)) where T : V
        {
            // The constraint T : V limits T to V or a type derived from it; the cast through
            // object then succeeds only when the stored instance really is a T, otherwise
            // defaultValue is returned.
            try
            {
                if (dic == null) return defaultValue;
                V val;
                if (!dic.TryGetValue(key, out val)) return defaultValue;
                if (val == null) return defaultValue;
                try
                {
                    return (T)(object)val;
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            { }
            return defaultValue;
        }

        /// <summary>
        /// Nếu có key thì trả, nếu không có key thì new
        /// </summary>
        public static V TryGetOrAdd<K, V>(this ConcurrentDictionary<K, V> dic, K key, V defaultValue = default(V)) where V : new()
        {
            // Discards the added flag; the out overload is for callers that must know whether they
            // created the entry.
            bool isAdd;
            return TryGetOrAdd<K, V>(dic, key, out isAdd, defaultValue);
        }
        /// <summary>
        /// Nếu có key thì trả, nếu không có key thì new
        /// </summary>
        public static V TryGetOrAdd<K, V>(this ConcurrentDictionary<K, V> dic, K key, out bool isAdd, V defaultValue = default(V)) where V : new()
        {
            // Cleared first so every return path, including the null dictionary and the catch,
            // reports false unless this call's own TryAdd won.
            isAdd = false;
            try
            {
                if (dic == null) return defaultValue;
                // Fast path: an existing entry is returned without allocating a new V.
                if (dic.TryGetValue(key, out var out1)) return out1;
                // Built before insertion; if another thread inserts first, TryAdd fails and this
                // object is dropped.
                var result = new V();
                if (dic.TryAdd(key, result))
                {
                    isAdd = true;
                    return result;
                }
                // Lost the race, so read what the other thread stored. If that entry was removed
                // again in between, this lookup misses and defaultValue is returned.
                if (dic.TryGetValue(key, out out1)) return out1;
                return defaultValue;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// Nếu có key thì trả, nếu không có key thì new
        /// </summary>
        public static T TryGetOrAdd<T, K, V>(this ConcurrentDictionary<K, V> dic, K key, T defaultValue = default(T)) where T : V, new()
        {
            // Forwards to TryGetOrAddObject and ignores the flag, whose initial value is
            // overwritten there anyway.
            bool isAdd = false;
            return TryGetOrAddObject<T, K, V>(dic, key, out isAdd, defaultValue);
        }
        /// <summary>
        /// Same race handling as TryGetOrAdd, but can store a T in a dictionary typed by its base
        /// V; an existing entry that is not a T makes the cast throw, giving defaultValue with
        /// isAdd false.
        /// </summary>
        public static T TryGetOrAddObject<T, K, V>(this ConcurrentDictionary<K, V> dic, K key, out bool isAdd, T defaultValue = default(T)) where T : V, new()
        {
            isAdd = false;
            try
            {
                if (dic == null) return defaultValue;
                if (dic.TryGetValue(key, out var out1)) return (T)(object)out1;
                var result = new T();
                if (dic.TryAdd(key, result))
                {
                    isAdd = true;
                    return result;
                }
                if (dic.TryGetValue(key, out out1)) return (T)(object)out1;
                return defaultValue;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Returns true only when this call changed the dictionary. TryUpdate succeeds only if the
        /// entry still equals out1, the value just read, so if another thread replaced it in
        /// between, nothing is written and false comes back; TryAdd likewise returns false when
        /// another thread added the key first. With {a:1}, (a, 1) gives false and (a, 2) gives
        /// true.
        /// </summary>
        public static bool TryAddOrUpdate<K, V>(this ConcurrentDictionary<K, V> dic, K key, V value)
        {
            if (dic == null) return false;
            if (dic.TryGetValue(key, out var out1))
            {
                if (out1 == null && value == null) return false;
                if (out1 != null && out1.Equals(value)) return false;
                return dic.TryUpdate(key, value, out1);
            }
            else return dic.TryAdd(key, value);
        }

        /// <summary>
        /// Discards the removed value and reports only whether this call removed the key; a removal
        /// by another thread first makes it false.
        /// </summary>
        public static bool TryRemove<K, V>(this ConcurrentDictionary<K, V> dic, K key)
        {
            if (dic == null) return false;
            if (dic.TryRemove(key, out var out1)) return true;
            return false;
        }


        /// <summary>
        /// The read and the removal are two separate calls rather than one TryRemove, so the value
        /// returned is the one present at read time, and a missing key gives defaultValue.
        /// </summary>
        public static V TryGetAndRemove<K, V>(this ConcurrentDictionary<K, V> dic, K key, V defaultValue = default(V))
        {
            if (dic == null) return defaultValue;
            var v = TryGetValue(dic, key, defaultValue);
            TryRemove(dic, key);
            return v;
        }

        /// <summary>
        /// Unlike the other readers, a null stored under key is returned as is rather than replaced
        /// by defaultValue. Exceptions, such as the ArgumentNullException a null key raises, go to
        /// ExceptionManager.ProcessException before defaultValue is returned.
        /// </summary>
        public static V TryGetValue<K, V>(this ConcurrentDictionary<K, V> dic, K key, V defaultValue = default(V))
        {
            try
            {
                if (dic == null) return defaultValue;
                if (dic.TryGetValue(key, out var out1)) return out1;
                return defaultValue;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
                return defaultValue;
            }
        }

        /// <summary>
        /// Copies dic1 first, then dic2; TryAdd never overwrites, so on a shared key dic1's value
        /// wins: {a:1} merged with {a:2, b:3} gives {a:1, b:3}. Neither input is modified, and null
        /// comes back only when both inputs are null or copying throws.
        /// </summary>
        public static ConcurrentDictionary<K, V> TryMerge<K, V>(this ConcurrentDictionary<K, V> dic1, ConcurrentDictionary<K, V> dic2)
        {
            try
            {
                if (dic1 == null && dic2 == null) return null;
                var result = new ConcurrentDictionary<K, V>();
                if (dic1 != null) foreach (var kv in dic1) result.TryAdd(kv.Key, kv.Value);
                if (dic2 != null) foreach (var kv in dic2) result.TryAdd(kv.Key, kv.Value);
                return result;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
                return null;
            }
        }

        /// <summary>
        /// Returns null, not an empty list, for a null or empty dictionary; the keys are a snapshot
        /// taken by enumeration in the dictionary's own order.
        /// </summary>
        public static List<K> TryToListKey<K, V>(this ConcurrentDictionary<K, V> dic)
        {
            try
            {
                if (dic == null || dic.Count <= 0) return null;
                var result = new List<K>();
                foreach (var kv in dic) result.Add(kv.Key);
                return result;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
                return null;
            }
        }
        /// <summary>
        /// Value snapshot with the same null-for-empty rule as TryToListKey.
        /// </summary>
        public static List<V> TryToListValue<K, V>(this ConcurrentDictionary<K, V> dic)
        {
            try
            {
                if (dic == null || dic.Count <= 0) return null;
                var result = new List<V>();
                foreach (var kv in dic) result.Add(kv.Value);
                return result;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
                return null;
            }
        }

        /// <summary>
        /// Key snapshot as a set, again null rather than empty when there is nothing to copy.
        /// </summary>
        public static HashSet<K> TryToHashSetKey<K, V>(this ConcurrentDictionary<K, V> dic)
        {
            try
            {
                if (dic == null || dic.Count <= 0) return null;
                var result = new HashSet<K>();
                foreach (var kv in dic) result.Add(kv.Key);
                return result;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
                return null;
            }
        }

        #endregion

        #region queue
        /// <summary>
        /// Dequeues until Count reads zero, so items other threads enqueue during the loop are
        /// drained too.
        /// </summary>
        public static void TryClear<T>(this ConcurrentQueue<T> queue)
        {
            if (queue == null) return;
            T _;
            while (queue.Count > 0)
                queue.TryDequeue(out _);
        }
        #endregion

        #region object
        /// <summary>
        /// A null input gives Convert.ToBoolean's own result, false, not defaultValue; defaultValue
        /// comes back only when Convert throws, as for the string "yes".
        /// </summary>
        public static bool ToBool(this object value, bool defaultValue = DEFAULT_VALUE_BOOL)
        {
            try
            {
                return Convert.ToBoolean(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// Maps true to 1 and false to 0.
        /// </summary>
        public static byte ToByte(this bool value)
        {
            return value ? (byte)1 : (byte)0;
        }
        /// <summary>
        /// Out-of-range input such as 256 or -1 throws OverflowException inside Convert and yields
        /// defaultValue (255 unless given); null yields 0.
        /// </summary>
        public static byte ToByte(this object value, byte defaultValue = DEFAULT_VALUE_BYTE)
        {
            try
            {
                return Convert.ToByte(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// Values outside -32768..32767 give defaultValue; null gives 0.
        /// </summary>
        public static short ToInt16(this object value, short defaultValue = DEFAULT_VALUE_SHORT)
        {
            try
            {
                return Convert.ToInt16(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// A double is rounded to even (2.5 gives 2, 3.5 gives 4) and a numeric string is parsed
        /// with the current culture; null gives 0, not defaultValue.
        /// </summary>
        public static int ToInt32(this object value, int defaultValue = DEFAULT_VALUE_INT)
        {
            try
            {
                return Convert.ToInt32(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// Negative numbers overflow and return defaultValue, 4294967295 unless given; null gives
        /// 0.
        /// </summary>
        public static uint ToUInt32(this object value, uint defaultValue = DEFAULT_VALUE_UINT)
        {
            try
            {
                return Convert.ToUInt32(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// Null gives 0; unparseable strings and values beyond the long range give defaultValue.
        /// </summary>
        public static long ToInt64(this object value, long defaultValue = DEFAULT_VALUE_LONG)
        {
            try
            {
                return Convert.ToInt64(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Null gives 0f, so the default of 0 also matches a failed conversion.
        /// </summary>
        public static float ToFloat(this object value, float defaultValue = DEFAULT_VALUE_FLOAT)
        {
            try
            {
                return Convert.ToSingle(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Convert.ToString turns null into an empty string, so defaultValue is reached only if the
        /// value's own formatting throws.
        /// </summary>
        public static string ConvertString(this object value, string defaultValue = DEFAULT_VALUE_STRING)
        {
            try
            {
                return Convert.ToString(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// A null DateTime? returns defaultValue; an invalid format string makes ToString throw
        /// FormatException, which also yields defaultValue.
        /// </summary>
        public static string ConvertString(this DateTime? value, string format, string defaultValue = DEFAULT_VALUE_STRING)
        {
            try
            {
                if (value == null || !value.HasValue) return defaultValue;
                return value.Value.ToString(format);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Failures fall back to DateTime.MinValue, and a null input reaches the same value through
        /// Convert.
        /// </summary>
        public static DateTime ToDateTime(this object value)
        {
            return ToDateTime(value, DateTime.MinValue);
        }
        public static DateTime ToDateTime(this object value, DateTime defaultValue)
        {
            try
            {
                return Convert.ToDateTime(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// Convert.ToDateTime(null) returns DateTime.MinValue, so a null input yields MinValue, not
        /// null; defaultValue comes back only when conversion throws.
        /// </summary>
        public static DateTime? ToDateTimeNullable(this object value, DateTime? defaultValue = null)
        {
            try
            {
                return Convert.ToDateTime(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// ToUniversalTime treats a Local or Unspecified time as local and leaves a Utc time alone;
        /// quoting every separator keeps culture-specific separators out, giving ISO-8601 text with
        /// milliseconds and a trailing Z.
        /// </summary>
        public static string ToUTCString(this DateTime dt)
        {
            return dt.ToUniversalTime().ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'");
        }
        /// <summary>
        /// The 1f factor makes the division floating-point so sub-second parts survive: 1500 gives
        /// 1.5f.
        /// </summary>
        public static float ToSeconds(this int milliseconds)
        {
            return 1f * milliseconds / 1000f;
        }

        /// <summary>
        /// Returns the held value, or defaultValue (default(T) unless given) when the nullable is
        /// empty.
        /// </summary>
        public static T ToValue<T>(this Nullable<T> obj, T defaultValue = default(T)) where T : struct
        {
            if (obj == null || !obj.HasValue) return defaultValue;
            return obj.Value;
        }

        #endregion

        #region string
        /// <summary>
        /// Result layout: base64 of a 4-byte original length (BitConverter, so machine byte order)
        /// followed by the gzip data. For "hi", 2 UTF-8 bytes, a little-endian machine writes the
        /// prefix 02 00 00 00. A null text makes Encoding.UTF8.GetBytes throw, which is not caught.
        /// </summary>
        public static string Compress(this string text)
        {
            var data = Encoding.UTF8.GetBytes(text);
            using (var ms = new MemoryStream())
            {
                // leaveOpen keeps ms usable after the gzip stream is disposed; disposing it at the
                // end of this block flushes the final compressed bytes, so ms is read only
                // afterwards.
                using (var compress = new GZipStream(ms, CompressionMode.Compress, leaveOpen: true))
                {
                    compress.Write(data, 0, data.Length);
                }
                // Rewind before copying the whole stream into an array, since the write left the
                // position at the end.
                ms.Position = 0;
                var compressed = new byte[ms.Length];
                ms.Read(compressed, 0, compressed.Length);
                var result = new byte[compressed.Length + 4];
                System.Buffer.BlockCopy(compressed, 0, result, 4, compressed.Length);
                // The length goes in front so Decompress can size its output buffer before
                // inflating.
                System.Buffer.BlockCopy(BitConverter.GetBytes(data.Length), 0, result, 0, 4);
                return Convert.ToBase64String(result);
            }
        }

        /// <summary>
        /// Reverses Compress: the first 4 bytes give the UTF-8 byte count and the rest is fed to
        /// gzip. Input not produced by Compress, or produced with another byte order, yields a
        /// wrong length or a gzip error, and none of these exceptions are caught.
        /// </summary>
        public static string Decompress(this string compressedText)
        {
            byte[] gZipBuffer = Convert.FromBase64String(compressedText);
            using (var ms = new MemoryStream())
            {
                int dataLength = BitConverter.ToInt32(gZipBuffer, 0);
                ms.Write(gZipBuffer, 4, gZipBuffer.Length - 4);
                var buffer = new byte[dataLength];
                // Rewind after writing so the gzip reader starts at the first compressed byte.
                ms.Position = 0;
                using (var zc = new GZipStream(ms, CompressionMode.Decompress))
                {
                    int total = 0, read;
                    // Read may return fewer bytes than asked, so the loop continues until the
                    // buffer is full or the stream ends.
                    while (total < buffer.Length && (read = zc.Read(buffer, total, buffer.Length - total)) > 0)
                        total += read;
                }
                return Encoding.UTF8.GetString(buffer);
            }
        }
        /// <summary>
        /// Repeats Trim and removal of trailing CR/LF until a pass leaves the length unchanged;
        /// lastLength starts at -1 so the loop runs at least once. A non-empty input made only of
        /// whitespace returns null, not "": for " \r\n", Trim gives "", i starts at -1, and the i
        /// &lt; 0 check returns null. Null or empty input is returned unchanged.
        /// </summary>
        public static string TrimRN(this string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            for (int lastLength = -1; lastLength != text.Length;)
            {
                text = text.Trim();
                lastLength = text.Length;

                // Walks back from the end past each \r or \n; i stops on the last other character,
                // or at -1 if there is none.
                var i = lastLength; while (--i >= 0 && (text[i] == '\r' || text[i] == '\n')) { }
                if (i < 0) return null;
                text = text.Substring(0, i + 1).Trim();
            }
            return text;
        }
        /// <summary>
        /// Null and empty pass through unchanged, where Trim on null would throw.
        /// </summary>
        public static string TrimEx(this string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            return text.Trim();
        }
        /// <summary>
        /// Cuts to at most length characters: "abcdef" with 3 gives "abc". With replaceNullByEmpty
        /// set, null and "" both come back as ""; otherwise they are returned as given. A negative
        /// length makes Substring throw.
        /// </summary>
        public static string Truncate(this string text, int length, bool replaceNullByEmpty = false)
        {
            if (string.IsNullOrEmpty(text)) return replaceNullByEmpty ? string.Empty : text;
            return text.Length <= length ? text : text.Substring(0, length);
        }
        /// <summary>
        /// Same cut as Truncate without the empty-string option; text no longer than length is
        /// returned whole.
        /// </summary>
        public static string Left(this string text, int length)
        {
            if (string.IsNullOrEmpty(text) || text.Length <= length) return text;
            return text.Substring(0, length);
        }

        /// <summary>
        /// Keeps the last length characters: "abcdef" with 2 gives "ef"; text no longer than length
        /// is returned whole.
        /// </summary>
        public static string Right(this string text, int length)
        {
            if (string.IsNullOrEmpty(text) || text.Length <= length) return text;
            return text.Substring(text.Length - length, length);
        }

        /// <summary>
        /// Prepends the whole template until the length is reached, so a multi-character template
        /// can overshoot: "7" with length 4 and template "00" becomes "007", then "00007". A null
        /// text is treated as empty.
        /// </summary>
        public static string PaddingLeft(this string text, int length, string template)
        {
            if (text == null) text = string.Empty;
            if (text.Length >= length) return text;
            var result = new StringBuilder(text);
            while (result.Length < length) result.Insert(0, template);
            return result.ToString();
        }
        /// <summary>
        /// Appends the whole template on the right with the same overshoot rule: "ab" with length 5
        /// and "xy" becomes "abxy", then "abxyxy".
        /// </summary>
        public static string PaddingRight(this string text, int length, string template)
        {
            if (text == null) text = string.Empty;
            if (text.Length >= length) return text;
            var result = new StringBuilder(text);
            while (result.Length < length) result.Append(template);
            return result.ToString();
        }

        /// <summary>
        /// Folds each byte into one of the seed slots in turn, slot i mod slot count. sumPosition
        /// is a running total of index plus byte, so every slot receives a growing cumulative sum
        /// and earlier bytes affect all later ones. Each slot is then written as two base-36 digits
        /// from its value modulo 1296, after a uint cast that maps overflowed negative sums into
        /// range. The slot array passed in is modified in place.
        /// </summary>
        private static string GetSimpleHash_Utils_BuildHash(byte[] arrbyData, int[] arrintResult)
        {
            var byteLength = arrintResult.Length;
            var sumPosition = 0;
            for (int i = 0; i < arrbyData.Length; i++)
            {
                var key = i % byteLength;
                sumPosition += i + arrbyData[i];
                arrintResult[key] += sumPosition;
            }
            var result = new StringBuilder();
            foreach (var n in arrintResult)
            {
                var u = (uint)n;
                // For "A" (one byte, 65), slot 0 becomes 37 + 65 = 102, giving digits 102 / 36 = 2
                // and 102 % 36 = 30, so "2U"; the untouched slots 47 and 59 give "1B" and "1N",
                // making GetSimpleHash("A") equal "2U1B1N".
                result.Append(GetSimpleHash_CharSet_strDigitAndAlphabet[(int)(u % (36 * 36) / 36)]).Append(GetSimpleHash_CharSet_strDigitAndAlphabet[(int)(u % 36)]);
            }
            return result.ToString();
        }

        /// <summary>
        /// Base-36 digit alphabet: indexes 0 to 9 are the digits, 10 to 35 the letters A to Z.
        /// </summary>
        private readonly static string GetSimpleHash_CharSet_strDigitAndAlphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        /// <summary>
        /// Three slots of two digits each, so the result is six characters; seeds scale with the
        /// byte length, so inputs of different lengths start from different values. Null or empty
        /// input returns null.
        /// </summary>
        public static string GetSimpleHash(this string strData)
        {
            if (string.IsNullOrEmpty(strData)) return null;

            var arrbyData = Encoding.UTF8.GetBytes(strData);
            var arrintResult = new int[] { arrbyData.Length * 37, arrbyData.Length * 47, arrbyData.Length * 59 };
            var result = GetSimpleHash_Utils_BuildHash(arrbyData, arrintResult);
            return result;
        }
        /// <summary>
        /// Five slots, giving ten characters; same folding as GetSimpleHash, but bytes spread over
        /// five slots, so its first six characters differ from the short hash.
        /// </summary>
        public static string GetSimpleHashLong(this string strData)
        {
            if (string.IsNullOrEmpty(strData)) return null;

            var arrbyData = Encoding.UTF8.GetBytes(strData);
            var arrintResult = new int[] { arrbyData.Length * 37, arrbyData.Length * 47, arrbyData.Length * 59, arrbyData.Length * 67, arrbyData.Length * 79 };
            var result = GetSimpleHash_Utils_BuildHash(arrbyData, arrintResult);
            return result;
        }

        /// <summary>
        /// Each element goes through the object overload, which recurses into nested arrays,
        /// dictionaries and sequences, giving text like [1, 2, [3, 4]]. A null element appends
        /// nothing, leaving an empty slot such as [1, , 2].
        /// </summary>
        public static string ToStringDebug<T>(this IEnumerable<T> obj)
        {
            if (obj == null) return null;
            var result = new StringBuilder();
            result.Append("[");
            var isFirst = true;
            foreach (var v in obj)
            {
                if (!isFirst) result.Append(", ");
                result.Append(v.ToStringDebug());
                isFirst = false;
            }
            result.Append("]");
            return result.ToString();
        }

        /// <summary>
        /// Default form: comma separator, keys unchanged, sorted.
        /// </summary>
        public static string ToStringDebug<K, V>(this IEnumerable<KeyValuePair<K, V>> obj)
        {
            return obj.ToStringDebug(",", null);
        }

        public static string ToStringDebug<K, V>(this IEnumerable<KeyValuePair<K, V>> obj, Func<object, object> translateKey)
        {
            return obj.ToStringDebug(",", translateKey);
        }
        /// <summary>
        /// A separator starting with \n puts each entry on its own line; every \n is removed and
        /// the rest trimmed and followed by one space, so "," becomes ", ". {b:2, a:1} renders as
        /// [a=1, b=2].
        /// </summary>
        public static string ToStringDebug<K, V>(this IEnumerable<KeyValuePair<K, V>> obj, string separator, Func<object, object> translateKey, bool sortKey = true)
        {
            if (obj == null) return null;
            bool isNewLine = separator.StartsWith("\n");
            separator = separator.Replace("\n", "");
            if (!string.IsNullOrEmpty(separator)) separator = separator.Trim() + " ";

            var ks = new List<K>();
            var map = new Dictionary<K, V>();
            // Keys and values are copied out first; if the source changes during enumeration, the
            // exception becomes an error string instead of propagating.
            try
            {
                foreach (var v in obj)
                {
                    ks.Add(v.Key);
                    map[v.Key] = v.Value;
                }
            }
            catch (Exception)
            {
                return $"MyError: out of sync in ToStringDebug Dictionary";
            }

            // Sorting uses K's default comparer, so with sortKey true K must have a default
            // ordering.
            if (sortKey) ks.Sort();

            var result = new StringBuilder();
            result.Append("[");
            bool isFirst = true;
            foreach (var k in ks)
            {
                // Values render through the object overload, so nested collections expand
                // recursively.
                object v = ToStringDebug(map[k]);
                // translateKey receives the key as object, and its result replaces the key in the
                // text.
                var translatedKey = translateKey == null ? k : translateKey(k);
                if (!isFirst)
                {
                    // AppendLine writes the separator and then the line break, so each new line
                    // starts with the next key.
                    if (isNewLine) result.AppendLine(separator);
                    else result.Append(separator);
                }
                result.Append($"{translatedKey}={v}");
                isFirst = false;
            }
            result.Append("]");
            return result.ToString();
        }

        /// <summary>
        /// Non-generic counterpart reached from the object dispatcher for sequences that are
        /// neither reference-type arrays nor dictionaries, such as int[] or a List&lt;int&gt;.
        /// </summary>
        private static string ToStringDebug(this System.Collections.IEnumerable obj)
        {
            if (obj == null) return null;
            var result = new StringBuilder();
            result.Append("[");
            var isFirst = true;
            foreach (var v in obj)
            {
                if (!isFirst) result.Append(", ");
                result.Append(v.ToStringDebug());
                isFirst = false;
            }
            result.Append("]");
            return result.ToString();
        }
        /// <summary>
        /// Non-generic dictionary defaults: comma separator, no key translation.
        /// </summary>
        private static string ToStringDebug(this System.Collections.IDictionary obj)
        {
            return obj.ToStringDebug(",", null);
        }
        private static string ToStringDebug(this System.Collections.IDictionary obj, Func<object, object> translateKey)
        {
            return obj.ToStringDebug(",", translateKey);
        }
        /// <summary>
        /// Same layout and separator rules as the generic key-value overload, over untyped keys and
        /// values.
        /// </summary>
        private static string ToStringDebug(this System.Collections.IDictionary obj, string separator, Func<object, object> translateKey, bool sortKey = true)
        {
            if (obj == null) return null;
            bool isNewLine = separator.StartsWith("\n");
            separator = separator.Replace("\n", "");
            if (!string.IsNullOrEmpty(separator)) separator = separator.Trim() + " ";

            var ks = new List<object>();
            try
            {
                foreach (var k in obj.Keys) ks.Add(k);
            }
            catch (Exception)
            {
                return $"MyError: out of sync in ToStringDebug Dictionary";
            }
            // Keys of mixed or non-comparable types make Sort throw; the catch keeps the list in
            // whatever order it then has, so printing still proceeds.
            if (sortKey)
            {
                try
                {
                    ks.Sort();
                }
                catch (Exception)
                {
                }
            }

            var result = new StringBuilder();
            result.Append("[");
            bool isFirst = true;
            foreach (var k in ks)
            {
                object v = obj[k].ToStringDebug();
                var translatedKey = translateKey == null ? k : translateKey(k);
                if (!isFirst)
                {
                    if (isNewLine) result.AppendLine(separator);
                    else result.Append(separator);
                }
                result.Append($"{translatedKey}={v}");
                isFirst = false;
            }
            result.Append("]");
            return result.ToString();
        }
        /// <summary>
        /// The array is copied into a List&lt;T&gt; so it renders through the generic sequence
        /// overload.
        /// </summary>
        private static string ToStringDebug<T>(this T[] obj)
        {
            if (obj == null) return null;
            return new List<T>(obj).ToStringDebug();
        }
        /// <summary>
        /// Dispatch order matters: reference-type arrays first (string[] qualifies by array
        /// covariance), then dictionaries before general sequences, since every IDictionary is also
        /// IEnumerable and would otherwise print as a list of entries. Strings are excluded so they
        /// print as text rather than as characters; anything else uses its own ToString.
        /// </summary>
        public static string ToStringDebug(this object o)
        {
            if (o == null) return null;
            if (o is object[]) return (o as object[]).ToStringDebug();
            if (o is System.Collections.IDictionary) return (o as System.Collections.IDictionary).ToStringDebug();
            if (o is System.Collections.IEnumerable && !(o is string))
                return (o as System.Collections.IEnumerable).ToStringDebug();

            return o.ToString();
        }

        /// <summary>
        /// Same as string.Format(s, args); a placeholder index beyond args throws FormatException.
        /// </summary>
        public static string FormatWith(this string s, params object[] args)
        {
            return string.Format(s, args);
        }

        /// <summary>
        /// UTF-8 bytes to base64: "hi" encodes to "aGk="; null returns null.
        /// </summary>
        public static string EncodeBase64(this string text)
        {
            if (text == null) return null;
            byte[] textAsBytes = System.Text.Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(textAsBytes);
        }

        /// <summary>
        /// Invalid base64 throws FormatException, which is not caught; null returns null.
        /// </summary>
        public static string DecodeBase64(this string base64EncodedData)
        {
            if (base64EncodedData == null) return null;

            byte[] base64DecodedBytes = Convert.FromBase64String(base64EncodedData);
            return System.Text.Encoding.UTF8.GetString(base64DecodedBytes);
        }

        #endregion
    }
}
