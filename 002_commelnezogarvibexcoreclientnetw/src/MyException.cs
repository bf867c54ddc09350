using System;

namespace com.melnezo.garvibex.core.client.network
{
    /// <summary>
    /// An error of the network layer whose message is a format string with its arguments.
    /// </summary>
    public class MyException : Exception
    {
        public MyException(string msg, params object[] args)
            : base((args == null || args.Length == 0) ? msg : string.Format(msg, args))
        {
        }
    }
}
