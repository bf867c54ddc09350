/*
 * Runs queued PlayActionInfo items through the ActionProcessor base by pointing the base's _action
 * at ProcessItem. An item is skipped when it or its delegate is null. Otherwise it is delayed by
 * sleeping, but only in the multi-thread model, and then invoked with its Args. Any exception goes
 * to ExceptionManager instead of escaping ProcessItem.
 */
using System;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.thread;
using System.Threading;

namespace com.melnezo.garvibex.unity.play
{
    public class PlayTableProcessor : ActionProcessor<PlayActionInfo>
    {
        public PlayTableProcessor(string name) : base(name, null)
        {
            _action = ProcessItem;
        }

        private void ProcessItem(PlayActionInfo act)
        {
            try
            {
                if (act == null || act.PlayAction == null)
                {
                    return;
                }

                // Thread.Sleep blocks the running thread, so the delay is applied only in the
                // multi-thread model and ignored otherwise.
                if (IsMultiThreadModel && act.DelayedMilliseconds > 0)
                {
                    Thread.Sleep(act.DelayedMilliseconds);
                }

                if (act == null || act.PlayAction == null)
                {
                    return;
                }

                act.PlayAction(act.Args);
            }

            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
    }
}
