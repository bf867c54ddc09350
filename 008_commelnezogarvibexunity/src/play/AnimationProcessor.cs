/*
 * Turns each game action for one table into a sequence of animation steps that run on the Unity
 * thread. The constructor registers OnGameActioned with GameActionProcessor, whose Unity-thread
 * coroutine calls it once per action. The supplied function maps the action to step factories, and
 * a private Animator component runs them one at a time in a coroutine. After the last step it
 * reports completion through the action's OnCompleted callback. A table-destroyed signal for the
 * same table tears the processor down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.melnezo.garvibex.core.client.unity.threading;
using UnityEngine;

namespace com.melnezo.garvibex.unity.play
{
    public class AnimationProcessor
    {
        private readonly string _tableNo;
        /// <summary>
        /// Maps an action to the factories of its animation steps; null or an empty list means the
        /// action has no animation.
        /// </summary>
        private Func<AbstractGameAction, List<Func<AnimationTask>>> _func;
        /// <summary>
        /// Created lazily on the first action that has steps, then reused for later actions.
        /// </summary>
        private Animator _animator = null;
        private readonly string _name;

        public AnimationProcessor(string name, string tableNo, Func<AbstractGameAction, List<Func<AnimationTask>>> func)
        {
            this._name = name;
            this._tableNo = tableNo;
            this._func = func;
            core.share.signal.SignalManager.GetSignal<signal.TableDestroyedSignalArgs>().AddListener(this.OnTableDestroyed);
            GameActionProcessor.INSTANCE.Register(this._tableNo, this.OnGameActioned);
        }

        public virtual void Destroy()
        {
            try
            {
                core.share.signal.SignalManager.GetSignal<signal.TableDestroyedSignalArgs>().RemoveListener(this.OnTableDestroyed);
                this._func = null;
                if (this._animator != null)
                {
                    // Unity objects must be destroyed on the main thread, so when Destroy is
                    // called from another thread the destroy is deferred through UnityThread.Run.
                    if (UnityThread.IsOnUnityThread())
                    {
                        NGUITools.Destroy(this._animator.gameObject);
                        this._animator = null;
                    }
                    else
                    {
                        UnityThread.Run(new object(), () =>
                        {
                            try
                            {
                                NGUITools.Destroy(this._animator.gameObject);
                                this._animator = null;
                            }
                            catch (Exception ex)
                            {
                                core.share.ExceptionManager.ProcessException(ex);
                            }
                        }, true);
                    }
                }
            }
            catch (Exception ex)
            {
                core.share.ExceptionManager.ProcessException(ex);
            }
        }

        private void OnGameActioned(GameActionProcessor.GameActionInfo info)
        {
            try
            {
                // The Animator is created and driven here, which Unity only allows on its main
                // thread; GameActionUnityThreadProcessor calls this from its coroutine.
                if (!UnityThread.IsOnUnityThread())
                {
                    throw new Exception(core.share.extensions.Extensions.FormatWith("MY ERROR: not run on UnityThread for OnGameActioned in AnimationProcessor={0}", this));
                }

                var funcs = this._func(info.GameAction);
                // With nothing to animate, completion is reported at once, so the table's
                // sub-processor does not go on counting this animator as pending.
                if (funcs == null || funcs.Count <= 0)
                {
                    info.OnCompleted(info.GameAction.ID);
                    return;
                }

                if (this._animator == null)
                {
                    this._animator = NGUITools.AddChild<Animator>(UnityThread.GetInstanceGameObject());
                    this._animator.name = this._name;
                }
                // Only one action's steps may be queued at a time; the final step appended below
                // clears this flag again.
                if (this._animator.IsRunningAnimationTask)
                {
                    throw new InvalidOperationException(string.Format("MY ERROR: cannot process action={0} in AnimationProcessor={1} while running other animation tasks", info.GameAction, this));
                }

                // Appended as the last step, it clears both flags and reports the action's ID as
                // completed. For a function that returns two steps, the Animator runs three
                // factories in order.
                funcs.Add(() =>
                {
                    this._animator.IsRunningAnimationTask = false;
                    this._animator.CanContinueAnimationTask = false;
                    info.OnCompleted(info.GameAction.ID);
                    return null;
                });
                // The list itself becomes the Animator's queue and is consumed from the front.
                this._animator.SetData(funcs);
                this._animator.IsRunningAnimationTask = true;
                // CanContinueAnimationTask is set last, after the queue is in place, so the
                // coroutine picks up the whole list on its next pass.
                this._animator.CanContinueAnimationTask = true;
            }
            catch (Exception ex)
            {
                core.share.ExceptionManager.ProcessException(ex);
            }
        }

        private void OnTableDestroyed(signal.TableDestroyedSignalArgs[] args)
        {
            try
            {
                if (args == null)
                {
                    return;
                }
                foreach (var arg in args)
                {
                    // Only a signal for this processor's own table destroys it, and one match is
                    // enough, so the loop stops there.
                    if (arg == null || arg.TableNo != this._tableNo)
                    {
                        continue;
                    }
                    this.Destroy();
                    break;
                }
            }
            catch (Exception ex)
            {
                core.share.ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// MonoBehaviour that runs queued step factories in a coroutine. The two volatile flags are
        /// written by AnimationProcessor and read by the coroutine.
        /// </summary>
        private class Animator : MonoBehaviour
        {
            public volatile bool CanContinueAnimationTask = false;
            public volatile bool IsRunningAnimationTask = false;
            private List<Func<AnimationTask>> _queueAnimationTasks;
            private bool _isWaitingForAnimationTaskCompleted = false;
            private bool _hasStarted = false;

            private void OnDestroy()
            {
                try
                {
                    // Clearing empties the same list that was handed to SetData.
                    this.StopAllCoroutines();
                    if (this._queueAnimationTasks != null)
                    {
                        this._queueAnimationTasks.Clear();
                        this._queueAnimationTasks = null;
                    }
                }
                catch (Exception ex)
                {
                    core.share.ExceptionManager.ProcessException(ex);
                }
            }

            private void Start()
            {
                try
                {
                    // Prevents a second coroutine from running over the same queue.
                    if (this._hasStarted)
                    {
                        return;
                    }
                    this._hasStarted = true;
                    this.StartCoroutine(this.ExecuteAnimationCoroutine());
                }
                catch (Exception ex)
                {
                    core.share.ExceptionManager.ProcessException(ex);
                }
            }

            public void SetData(List<Func<AnimationTask>> data)
            {
                this._queueAnimationTasks = data;
            }

            private IEnumerator ExecuteAnimationCoroutine()
            {
                while (true)
                {
                    // Waits a frame while processing is paused, a step is still in progress, or
                    // the queue is empty.
                    if (!this.CanContinueAnimationTask || this._isWaitingForAnimationTaskCompleted || this._queueAnimationTasks == null || this._queueAnimationTasks.Count <= 0)
                    {
                        yield return null;
                        continue;
                    }
                    var task = this._queueAnimationTasks[0];
                    this._queueAnimationTasks.RemoveAt(0);
                    // The flag stays set until ExecuteAnimationInternal, handed to EnsureRun,
                    // clears it, so steps run strictly one after another.
                    this._isWaitingForAnimationTaskCompleted = true;
                    task().EnsureRun(this.ExecuteAnimationInternal);
                }
            }

            private AnimationTask ExecuteAnimationInternal()
            {
                this._isWaitingForAnimationTaskCompleted = false;
                return null;
            }
        }
    }
}
