/*
 * Static extension helpers for a Unity client: collection utilities with lower-case names,
 * dictionary reads that tolerate null, typed lookups into dictionaries of Subscription.ValuePair,
 * a cache of prefab templates with instantiation, and URL loaders for text, textures and asset
 * bundles. Most helpers guard null arguments and send caught exceptions to
 * ExceptionManager.ProcessException instead of throwing, then return a fallback value. The prefab
 * methods share one static dictionary keyed by resource name, so cached templates persist across
 * calls until they are removed or cleared. Each Load* entry point checks the URL and then passes
 * the matching Get*Coroutine to threading.UnityThread.Run, and that coroutine invokes the
 * callbacks.
 */
using com.melnezo.garvibex.core.share;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace com.melnezo.garvibex.core.client.unity.extensions
{
    public static class Extensions
    {
        #region Constant Definitions

        public const byte DEFAULT_VALUE_BYTE = byte.MaxValue;
        public const short DEFAULT_VALUE_SHORT = short.MinValue;
        public const int DEFAULT_VALUE_INT = int.MinValue;
        public const long DEFAULT_VALUE_LONG = long.MinValue;
        public const float DEFAULT_VALUE_FLOAT = 0;
        public const string DEFAULT_VALUE_STRING = null;

        #endregion Constant Definitions

        #region Support Swapping Of Two Dictionaries's Content

        /// <summary>
        /// Exchanges the entries of two dictionaries in place, so each object keeps its identity
        /// and any other reference to it sees the swapped contents. Null arguments go to
        /// DebugManager.Assert, and the method then returns without changing anything.
        /// </summary>
        public static void Swap<K, V>(this Dictionary<K, V> src, Dictionary<K, V> dest)
        {
            DebugManager.Assert(src != null && dest != null);
            if (src == null || dest == null) return;

            // The backup is needed because src is cleared next; without it the original entries
            // would be gone before dest could receive them.
            var bkp = new Dictionary<K, V>(src);

            src.Clear();
            foreach (var pair in dest)
                src.Add(pair.Key, pair.Value);

            dest.Clear();
            foreach (var pair in bkp)
                dest.Add(pair.Key, pair.Value);
        }
        /// <summary>
        /// Same in-place exchange for any collection. The List backup keeps duplicates and order,
        /// but each target re-adds the items through its own Add, so a HashSet target still drops
        /// duplicates.
        /// </summary>
        public static void Swap<T>(this ICollection<T> src, ICollection<T> dest)
        {
            DebugManager.Assert(src != null && dest != null);
            if (src == null || dest == null) return;

            var bkp = new List<T>(src);

            src.Clear();
            foreach (var item in dest)
                src.Add(item);

            dest.Clear();
            foreach (var item in bkp)
                dest.Add(item);
        }

        #endregion Support Swapping Of Two Dictionaries's Content

        #region Easy-To-Use Extensions For IList, IDictionary

        /// <summary>
        /// Plain index read; an out-of-range index throws, just as the list indexer does.
        /// </summary>
        public static T get<T>(this IList<T> src, int index)
        {
            return src[index];
        }
        /// <summary>
        /// Inserts at index and shifts later items up, so [a, b] with Add(1, x) becomes [a, x, b].
        /// An index equal to Count appends.
        /// </summary>
        public static void Add<T>(this IList<T> src, int index, T item)
        {
            src.Insert(index, item);
        }
        public static void add<T>(this IList<T> src, int index, T item)
        {
            src.Insert(index, item);
        }
        public static void add<T>(this IList<T> src, T item)
        {
            src.Add(item);
        }

        /// <summary>
        /// Checks whether all elements in the destinated collection exist in the current collection
        /// </summary>
        /// <param name="src">Current collection</param>
        /// <param name="dest">Destinated collection</param>
        public static bool containsAll<T>(this ICollection<T> src, ICollection<T> dest)
        {
            // Null on either side yields false. An empty dest yields true because the loop finds
            // nothing missing. Each check is a src.Contains call, so a List src costs one linear
            // scan per item.
            if (src == null || dest == null) return false;

            foreach (var item in dest)
            {
                if (!src.Contains(item)) return false;
            }

            return true;
        }
        /// <summary>
        /// Remove the elements in current collection if such elements don't exist in the destinated collection.
        /// </summary>
        /// <param name="src">Current collection</param>
        /// <param name="dest">Destinated collection</param>
        public static void retainsAll<T>(this ICollection<T> src, ICollection<T> dest)
        {
            // Returns silently when either side is null.
            if (src == null || dest == null) return;

            // Items to drop are gathered first and removed afterwards, so src is not modified
            // while it is being enumerated.
            var lsRemove = new List<T>();

            foreach (var item in src)
            {
                if (!dest.Contains(item)) lsRemove.Add(item);
            }

            // Every occurrence of a missing item was added to lsRemove, so duplicates are removed
            // too: src [a, a, b] with dest [b] loses both a's.
            removeAll<T>(src, lsRemove);
        }
        /// <summary>
        /// Remove the elements in current collection if such elements exist in the destinated collection.
        /// </summary>
        /// <param name="src">Current collection</param>
        /// <param name="dest">Destinated collection</param>
        public static bool removeAll<T>(this ICollection<T> src, ICollection<T> dest)
        {
            // Null arguments return false with no changes.
            if (src == null || dest == null) return false;

            // The result starts true and is ANDed with each Remove, so it ends true only if every
            // dest item was found. The &= does not short-circuit, so removal continues after a
            // miss. Each Remove drops one matching occurrence: src [a, a] minus dest [a] leaves
            // [a] and returns true.
            bool output = true;

            foreach (var item in dest)
            {
                output &= src.Remove(item);
            }

            return output;
        }

        /// <summary>
        /// Returns the removed element. Later items shift down by one, and an invalid index throws.
        /// </summary>
        public static T remove<T>(this List<T> src, int index)
        {
            var item = src[index];
            src.RemoveAt(index);
            return item;
        }

        /// <summary>
        /// Appends all elements in the destinated collection to the end of the current list
        /// </summary>
        /// <param name="src">Current list</param>
        /// <param name="dest">Destinated collection</param>
        public static List<T> addAll<T>(this List<T> src, IEnumerable<T> dest)
        {
            // Returns src for chaining. A null src comes back as null, and a null dest leaves src
            // unchanged.
            if (src == null || dest == null) return src;

            src.AddRange(dest);
            return src;
        }
        /// <summary>
        /// Appends all elements in the destinated collection to the end of the current list
        /// </summary>
        /// <param name="src">Current list</param>
        /// <param name="items">Destinated collection</param>
        public static List<T> addAll<T>(this List<T> src, params T[] items)
        {
            // A null or empty params array does nothing, so calling addAll with no items just
            // returns src.
            if (src == null || items == null || items.Length == 0) return src;

            src.AddRange(items);
            return src;
        }
        /// <summary>
        /// Insert all elements in the destinated collection at the specified index of the current list
        /// </summary>
        /// <param name="src">Current list</param>
        /// <param name="index">Zero-based index</param>
        /// <param name="dest">Destinated collection</param>
        public static List<T> addAll<T>(this List<T> src, int index, IEnumerable<T> dest)
        {
            if (src == null || dest == null) return src;

            // InsertRange throws for an index outside 0..Count, and that is not caught here.
            // Example: [a, b, c] with index 1 and [x, y] becomes [a, x, y, b, c].
            src.InsertRange(index, dest);
            return src;
        }
        /// <summary>
        /// Insert all elements in the destinated collection at the specified index of the current list
        /// </summary>
        /// <param name="src">Current list</param>
        /// <param name="index">Zero-based index</param>
        /// <param name="items">Destinated collection</param>
        public static List<T> addAll<T>(this List<T> src, int index, params T[] items)
        {
            if (src == null || items == null || items.Length == 0) return src;

            src.InsertRange(index, items);
            return src;
        }
        public static List<T> subList<T>(this List<T> src, int inclusiveFromIndex, int exclusiveToIndex)
        {
            // GetRange returns a new list, not a live view. The count is exclusiveToIndex minus
            // inclusiveFromIndex, so (2, 5) copies indices 2, 3 and 4. A negative count or a range
            // past the end throws.
            return src.GetRange(inclusiveFromIndex, exclusiveToIndex - inclusiveFromIndex);
        }
        public static T getRandom<T>(this List<T> src)
        {
            // Random.Range with int arguments excludes the upper bound, so the index stays within
            // 0..Count-1. An empty list makes the lookup throw.
            return src.get(UnityEngine.Random.Range(0, src.Count));
        }

        public static V get<K, V>(this Dictionary<K, V> dic, K key)
        {
            // The fallback is boxed in object so each branch below can store a value of V's
            // runtime type before the final cast back to V.
            object defVal = default(V);

            try
            {
                var type = typeof(V);

                // For byte, int, long, float and double the fallback is 0 converted to V, and for
                // DateTime it is DateTime.MinValue. Any other type keeps default(V), which is null
                // for reference types.
                if (type == typeof(byte) || type == typeof(int) || type == typeof(long) || type == typeof(float) || type == typeof(double)) defVal = Convert.ChangeType(0, type);
                else if (type == typeof(DateTime)) defVal = DateTime.MinValue;

                // A null dictionary or an absent key returns the fallback. A null key makes
                // ContainsKey throw; that is caught below and also yields the fallback.
                if (dic == null) return (V)defVal;
                if (!dic.ContainsKey(key)) return (V)defVal;
                return dic[key];
            }
            catch (Exception ex)
            {
                // Exceptions are reported, not rethrown, and control falls through to the fallback
                // return.
                ExceptionManager.ProcessException(ex);
            }

            return (V)defVal;
        }
        public static void put<K, V>(this Dictionary<K, V> dic, K key, V value)
        {
            try
            {
                if (dic == null) return;
                // The indexer adds a new key or overwrites an existing one, unlike Add, which
                // would throw on a duplicate. A null dictionary was already ignored above.
                dic[key] = value;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// Adds all elements in the destinated collection to the current set
        /// </summary>
        /// <param name="src">Current set</param>
        /// <param name="dest">Destinated collection</param>
        public static HashSet<T> AddRange<T>(this HashSet<T> src, IEnumerable<T> dest)
        {
            if (src == null || dest == null) return src;

            // UnionWith adds only items not already present, so duplicates in dest are ignored.
            // The method returns src for chaining.
            src.UnionWith(dest);
            return src;
        }

        /// <summary>
        /// Debugging helper method to aid debugging a HashSet
        /// -or-
        /// will output a null if the arguments is a null
        /// </summary>
        public static string ToStringDebug<T>(this HashSet<T> set)
        {
            if (set == null) return null;
            var items = new List<string>();
            foreach (var item in set) items.Add(Convert.ToString(item));
            // Produces a brace-wrapped, comma-separated list in the set's enumeration order: {1,
            // 2} for a set holding 1 and 2, and {} for an empty set.
            return "{" + string.Join(", ", items.ToArray()) + "}";
        }

        #endregion Easy-To-Use Extensions For IList, IDictionary

        #region Retrieve KeyValue From Dictionary

        /// <summary>
        /// Each typed reader guards against a null dictionary, a missing key, a null ValuePair and
        /// a null value, and then converts with Convert. A conversion error, such as an
        /// OverflowException for 300 read as a byte or a FormatException for a non-numeric string,
        /// is reported, and the caller's default is returned.
        /// </summary>
        public static byte GetOldValueByte<K>(this Dictionary<K, com.melnezo.garvibex.core.client.network.subscription.Subscription.ValuePair> dic, K key, byte defaultValue = DEFAULT_VALUE_BYTE)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var v = dic[key];
                if (v == null) return defaultValue;
                if (v.OldValue == null) return defaultValue;
                // Convert accepts any IConvertible, so a stored long 7 and a string "7" both
                // return 7, while 256 overflows and yields the default of 255.
                return Convert.ToByte(v.OldValue);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return defaultValue;
        }
        public static short GetOldValueInt16<K>(this Dictionary<K, com.melnezo.garvibex.core.client.network.subscription.Subscription.ValuePair> dic, K key, short defaultValue = DEFAULT_VALUE_SHORT)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var v = dic[key];
                if (v == null) return defaultValue;
                if (v.OldValue == null) return defaultValue;
                // A value outside -32768..32767 overflows, so the method returns the default,
                // which is short.MinValue unless the caller supplies one.
                return Convert.ToInt16(v.OldValue);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return defaultValue;
        }
        public static int GetOldValueInt32<K>(this Dictionary<K, com.melnezo.garvibex.core.client.network.subscription.Subscription.ValuePair> dic, K key, int defaultValue = DEFAULT_VALUE_INT)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var v = dic[key];
                if (v == null) return defaultValue;
                if (v.OldValue == null) return defaultValue;
                // Convert.ToInt32 rounds a double to the nearest integer with ties to even, so 2.5
                // returns 2 and 3.5 returns 4.
                return Convert.ToInt32(v.OldValue);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return defaultValue;
        }
        public static long GetOldValueInt64<K>(this Dictionary<K, com.melnezo.garvibex.core.client.network.subscription.Subscription.ValuePair> dic, K key, long defaultValue = DEFAULT_VALUE_LONG)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var v = dic[key];
                if (v == null) return defaultValue;
                if (v.OldValue == null) return defaultValue;
                // Same flow with a 64-bit result; the default is long.MinValue.
                return Convert.ToInt64(v.OldValue);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return defaultValue;
        }
        public static string GetOldValueString<K>(this Dictionary<K, com.melnezo.garvibex.core.client.network.subscription.Subscription.ValuePair> dic, K key, string defaultValue = DEFAULT_VALUE_STRING)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var v = dic[key];
                if (v == null) return defaultValue;
                if (v.OldValue == null) return defaultValue;
                // Convert.ToString formats any non-null value, so this reader normally falls back
                // only when the entry or value is missing or null.
                return Convert.ToString(v.OldValue);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return defaultValue;
        }
        /// <summary>
        /// Unlike the Convert-based readers, this one takes only byte keys and uses a direct cast.
        /// Unboxing needs the exact type, so a boxed int read as long fails the cast.
        /// </summary>
        public static T GetOldValueObject<T>(this Dictionary<byte, com.melnezo.garvibex.core.client.network.subscription.Subscription.ValuePair> dic, byte key, T defaultValue = default(T))
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var v = dic[key];
                if (v == null) return defaultValue;
                if (v.OldValue == null) return defaultValue;
                try
                {
                    return (T)(v.OldValue);
                }
                catch (Exception)
                {
                    // A failed cast is logged with the key, the value, both types and the stack
                    // trace. The logging has its own try, so an error while logging cannot escape,
                    // and the method still returns defaultValue.
                    try
                    {
                        LogManager.LogError("MY ERROR: #key={0}, cannot cast value={1} from sourceType={2} to destType={3}\n\nTrace={4}", key, v.OldValue, v.OldValue.GetType(), typeof(T), Environment.StackTrace);
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }

            return defaultValue;
        }

        /// <summary>
        /// Mirror of the OldValue readers. It reads NewValue instead and keeps the same defaults
        /// and error handling.
        /// </summary>
        public static byte GetNewValueByte<K>(this Dictionary<K, com.melnezo.garvibex.core.client.network.subscription.Subscription.ValuePair> dic, K key, byte defaultValue = DEFAULT_VALUE_BYTE)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var v = dic[key];
                if (v == null) return defaultValue;
                if (v.NewValue == null) return defaultValue;
                return Convert.ToByte(v.NewValue);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return defaultValue;
        }
        public static short GetNewValueInt16<K>(this Dictionary<K, com.melnezo.garvibex.core.client.network.subscription.Subscription.ValuePair> dic, K key, short defaultValue = DEFAULT_VALUE_SHORT)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var v = dic[key];
                if (v == null) return defaultValue;
                if (v.NewValue == null) return defaultValue;
                // As with the OldValue readers, Convert.ToInt16 overflows outside -32768..32767,
                // and the default is returned.
                return Convert.ToInt16(v.NewValue);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return defaultValue;
        }
        public static int GetNewValueInt32<K>(this Dictionary<K, com.melnezo.garvibex.core.client.network.subscription.Subscription.ValuePair> dic, K key, int defaultValue = DEFAULT_VALUE_INT)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var v = dic[key];
                if (v == null) return defaultValue;
                if (v.NewValue == null) return defaultValue;
                // Same rounding as the OldValue reader: a NewValue of 2.5 returns 2.
                return Convert.ToInt32(v.NewValue);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return defaultValue;
        }
        public static long GetNewValueInt64<K>(this Dictionary<K, com.melnezo.garvibex.core.client.network.subscription.Subscription.ValuePair> dic, K key, long defaultValue = DEFAULT_VALUE_LONG)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var v = dic[key];
                if (v == null) return defaultValue;
                if (v.NewValue == null) return defaultValue;
                return Convert.ToInt64(v.NewValue);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return defaultValue;
        }
        public static string GetNewValueString<K>(this Dictionary<K, com.melnezo.garvibex.core.client.network.subscription.Subscription.ValuePair> dic, K key, string defaultValue = DEFAULT_VALUE_STRING)
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var v = dic[key];
                if (v == null) return defaultValue;
                if (v.NewValue == null) return defaultValue;
                // Falls back only when the entry or NewValue is missing or null; any other value
                // is formatted to a string.
                return Convert.ToString(v.NewValue);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return defaultValue;
        }
        /// <summary>
        /// Direct-cast counterpart for NewValue. A failed cast is logged and the default is
        /// returned, as in GetOldValueObject.
        /// </summary>
        public static T GetNewValueObject<T>(this Dictionary<byte, com.melnezo.garvibex.core.client.network.subscription.Subscription.ValuePair> dic, byte key, T defaultValue = default(T))
        {
            try
            {
                if (dic == null) return defaultValue;
                if (!dic.ContainsKey(key)) return defaultValue;
                var v = dic[key];
                if (v == null) return defaultValue;
                if (v.NewValue == null) return defaultValue;
                try
                {
                    return (T)(v.NewValue);
                }
                catch (Exception)
                {
                    try
                    {
                        LogManager.LogError("MY ERROR: #key={0}, cannot cast value={1} from sourceType={2} to destType={3}\n\nTrace={4}", key, v.NewValue, v.NewValue.GetType(), typeof(T), Environment.StackTrace);
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }

            return defaultValue;
        }

        #endregion Retrieve KeyValue From Dictionary

        #region Support Unity Game Object

        /// <summary>
        /// Maps a prefab name to the template loaded from Resources; it holds templates, not
        /// instances. The dictionary is static, so entries persist until they are removed or
        /// cleared.
        /// </summary>
        private static readonly Dictionary<string, GameObject> _mapPrefabNameToGameObjects = new Dictionary<string, GameObject>();

        /// <summary>
        /// Create new instance of prefab found in local Resources folder. Loaded prefabs are cached in _mapPrefabNameToGameObjects
        /// </summary>
        public static T CreateGameObjectFromPrefab<T>(this string prefabName, bool cache = true) where T : MonoBehaviour
        {
            // A null or empty name returns null before Resources is touched.
            if (string.IsNullOrEmpty(prefabName)) return null;

            // On a cache miss the template is loaded from Resources. On a hit the cached template
            // is cloned through CreateGameObject.
            if (!_mapPrefabNameToGameObjects.ContainsKey(prefabName))
            {
                // Check if pre-designed prefab is existed
                var template = Resources.Load<GameObject>(prefabName);

                // A missing resource returns default(T), which is null because T is a
                // MonoBehaviour. Nothing is cached, so the next call tries Resources again.
                if (template == null) return default(T);

                // With cache set to false the loaded template is not stored, so every call reloads
                // it from Resources.
                if (cache)
                    _mapPrefabNameToGameObjects[prefabName] = template;

                // GetComponent searches only the clone's root object. If T is not there, the clone
                // is still created but null is returned.
                return UnityEngine.Object.Instantiate<GameObject>(template).GetComponent<T>();
            }

            return _mapPrefabNameToGameObjects[prefabName].CreateGameObject<T>();
        }
        /// <summary>
        /// Create new instance of prefab found in local Resources folder at a designted position
        /// </summary>
        public static T CreateGameObjectFromPrefab<T>(this string prefabName, Vector3 position, bool cache = true) where T : MonoBehaviour
        {

            if (string.IsNullOrEmpty(prefabName)) return null;

            if (!_mapPrefabNameToGameObjects.ContainsKey(prefabName))
            {
                // Check if pre-designed prefab is existed
                var template = Resources.Load<GameObject>(prefabName);

                if (template == null) return default(T);

                if (cache)
                    _mapPrefabNameToGameObjects[prefabName] = template;

                // The clone is placed at position with identity rotation rather than the
                // template's own rotation.
                return UnityEngine.Object.Instantiate<GameObject>(template, position, Quaternion.identity).GetComponent<T>();
            }

            return _mapPrefabNameToGameObjects[prefabName].CreateGameObject<T>(position);
        }
        /// <summary>
        /// Create new instance of prefab from specified instnce of GameObject
        /// </summary>
        public static T CreateGameObject<T>(this GameObject template) where T : MonoBehaviour
        {
            // A null template returns null without instantiating anything; Unity's == also treats
            // a destroyed template as null.
            if (template == null) return null;
            return UnityEngine.Object.Instantiate<GameObject>(template).GetComponent<T>();
        }
        /// <summary>
        /// Create new instance of prefab from specified instnce of GameObject in specified position
        /// </summary>
        public static T CreateGameObject<T>(this GameObject template, Vector3 position) where T : MonoBehaviour
        {
            if (template == null) return null;
            return UnityEngine.Object.Instantiate<GameObject>(template, position, Quaternion.identity).GetComponent<T>();
        }

        /// <summary>
        /// remove prefab from cache dictionary
        /// </summary>
        public static void RemoveGameObjectFromPrefab(this string prefabName)
        {
            try
            {
                // Drops only the cached template reference. Existing clones are unaffected, and
                // the next create call reloads from Resources. A null name makes Remove throw,
                // which is reported rather than rethrown.
                _mapPrefabNameToGameObjects.Remove(prefabName);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public static void DestroyMapPrefabNameToGameObjects()
        {
            // Clears every cached template without destroying clones already in the scene.
            _mapPrefabNameToGameObjects.Clear();
        }

        public static void LoadText(this string url, Action<string> cbSuccess, Action<string> cbError)
        {
            try
            {
                // An empty URL is reported to cbError immediately on the calling thread, and no
                // coroutine is scheduled.
                if (string.IsNullOrEmpty(url))
                {
                    if (cbError != null) cbError("URL is empty");
                    return;
                }

                // The callbacks are invoked from the coroutine after the request finishes, not
                // before this method returns.
                threading.UnityThread.Run(url.GetUrlTextCoroutine(cbSuccess, cbError));
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        public static void LoadTexture(this string url, Action<Texture2D> cbSuccess, Action<string> cbError, bool isFromStreamingAssetsFolder = false)
        {
            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    if (cbError != null) cbError("URL is empty");
                    return;
                }

                // For a local file path the texture coroutine has no yield, so its callback can
                // run as soon as the coroutine is first stepped.
                threading.UnityThread.Run(url.GetUrlTextureCoroutine(cbSuccess, cbError, isFromStreamingAssetsFolder));
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        public static void LoadAssetBundle(this string url, Action<AssetBundle> cbSuccess, Action<string> cbError)
        {
            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    if (cbError != null) cbError("URL is empty");
                    return;
                }

                // The cache lookup uses the coroutine's default version of 0.
                threading.UnityThread.Run(url.GetUrlAssetBundleCoroutine(cbSuccess, cbError));
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public static IEnumerator GetUrlTextCoroutine(this string url, Action<string> cbSuccess, Action<string> cbError)
        {
            // A null or empty URL ends the coroutine without calling either callback.
            if (string.IsNullOrEmpty(url)) yield break;
            var www = new UnityEngine.WWW(url);
            // Yielding the WWW suspends the coroutine until the request finishes.
            yield return www;

            try
            {
                // The error and text are copied before Dispose so they stay available after the
                // request is released.
                var err = www.error;
                var msg = www.text;
                www.Dispose();

                // A non-empty error goes only to cbError, and cbSuccess is not called.
                if (!string.IsNullOrEmpty(err))
                {
                    if (cbError != null) cbError(err);
                    yield break;
                }

                if (cbSuccess == null) yield break;

                cbSuccess(msg);
            }
            catch (Exception ex)
            {
                // Exceptions here, including any thrown by the callbacks, are reported but not
                // passed to cbError.
                ExceptionManager.ProcessException(ex);
            }
        }
        public static IEnumerator GetUrlTextureCoroutine(this string url, Action<Texture2D> cbSuccess, Action<string> cbError, bool isFromStreamingAssetsFolder)
        {
            if (string.IsNullOrEmpty(url)) yield break;
            // Relative names are resolved under Application.streamingAssetsPath. When such a path
            // lacks .png, .jpg or .jpeg, .png is appended, so "icons/sword" becomes
            // streamingAssetsPath/icons/sword.png.
            var path = isFromStreamingAssetsFolder ? Path.Combine(Application.streamingAssetsPath, url) : url;
            if (isFromStreamingAssetsFolder && !path.EndsWith(".png") && !path.EndsWith(".jpg") && !path.EndsWith(".jpeg")) path += ".png";

            if (path.Contains("://"))
            {
                var www = new WWW(path);
                yield return www;

                try
                {
                    var err = www.error;
                    var msg = www.texture;
                    www.Dispose();

                    if (!string.IsNullOrEmpty(err))
                    {
                        if (cbError != null) cbError(err);
                        yield break;
                    }

                    if (cbSuccess == null) yield break;

                    cbSuccess(msg);
                }
                catch (Exception ex)
                {
                    ExceptionManager.ProcessException(ex);
                    // Unlike the text and asset bundle coroutines, this one also passes failures
                    // to cbError.
                    if (cbError != null) cbError(ex.Message);
                }
            }
            else
            {
                try
                {
                    // Without a success callback, the disk branch returns before reading the file.
                    if (cbSuccess == null) yield break;

                    // The file is read synchronously within this coroutine step.
                    var result = System.IO.File.ReadAllBytes(path);
                    // The 0 by 0 texture is a placeholder. LoadImage replaces its size and pixels
                    // with those decoded from the PNG or JPG bytes.
                    var texture = new Texture2D(0, 0);
                    texture.LoadImage(result); //result is the bytes read from the disk
                    cbSuccess(texture);
                }
                catch (Exception ex)
                {

                    ExceptionManager.ProcessException(ex);
                    // A missing file or read error is reported, and its message is passed to
                    // cbError.
                    if (cbError != null) cbError(ex.Message);
                }
            }
        }
        public static IEnumerator GetUrlAssetBundleCoroutine(this string url, Action<AssetBundle> cbSuccess, Action<string> cbError, int version = 0)
        {
            if (string.IsNullOrEmpty(url)) yield break;
            // LoadFromCacheOrDownload reuses a bundle cached under the same url and version
            // instead of downloading it again.
            var www = WWW.LoadFromCacheOrDownload(url, version);
            yield return www;

            try
            {
                var err = www.error;
                // The bundle and error are read before Dispose releases the request.
                var msg = www.assetBundle;
                www.Dispose();

                if (!string.IsNullOrEmpty(err))
                {
                    if (cbError != null) cbError(err);
                    yield break;
                }

                if (cbSuccess == null) yield break;

                cbSuccess(msg);
            }
            catch (Exception ex)
            {
                // As in the text coroutine, exceptions are only reported and are not sent to
                // cbError.
                ExceptionManager.ProcessException(ex);
            }
        }
        #endregion Support Unity Game Object
    }
}
