using System;
using System.Threading.Tasks;
using com.melnezo.garvibex.core.share;

namespace com.melnezo.garvibex.unity.common
{
    /// <summary>
    /// Runs a piece of work off the calling thread (the views hand network calls to it so that the
    /// Unity thread goes on); what it throws is reported, not lost.
    /// </summary>
    public static class MyTask
    {
        public static Task Run(Action action)
        {
            return Task.Run(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    ExceptionManager.ProcessException(ex);
                }
            });
        }
    }
}
