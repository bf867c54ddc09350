/*
 * Signal payload carrying a table number in a public, writable field.
 */
using com.melnezo.garvibex.core.share.thread;

namespace com.melnezo.garvibex.unity.play.signal
{
    public class TableDestroyedSignalArgs
    {
        public string TableNo;
    }
}
