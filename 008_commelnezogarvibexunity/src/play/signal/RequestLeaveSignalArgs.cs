/*
 * Signal payload holding a single Cancel flag, fixed at construction.
 */
using com.melnezo.garvibex.core.share.thread;

namespace com.melnezo.garvibex.unity.play.signal
{
    public class RequestLeaveSignalArgs
    {

        public readonly bool Cancel;

        public RequestLeaveSignalArgs(bool cancel)
        {
            Cancel = cancel;
        }
    }
}
