using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using UnityEngine;

namespace com.melnezo.garvibex.core.client.unity.threading
{
    /// <summary>
    /// A single persistent MonoBehaviour that drains work queued from any thread and runs it in
    /// Update on the main thread. Awake must have run before IsOnUnityThread can return true.
    /// </summary>
    public class UnityThread : MonoBehaviour
    {
        #region Static variables

        private static UnityThread _instance;
        /// <summary>
        /// -1 never matches a managed thread id, so before Awake every thread counts as off the
        /// Unity thread.
        /// </summary>
        private static int _mainThreadID = -1;

        // This is the calls dictionary. Any thread can add calls to this dictionary.
        private static ConcurrentDictionary<object, ConcurrentQueue<ActionInfo>> _listTasks =
            new ConcurrentDictionary<object, ConcurrentQueue<ActionInfo>>();

        private static readonly object _swapLock = new object();

        #endregion Static variables

        #region MonoBehaviour

        protected void Awake()
        {
            // Kept across scene loads; if it were destroyed, OnDestroy would throw away every task
            // still queued.
            DontDestroyOnLoad(gameObject);
            _mainThreadID = Thread.CurrentThread.ManagedThreadId;
            _instance = this;
        }

        protected void OnDestroy()
        {
            _listTasks.Clear();
            StopAllCoroutines();
        }

        protected void Update()
        {
            try
            {
                if (_listTasks.Count <= 0)
                    return;

                // Swaps in a new dictionary before draining, so tasks queued while this loop runs,
                // even by the tasks themselves, wait for the next frame instead of growing this
                // pass.
                ConcurrentDictionary<object, ConcurrentQueue<ActionInfo>> listOldData;
                lock (_swapLock)
                {
                    listOldData = _listTasks;
                    _listTasks = new ConcurrentDictionary<object, ConcurrentQueue<ActionInfo>>();
                }
                foreach (var oQueue in listOldData)
                {
                    ConcurrentQueue<ActionInfo> tasks = oQueue.Value;
                    ActionInfo action = null;
                    // Dequeue results are checked for null, so a race on Count or a failed
                    // TryDequeue just skips an item.
                    while (tasks.Count > 0)
                    {
                        tasks.TryDequeue(out action);
                        if (action == null)
                        {
                            continue;
                        }
                        // Delayed tasks become coroutines here, so their delay counts from the
                        // Update that picked them up. A throwing task is reported and the rest
                        // still run.
                        try
                        {
                            if (action.DelayedInMilliseconds <= 0)
                                action.Action();
                            else
                                StartCoroutine(DelayedCall(action.DelayedInMilliseconds, action.Action));
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                            ExceptionManager.ProcessException(e);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                ExceptionManager.ProcessException(e);
            }
        }

        #endregion MonoBehaviour

        #region Public static functions

        public static bool IsOnUnityThread()
        {
            return _mainThreadID == Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        ///     This function is to be called from any thread, and will add the passed function to a dictionary of calls
        ///     to be executed on the Update method in the main thread.
        /// </summary>
        /// <param name="src"></param>
        /// <param name="task"></param>
        /// <param name="checkException">= true</param>
        public static void Run(object src, Action task, bool checkException = true)
        {
            Run(0, src, task, checkException);
        }

        /// <summary>
        ///     This function is to be called from any thread, and will add the passed function to a dictionary of calls
        ///     to be executed on the Update method in the main thread.
        /// </summary>
        /// <param name="milliseconds"></param>
        /// <param name="src"></param>
        /// <param name="task"></param>
        /// <param name="checkException">= true</param>
        public static void Run(int milliseconds, object src, Action task, bool checkException = true)
        {
            try
            {
                if (task == null)
                    return;

                // Tasks are grouped by src so RemoveAllTasks can drop one caller's pending work.
                // Order is kept within one src but not across different src keys.
                lock (_swapLock)
                    _listTasks.GetOrAdd(src, new ConcurrentQueue<ActionInfo>()).Enqueue(new ActionInfo(task, milliseconds));
            }
            catch (Exception e)
            {
                // With checkException false, a failure to queue is silently ignored.
                if (checkException)
                {
                    Debug.LogException(e);
                    ExceptionManager.ProcessException(e);
                }
            }
        }

        /// <summary>
        ///     This function is to be called from any thread, and will add the passed function to a dictionary of calls
        ///     to be executed on the Update method in the main thread.
        /// </summary>
        /// <param name="coroutine"></param>
        public static void Run(IEnumerator coroutine)
        {
            // The Assert only reports; if _instance is null the call still goes on and throws.
            DebugManager.Assert(_instance != null, "UnityThread instance is null");
            if (IsOnUnityThread())
                _instance.StartCoroutine(coroutine);
            else
                Run(new object(), () => { _instance.StartCoroutine(coroutine); });
        }

        /// <summary>
        ///     This function is used to call a function from another thread with a delayed in milliseconds.
        ///     MUST CALL IN UNITY THREAD ONLY
        /// </summary>
        /// <param name="milliseconds"></param>
        /// <param name="task"></param>
        public static void Run(int milliseconds, Action task)
        {
            DebugManager.Assert(_instance != null, "UnityThread instance is null");
            // Asserted, yet off-thread calls are still handled by queuing the start for the next
            // Update.
            DebugManager.Assert(IsOnUnityThread(), "StartCoroutineNow not call on Unity thread ");
            if (IsOnUnityThread())
                _instance.StartCoroutine(DelayedCall(milliseconds, task));
            else
                Run(new object(), () => { _instance.StartCoroutine(DelayedCall(milliseconds, task)); });
        }

        public static Coroutine StartCoroutineNow(IEnumerator coroutine)
        {
            DebugManager.Assert(_instance != null, "UnityThread instance is null");
            DebugManager.Assert(IsOnUnityThread(), "StartCoroutineNow not call on Unity thread ");
            return _instance.StartCoroutine(coroutine);
        }

        public static void StopCoroutineNow(Coroutine coroutine)
        {
            DebugManager.Assert(_instance != null, "UnityThread instance is null");
            DebugManager.Assert(IsOnUnityThread(), "StopCoroutineNow not call on Unity thread ");
            _instance.StopCoroutine(coroutine);
        }

        /// <summary>
        /// Only drops tasks not yet picked up by Update; tasks already swapped out or already
        /// running as delayed coroutines still run.
        /// </summary>
        public static void RemoveAllTasks(object src)
        {
            try
            {
                ConcurrentQueue<ActionInfo> oTemp;
                _listTasks.TryRemove(src, out oTemp);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        public static GameObject GetInstanceGameObject()
        {
            return _instance.gameObject;
        }

        #endregion Public static functions

        #region Private static functions

        private static IEnumerator DelayedCall(int milliseconds, Action action)
        {
            // Even with no delay, the action waits at least one frame instead of running inside
            // the caller.
            if (milliseconds <= 0)
                yield return null; // Fixc bug khi dùng thread
            else
                yield return new WaitForSeconds(milliseconds.ToSeconds());

            try
            {
                action();
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        #endregion Private static functions

        #region Support classes

        private class ActionInfo
        {
            public readonly Action Action;
            public readonly int DelayedInMilliseconds;

            public ActionInfo(Action action, int delayedInMilliseconds)
            {
                Action = action;
                DelayedInMilliseconds = delayedInMilliseconds;
            }
        }

        #endregion Support classes
    }
}
