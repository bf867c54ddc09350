/*
 * Delivers typed broadcast messages to callbacks grouped by a source object. Each source keys a
 * set of persistent listeners and a set of one-shot listeners. The overloads without a source all
 * use one private sentinel key, so they form a group separate from every explicit source. A
 * dispatch for a source calls its persistent listeners, then its one-shot listeners, can warn when
 * none ran, and finally drops that source's one-shot group. Failures at each stage go to the
 * exception manager instead of reaching the caller.
 */
#region Using Directives

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;


using com.melnezo.garvibex.core.share.extensions;

#endregion //Using Directives

namespace com.melnezo.garvibex.core.share.signal
{
    public class Signal<T> : ISignal
    {
        /// <summary>
        /// Static fields in a generic class exist once per closed type, so this switch is separate
        /// for Signal&lt;int&gt; and Signal&lt;string&gt;. It only gates the debug messages for
        /// adding, removing and destroying, not the empty-dispatch warning.
        /// </summary>
        public static bool PrintDebugInfo = false;

        /// <summary>
        /// Sentinel key for the overloads that take no source. Being static, it is shared by every
        /// Signal of the same T, and log messages print null in its place.
        /// </summary>
        private static readonly object _objAllSource = new object();

        /// <summary>
        /// Maps each source to its callback set. Callbacks are stored as keys with null values, so
        /// adding an equal delegate twice keeps one entry, and it is called once per dispatch.
        /// </summary>
        private readonly ConcurrentDictionary<object, ConcurrentDictionary<Action<T[]>, object>> _dicListeners =
            new ConcurrentDictionary<object, ConcurrentDictionary<Action<T[]>, object>>();

        /// <summary>
        /// Same shape as the persistent map, but a source's whole set is removed at the end of each
        /// dispatch for that source.
        /// </summary>
        private readonly ConcurrentDictionary<object, ConcurrentDictionary<Action<T[]>, object>> _dicOnceListeners =
            new ConcurrentDictionary<object, ConcurrentDictionary<Action<T[]>, object>>();

        /// <summary>
        /// The internal constructor means instances can only be created from this assembly, as
        /// SignalManager does with one per type argument.
        /// </summary>
        internal Signal()
        {
        }

        public virtual void Dispatch(params T[] args)
        {
            // This reaches only listeners registered without a source; listeners added for a
            // specific source object are not called.
            DispatchFromSource(_objAllSource, true, args);
        }

        public virtual void Dispatch(bool printDebug, params T[] args)
        {
            DispatchFromSource(_objAllSource, printDebug, args);
        }

        public virtual void DispatchFromSource(object fromSource, bool printDebug = true, params T[] args)
        {
            // Becomes true once any listener has run. The warning below fires only if it stayed
            // false, for example when the source has no entry or only empty sets.
            bool emptyListeners = false;
            // An exception from a listener ends this loop, so later persistent listeners miss this
            // dispatch. The once listeners below still run, and they are still removed.
            try
            {
                ConcurrentDictionary<Action<T[]>, object> dicListeners = _dicListeners.TryGetValue(fromSource);
                if (dicListeners != null)
                {
                    foreach (KeyValuePair<Action<T[]>, object> pair in dicListeners)
                    {
                        pair.Key(args);
                        emptyListeners = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }

            try
            {
                ConcurrentDictionary<Action<T[]>, object> dicOnceListeners = _dicOnceListeners.TryGetValue(fromSource);
                if (dicOnceListeners != null)
                {
                    foreach (var pair in dicOnceListeners)
                    {
                        pair.Key(args);
                        emptyListeners = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }

            if (printDebug)
            {
                try
                {
                    if (!emptyListeners)
                    {
                        LogManager.LogWarning("call dispatch in empty signal {0}", typeof(T).Name);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionManager.ProcessException(ex);
                }
            }

            // Once listeners for the dispatched source are discarded after the dispatch; those
            // registered for other sources stay until their own source is dispatched.
            try
            {
                _dicOnceListeners.TryRemove(fromSource);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public virtual void AddListener(Action<T[]> callback)
        {
            AddListenerFromSource(_objAllSource, callback);
        }

        public virtual void AddListenerFromSource(object fromSource, Action<T[]> callback)
        {
            try
            {
                // The assert reports a null source, and the following check returns, so a null
                // source is never used as a dictionary key.
                DebugManager.Assert(fromSource != null, "fromSource=null in AddListenerFromSource for signal {0}", typeof(T).Name);

                if (fromSource == null)
                    return;

                // A fresh inner dictionary is built on every call, but it is kept only when the
                // source has no entry yet.
                ConcurrentDictionary<Action<T[]>, object> dictionary = _dicListeners.GetOrAdd(fromSource,
                                                                                               new ConcurrentDictionary<Action<T[]>, object>
                                                                                               ());
                dictionary.TryAdd(callback, null);

                if (PrintDebugInfo)
                    LogManager.LogDebug("Signal: add listener {0} to signal {1} for source={2}", callback.GetType().ToString(),
                                        typeof(T).Name, fromSource == _objAllSource ? null : fromSource);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public virtual void AddOnce(Action<T[]> callback)
        {
            AddOnceFromSource(_objAllSource, callback);
        }

        public virtual void AddOnceFromSource(object fromSource, Action<T[]> callback)
        {
            try
            {
                DebugManager.Assert(fromSource != null, "fromSource=null in AddOnceFromSource for signal {0}", typeof(T).Name);

                if (fromSource == null)
                    return;

                ConcurrentDictionary<Action<T[]>, object> dictionary = _dicOnceListeners.GetOrAdd(fromSource,
                                                                                                   new ConcurrentDictionary
                                                                                                       <Action<T[]>,
                                                                                                       object>
                                                                                                   ());
                // A callback registered both here and as a persistent listener for the same source
                // runs twice in one dispatch, once from each map.
                dictionary.TryAdd(callback, null);

                if (PrintDebugInfo)
                    LogManager.LogDebug("Signal: add once_listener {0} to signal {1} for source={2}", callback.GetType().ToString(),
                                        typeof(T).Name, fromSource == _objAllSource ? null : fromSource);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public virtual void RemoveListener(Action<T[]> callback)
        {
            RemoveListenerFromSource(_objAllSource, callback);
        }

        public virtual void RemoveListenerFromSource(object fromSource, Action<T[]> callback)
        {
            try
            {
                DebugManager.Assert(fromSource != null, "fromSource=null in RemoveListenerFromSource for signal {0}", typeof(T).Name);

                if (fromSource == null)
                    return;

                ConcurrentDictionary<Action<T[]>, object> dicListeners = _dicListeners.TryGetValue(fromSource);
                if (dicListeners != null)
                {
                    // Only the persistent map is searched, so a once listener for this source
                    // stays until its dispatch or RemoveAllListenersFromSource. An emptied set is
                    // dropped so the source is no longer held as a key.
                    dicListeners.TryRemove(callback);

                    if (dicListeners.Count <= 0)
                        _dicListeners.TryRemove(fromSource);
                }

                if (PrintDebugInfo)
                    LogManager.LogDebug("Signal: remove listener {0} to signal {1} for source={2}", callback.GetType().ToString(),
                                        typeof(T).Name, fromSource == _objAllSource ? null : fromSource);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public virtual void RemoveAllListenersFromSource(object fromSource)
        {
            try
            {
                DebugManager.Assert(fromSource != null, "fromSource=null in RemoveAllFromSource for signal {0}", typeof(T).Name);

                if (fromSource == null)
                    return;

                // Clearing both maps releases every reference this signal holds to the source
                // object.
                _dicListeners.TryRemove(fromSource);
                _dicOnceListeners.TryRemove(fromSource);

                if (PrintDebugInfo)
                    LogManager.LogDebug("Signal: remove all listener to signal for source={0}",
                                        fromSource == _objAllSource ? null : fromSource);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public virtual void Destroy()
        {
            try
            {
                foreach (var pair in _dicListeners)
                {
                    pair.Value.Clear();
                }
                // Both maps are emptied, but the readonly dictionaries remain, so the signal still
                // accepts new listeners afterwards.
                _dicListeners.Clear();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }

            try
            {
                foreach (var pair in _dicOnceListeners)
                {
                    pair.Value.Clear();
                }
                _dicOnceListeners.Clear();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }


            if (PrintDebugInfo)
                LogManager.LogDebug("Signal: destroy listener signal {0}", typeof(T).Name);
        }
    }
}
