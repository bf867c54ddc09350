/*
 * Keeps one shared Signal<T> per type argument in a static, thread-safe cache, created on first
 * request. Removing a signal destroys its listeners before dropping it. Source cleanup and
 * teardown reach every cached signal through the ISignal interface.
 */
#region Using Directives

using System;
using System.Collections.Concurrent;



#endregion //Using Directives

using System.Runtime.CompilerServices;

namespace com.melnezo.garvibex.core.share.signal
{
    public class SignalManager
    {
        public static bool PrintDebugInfo = false;

        private static readonly ConcurrentDictionary<Type, ISignal> _cache = new ConcurrentDictionary<Type, ISignal>();


        public static Signal<T> GetSignal<T>()
        {
            try
            {
                // The new Signal<T> argument is constructed on every call and discarded when the
                // type already has an entry. Null is returned only when an exception is caught.
                return _cache.GetOrAdd(typeof(T), new Signal<T>()) as Signal<T>;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
                return null;
            }
        }

        public static void RemoveSignal<T>()
        {
            try
            {
                Type type = typeof(T);
                ISignal removeSignal;
                if (_cache.TryRemove(type, out removeSignal))
                {
                    // Callers still holding the removed instance keep a signal with no listeners.
                    // The next GetSignal<T> creates a new one, so old and new references no longer
                    // share listeners.
                    removeSignal.Destroy();
                    if (PrintDebugInfo)
                        LogManager.LogDebug("SignalManager: destroy signal generic type={0}", type.ToString());
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public static void RemoveAllListenersFromSource(object fromSource)
        {
            try
            {
                foreach (var pair in _cache)
                {
                    pair.Value.RemoveAllListenersFromSource(fromSource);
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// Unlike the other members, this has no try block, so an exception from a Destroy call
        /// reaches the caller and leaves the cache uncleared.
        /// </summary>
        public static void Destroy()
        {
            foreach (var pair in _cache)
            {
                pair.Value.Destroy();
            }
            _cache.Clear();
        }
    }
}
