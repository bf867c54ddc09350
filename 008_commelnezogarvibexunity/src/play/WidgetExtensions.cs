/*
 * Helpers that build AnimationTask chains and accept a null task. EnsureRun queues an action
 * behind a task, or runs it at once when there is no task. Execute chains one task's execution
 * behind another. Wait appends a step that hands a new task's execution to UnityThread.Run with
 * the given milliseconds.
 */
using System;
using com.melnezo.garvibex.core.client.unity.threading;

namespace com.melnezo.garvibex.unity.play
{

    public static class WidgetExtensions
    {
        public static AnimationTask EnsureRun(this AnimationTask task, Func<AnimationTask> action)
        {
            return task != null ? task.ContinueWith(action) : action?.Invoke();
        }

        public static AnimationTask Execute(this AnimationTask task, AnimationTask nextTask)
        {
            if (task == null)
            {
                // With no preceding task, the next task executes at once and its result is
                // returned; null stays null.
                return nextTask?.Execute();
            }

            return nextTask == null ? task : task.ContinueWith(() => nextTask.Execute());
        }

        public static AnimationTask Wait(this AnimationTask task, int millis)
        {
            if (task == null)
            {
                AnimationTask newTask = new AnimationTask();
                UnityThread.Run(millis, newTask.ExecuteNoReturn);
                return newTask;
            }

            // The timer is handed off only when this task's continuation runs, so waits along a
            // chain add up one after another.
            return task.ContinueWith(() =>
            {
                AnimationTask newTask = new AnimationTask();
                UnityThread.Run(millis, newTask.ExecuteNoReturn);
                return newTask;
            });

        }
    }
}
