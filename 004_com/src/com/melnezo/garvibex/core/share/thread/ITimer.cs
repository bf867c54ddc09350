/*
 * Timer contract for delayed or repeated actions, each given a MyCancellationToken; Cancel takes a
 * destroy flag that defaults to false.
 */
namespace com.melnezo.garvibex.core.share.thread {
    using System;

    public interface HasCompletedSignal {
        bool IsWaitingCompletedSignal { get; set; }
    }

    public interface ITimer {
        void Schedule(int delayedMillis, Action<MyCancellationToken> action);

        void Repeat(int spanMillis, Action<MyCancellationToken> action);

        void Cancel(bool destroy=false);
    }
}
