/*
 * Wraps one queued play step: the delegate to run, its argument array, a delay in milliseconds and
 * a wait flag alongside the completed signal inherited from HasCompletedSignal. The two shorter
 * constructors chain to the full one with a zero delay, no waiting, or both. PlayTableProcessor
 * sleeps for the delay and then calls PlayAction with Args.
 */
using System;
using com.melnezo.garvibex.core.share.thread;

namespace com.melnezo.garvibex.unity.play
{
    public class PlayActionInfo : HasCompletedSignal
    {
        public PlayActionInfo(Action<object[]> playAction, params object[] args)
            : this(0, false, playAction, args)
        {
        }

        public PlayActionInfo(int delayedMilliseconds, Action<object[]> playAction, params object[] args)
            : this(delayedMilliseconds, false, playAction, args)
        {
        }

        public PlayActionInfo(int delayedMilliseconds, bool isWaitingSignal, Action<object[]> playAction, params object[] args)
        {
            DelayedMilliseconds = delayedMilliseconds;
            IsWaitingCompletedSignal = isWaitingSignal;
            PlayAction = playAction;
            Args = args;
        }

        public bool IsWaitingCompletedSignal { get; set; }

        public readonly int DelayedMilliseconds;

        public readonly Action<Object[]> PlayAction;
        public readonly object[] Args;
    }
}
