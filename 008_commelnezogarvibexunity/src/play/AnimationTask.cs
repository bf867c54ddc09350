/*
 * Hand-built continuation chain for animation steps. ContinueWith stores one callback and returns
 * a fresh placeholder task. Execute runs that callback, then chains the placeholder's own Execute
 * behind whatever task the callback returned. A sequence of ContinueWith calls therefore unfolds
 * one step at a time as each returned task is executed. Exceptions go to ExceptionManager and are
 * not thrown to the caller.
 */
using System;

namespace com.melnezo.garvibex.unity.play
{
    public class AnimationTask
    {
        private Func<AnimationTask> _continueAction;
        private AnimationTask _resultTask;
        
        private bool _isExecuted;
        private bool _isSetContinueWith;

        /// <summary>
        /// Only one continuation is kept: a second call replaces the first callback and its
        /// placeholder.
        /// </summary>
        public AnimationTask ContinueWith(Func<AnimationTask> action)
        {
            _isSetContinueWith = true;
            _continueAction = action;
            _resultTask = new AnimationTask();
            return _resultTask;
        }

        public void ExecuteNoReturn()
        {
            Execute();
        }

        public AnimationTask Execute()
        {
            try
            {
                _isExecuted = true;
                AnimationTask t = null;

                try
                {
                    if (_continueAction != null)
                    {
                        t = _continueAction.Invoke();
                    }
                }

                catch (Exception ex)
                {
                    core.share.ExceptionManager.ProcessException(ex);
                }

                try
                {
                    if (_resultTask != null)
                    {
                        // If the callback returned null or threw, t is null and EnsureRun runs the
                        // placeholder at once. Otherwise the placeholder waits behind the returned
                        // task.
                        t = t.EnsureRun(_resultTask.Execute);
                    }
                }

                catch (Exception ex)
                {
                    core.share.ExceptionManager.ProcessException(ex);
                }

                // Clearing both fields makes a second Execute return null without running
                // anything, and makes IsEmpty report true.
                _continueAction = null;
                _resultTask = null;

                return t;
            }
            catch (Exception e)
            {
                core.share.ExceptionManager.ProcessException(e);
            }

            return null;
        }

        public bool IsEmpty()
        {
            return _continueAction == null && _resultTask == null;
        }
    }
}
