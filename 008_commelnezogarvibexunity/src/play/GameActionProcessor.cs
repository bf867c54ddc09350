/*
 * Routes game actions to tables and paces their animation. Put queues an action on the shared
 * INSTANCE. ProcessItem finds the table's game-play manager, lets PreProcesss expand the action,
 * and puts each result on that table's SubGameActionProcessor. The sub-processor calls
 * PostProcesss, then hands the action to every animator callback registered for the table through
 * the static queue of GameActionUnityThreadProcessor, whose coroutine runs them on the Unity
 * thread. Three static dictionaries keyed by table number hold the managers, sub-processors and
 * animator callbacks, and Unregister tears down all three for a table and signals its destruction.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.core.share.thread;
using com.melnezo.garvibex.unity.play.signal;
using UnityEngine;

namespace com.melnezo.garvibex.unity.play
{
    public class GameActionProcessor : ActionProcessor<AbstractGameAction>
    {
        /// <summary>
        /// There is a single shared instance with a private constructor; AbstractGamePlayManager
        /// and AnimationProcessor register with it.
        /// </summary>
        public static readonly GameActionProcessor INSTANCE = new GameActionProcessor("GameActionProcessor");

        private static readonly ConcurrentDictionary<string, AbstractGamePlayManager> _dicGamePlayManagers = new ConcurrentDictionary<string, AbstractGamePlayManager>();
        private static readonly ConcurrentDictionary<string, SubGameActionProcessor> _dicSubGameActionProcessors = new ConcurrentDictionary<string, SubGameActionProcessor>();
        private static readonly ConcurrentDictionary<string, ConcurrentHashSet<Action<GameActionInfo>>> _dicGameActionAnimators = new ConcurrentDictionary<string, ConcurrentHashSet<Action<GameActionInfo>>>();

        /// <summary>
        /// Makes InitGameActionUnityThreadProcessor act only once; Stop resets it so a later Put
        /// creates a new component.
        /// </summary>
        private bool _hasInitializeGameActionUnityThreadProcessor = false;

        private GameActionUnityThreadProcessor _gameActionUnityThreadProcessor;

        private GameActionProcessor(string name) : base(name, null)
        {
            // ProcessItem is installed as this processor's _action handler.
            this._action = this.ProcessItem;
        }

        public void Register(string tableNo, AbstractGamePlayManager dataManager)
        {
            try
            {
                // A later registration for the same table replaces the earlier manager.
                _dicGamePlayManagers.TryAddOrUpdate(tableNo, dataManager);
                var processor = _dicSubGameActionProcessors.TryGetValue(tableNo, null);
                // An already running sub-processor is kept along with its queued actions. A
                // missing or stopped one is replaced by a newly started processor.
                if (processor != null && processor.IsRunning)
                {
                    return;
                }
                processor = new SubGameActionProcessor(string.Format("SubGameActionProcessor for tableNo={0}", tableNo));
                processor.Start(true);
                _dicSubGameActionProcessors.TryAddOrUpdate(tableNo, processor);
            }
            catch (Exception ex)
            {
                core.share.ExceptionManager.ProcessException(ex);
            }
        }

        public void Register(string tableNo, Action<GameActionInfo> animator)
        {
            try
            {
                // If two callers race here, TryAdd fails for one of them and both then use
                // whichever set was stored.
                if (!_dicGameActionAnimators.ContainsKey(tableNo))
                {
                    _dicGameActionAnimators.TryAdd(tableNo, new ConcurrentHashSet<Action<GameActionInfo>>());
                }
                var animators = _dicGameActionAnimators.TryGetValue(tableNo, null);
                animators.Add(animator);
            }
            catch (Exception ex)
            {
                core.share.ExceptionManager.ProcessException(ex);
            }
        }

        public void Unregister(string tableNo)
        {
            try
            {
                // The teardown order is: destroy the manager, clear the animator set, stop the
                // sub-processor, and only then dispatch TableDestroyedSignalArgs, which
                // AnimationProcessor instances for the table use to destroy themselves.
                var dataManager = _dicGamePlayManagers.TryGetAndRemove(tableNo, null);
                if (dataManager != null)
                {
                    dataManager.Destroy();
                }

                var animators = _dicGameActionAnimators.TryGetAndRemove(tableNo, null);
                if (animators != null)
                {
                    animators.Clear();
                }

                var processor = _dicSubGameActionProcessors.TryGetAndRemove(tableNo, null);
                if (processor != null)
                {
                    processor.Stop(true);
                }

                SignalManager.GetSignal<TableDestroyedSignalArgs>().Dispatch(new TableDestroyedSignalArgs
                {
                    TableNo = tableNo
                });
            }
            catch (Exception ex)
            {
                core.share.ExceptionManager.ProcessException(ex);
            }
        }

        public T GetGamePlayManager<T>(string tableNo) where T : AbstractGamePlayManager
        {
            // Returns null when the table is not registered or its manager is not a T.
            return _dicGamePlayManagers.TryGetValue(tableNo, null) as T;
        }

        public T GetLatestDataManager<T>(string tableNo) where T : AbstractDataManager
        {
            var gamePlayManager = _dicGamePlayManagers.TryGetValue(tableNo, null);
            if (gamePlayManager != null)
            {
                return gamePlayManager.GetLatestDataManager<T>();
            }
            return null;
        }

        public T GetCurrentDataManager<T>(string tableNo) where T : AbstractDataManager
        {
            var gamePlayManager = _dicGamePlayManagers.TryGetValue(tableNo, null);
            if (gamePlayManager != null)
            {
                return gamePlayManager.GetCurrentDataManager<T>();
            }
            return null;
        }

        public void Put(AbstractGameAction workItem)
        {
            // Makes sure the Unity-thread component is being created before any action can reach
            // an animator.
            this.InitGameActionUnityThreadProcessor();
            base.Put(workItem);
        }

        public override void Stop(bool destroy)
        {
            try
            {
                // Keys are copied first because Unregister removes entries from the dictionary
                // being walked.
                var keys = new List<string>(_dicSubGameActionProcessors.Keys);
                foreach (var key in keys)
                {
                    this.Unregister(key);
                }
                _dicGamePlayManagers.Clear();
                _dicSubGameActionProcessors.Clear();

                // Resetting the flag lets the next Put rebuild the component. Destroying its
                // GameObject triggers OnDestroy, which clears the static queue.
                this._hasInitializeGameActionUnityThreadProcessor = false;
                UnityThread.Run(new object(), () =>
                {
                    try
                    {
                        NGUITools.Destroy(this._gameActionUnityThreadProcessor.gameObject);
                    }
                    catch (Exception ex)
                    {
                        core.share.ExceptionManager.ProcessException(ex);
                    }
                }, true);
            }
            catch (Exception ex)
            {
                core.share.ExceptionManager.ProcessException(ex);
            }
            base.Stop(destroy);
        }

        private void ProcessItem(AbstractGameAction action)
        {
            try
            {
                if (action == null)
                {
                    return;
                }

                // Actions for a table with no running sub-processor, or with no manager, are
                // logged and dropped.
                var processor = _dicSubGameActionProcessors.TryGetValue(action.TableNo, null);
                if (processor == null)
                {
                    LogManager.LogError("MY ERROR: not found SubGameActionProcessor for tableNo={0} of action={1} in GameActionProcessor={2}", action.TableNo, action, this.Name);
                    return;
                }
                if (!processor.IsRunning)
                {
                    LogManager.LogError("MY ERROR: found NOT-RUNNING SubGameActionProcessor for tableNo={0} of action={1} in GameActionProcessor={2}", action.TableNo, action, this.Name);
                    return;
                }

                var dataManager = _dicGamePlayManagers.TryGetValue(action.TableNo, null);
                if (dataManager == null)
                {
                    LogManager.LogError("MY ERROR: not found gamePlayManager for tableNo={0} of action={1} in GameActionProcessor={2}", action.TableNo, action, this.Name);
                    return;
                }
                var actions = dataManager.PreProcesss(action);
                // Null from PreProcesss means the action is processed unchanged, while an empty
                // list drops it.
                if (actions == null)
                {
                    actions = new List<AbstractGameAction>();
                    actions.Add(action);
                }
                foreach (var gameAction in actions)
                {
                    // Every item is queued with a delay of 0, so the sub-processor's Thread.Sleep
                    // branch is not taken for these. IsWaitingCompletedSignal is set to true.
                    processor.Put(new GameActionInfoInternal(0, true, gameAction));
                }
            }
            catch (Exception ex)
            {
                core.share.ExceptionManager.ProcessException(ex);
            }
        }

        private void InitGameActionUnityThreadProcessor()
        {
            if (this._hasInitializeGameActionUnityThreadProcessor)
            {
                return;
            }
            // The flag is set before the work is scheduled on the Unity thread, so repeated calls
            // to Put schedule the component only once.
            this._hasInitializeGameActionUnityThreadProcessor = true;
            UnityThread.Run(new object(), () =>
            {
                try
                {
                    this._gameActionUnityThreadProcessor = NGUITools.AddChild<GameActionUnityThreadProcessor>(UnityThread.GetInstanceGameObject());
                    this._gameActionUnityThreadProcessor.StartProcess();
                }
                catch (Exception ex)
                {
                    core.share.ExceptionManager.ProcessException(ex);
                }
            }, true);
        }

        /// <summary>
        /// One instance per table. _cntAnimationActions and _gameActionID track the action handed
        /// to animators until every one of them reports back, and only then is
        /// ContinueProcessingAction called.
        /// </summary>
        protected class SubGameActionProcessor : ActionProcessor<GameActionInfoInternal>
        {
            private int _cntAnimationActions;
            private int _gameActionID = int.MinValue;

            public SubGameActionProcessor(string name) : base(name, null)
            {
                this._action = this.ProcessItem;
            }

            private void ProcessItem(GameActionInfoInternal info)
            {
                try
                {
                    if (info == null || info.GameAction == null)
                    {
                        return;
                    }

                    // The delay only sleeps on a worker thread in the multi-thread model. On the
                    // Unity thread it would stall the frame, so it is skipped there.
                    if (info.DelayedMilliseconds > 0 && this.IsMultiThreadModel && !UnityThread.IsOnUnityThread())
                    {
                        Thread.Sleep(info.DelayedMilliseconds);
                    }

                    var dataManager = _dicGamePlayManagers.TryGetValue(info.GameAction.TableNo, null);
                    if (dataManager == null)
                    {
                        LogManager.LogError("MY ERROR: not found gamePlayManager for tableNo={0} of action={1} in SubGameActionProcessor={2}", info.GameAction.TableNo, info.GameAction, this.Name);
                        this.ContinueProcessingAction();
                        return;
                    }
                    dataManager.PostProcesss(info.GameAction);

                    var animators = _dicGameActionAnimators.TryGetValue(info.GameAction.TableNo, null);
                    if (animators == null || animators.Count <= 0)
                    {
                        LogManager.LogError("MY ERROR: not found animator for tableNo={0} of action={1} in SubGameActionProcessor={2}", info.GameAction.TableNo, info.GameAction, this.Name);
                        // Nothing will report completion, so the queue is continued here.
                        this.ContinueProcessingAction();
                        return;
                    }

                    // The count is fixed before dispatch. Example: with two AnimationProcessors on
                    // the table the count is 2; the first completion leaves 1, and the second
                    // reaches 0 and continues the queue.
                    this._cntAnimationActions = animators.Count;
                    this._gameActionID = info.GameAction.ID;
                    foreach (var anim in animators)
                    {
                        GameActionUnityThreadProcessor.Put(anim, new GameActionInfo
                        {
                            GameAction = info.GameAction,
                            OnCompleted = this.OnAnimationCompleted
                        });
                    }
                }
                catch (Exception ex)
                {
                    core.share.ExceptionManager.ProcessException(ex);
                    // Continues the queue after a failure so that the table does not stay waiting
                    // for an action that may never complete.
                    this.ContinueProcessingAction();
                }
            }

            private void OnAnimationCompleted(int gameActionID)
            {
                try
                {
                    // Completions carrying any other action ID are logged and ignored, so they do
                    // not count toward the current action.
                    if (gameActionID != this._gameActionID)
                    {
                        LogManager.LogError("MY ERROR: strange gameActionID={0} when expectedGameActionID={1} in OnAnimationCompleted in SubGameActionProcessor={2}", gameActionID, this._gameActionID, this.Name);
                        return;
                    }
                    this._cntAnimationActions--;
                    if (this._cntAnimationActions <= 0)
                    {
                        this._cntAnimationActions = 0;
                        this.ContinueProcessingAction();
                    }
                }
                catch (Exception ex)
                {
                    core.share.ExceptionManager.ProcessException(ex);
                }
            }
        }

        /// <summary>
        /// Queue item for a SubGameActionProcessor, made up of the action, an optional delay in
        /// milliseconds applied before processing, and the IsWaitingCompletedSignal property.
        /// </summary>
        protected class GameActionInfoInternal : HasCompletedSignal
        {
            public readonly int DelayedMilliseconds;
            public readonly AbstractGameAction GameAction;

            /// <summary>
            /// These two constructors leave IsWaitingCompletedSignal false; ProcessItem uses the
            /// three-argument constructor with true.
            /// </summary>
            public GameActionInfoInternal(AbstractGameAction gameAction)
                : this(0, false, gameAction)
            {
            }

            public GameActionInfoInternal(int delayedMilliseconds, AbstractGameAction gameAction)
                : this(delayedMilliseconds, false, gameAction)
            {
            }

            public GameActionInfoInternal(int delayedMilliseconds, bool isWaitingSignal, AbstractGameAction gameAction)
            {
                this.DelayedMilliseconds = delayedMilliseconds;
                this.IsWaitingCompletedSignal = isWaitingSignal;
                this.GameAction = gameAction;
            }

            public bool IsWaitingCompletedSignal { get; set; }
        }

        /// <summary>
        /// What an animator callback receives: the action, and the callback it must invoke with the
        /// action's ID when it is done.
        /// </summary>
        public class GameActionInfo
        {
            public AbstractGameAction GameAction;
            public Action<int> OnCompleted;
        }

        /// <summary>
        /// Runs animator callbacks on the Unity thread. Because the queue is static, Put works from
        /// any thread and without an instance, and entries wait until a component's coroutine
        /// drains them.
        /// </summary>
        public class GameActionUnityThreadProcessor : MonoBehaviour
        {
            private static readonly ConcurrentQueue<Info> _queue =
                new ConcurrentQueue<Info>();

            private void OnDestroy()
            {
                StopProcess(true);
            }

            public void StartProcess()
            {
                this.StartCoroutine(this.Process());
            }

            public void StopProcess(bool destroy)
            {
                this.StopAllCoroutines();
                // Only a destroying stop discards pending callbacks; a plain stop leaves them for
                // the next StartProcess.
                if (destroy)
                {
                    _queue.TryClear();
                }
            }

            public static void Put(Action<GameActionInfo> action, GameActionInfo data)
            {
                _queue.Enqueue(new Info
                {
                    Action = action,
                    Data = data
                });
            }

            /// <summary>
            /// Drains the whole queue within one frame, yielding only when the queue is empty or a
            /// dequeue loses a race.
            /// </summary>
            private IEnumerator Process()
            {
                while (true)
                {
                    if (_queue.Count <= 0)
                    {
                        yield return null;
                        continue;
                    }
                    Info info;
                    if (!_queue.TryDequeue(out info))
                    {
                        yield return null;
                        continue;
                    }
                    // Each callback's exception is caught so that one failing animator does not
                    // end the coroutine and strand the rest of the queue.
                    try
                    {
                        info.Action(info.Data);
                    }
                    catch (Exception ex)
                    {
                        core.share.ExceptionManager.ProcessException(ex);
                    }
                }
            }

            private class Info
            {
                public Action<GameActionInfo> Action;
                public GameActionInfo Data;
            }
        }
    }
}
