/*
 * Represents why a player left a table as a fixed set of shared instances keyed by a one-byte
 * code. It parses a single code, or a pipe-separated list of account and code pairs, into those
 * instances.
 */
namespace com.melnezo.garvibex.unity.play
{
    using System;
    using System.Collections.Generic;
    using com.melnezo.garvibex.core.share.extensions;
    using com.melnezo.garvibex.unity.common;

    public class LeaveReason
    {
        public static readonly LeaveReason UNKNOWN = new LeaveReason(CODE_UNKNOWN);
        public static readonly LeaveReason SERVER_KICK = new LeaveReason(CODE_SERVER_KICK);
        public static readonly LeaveReason UNQUALIFIED = new LeaveReason(CODE_UNQUALIFIED);
        public static readonly LeaveReason LEAVE = new LeaveReason(CODE_LEAVE);
        public static readonly LeaveReason NOACTION = new LeaveReason(CODE_NOACTION);
        public static readonly LeaveReason OWNER_KICK = new LeaveReason(CODE_OWNER_KICK);
        public static readonly LeaveReason DISCONNECTED = new LeaveReason(CODE_DISCONNECTED);

        /// <summary>
        /// The codes are compile-time constants, so the static instances above can use them even
        /// though the constants are declared later.
        /// </summary>
        private const byte CODE_UNKNOWN = 0;
        private const byte CODE_SERVER_KICK = 1;
        private const byte CODE_UNQUALIFIED = 2;
        private const byte CODE_LEAVE = 3;
        private const byte CODE_NOACTION = 4;
        private const byte CODE_OWNER_KICK = 5;
        private const byte CODE_DISCONNECTED = 6;

        /// <summary>
        /// The constructor is protected, so instances come only from the static fields or from
        /// subclasses. Parse returns the shared instances for known codes.
        /// </summary>
        protected LeaveReason(byte code)
        {
            this.Code = code;
        }

        public byte Code { get; private set; }

        public static LeaveReason Parse(byte code)
        {
            switch (code)
            {
                case CODE_UNKNOWN:
                    return UNKNOWN;
                case CODE_SERVER_KICK:
                    return SERVER_KICK;
                case CODE_UNQUALIFIED:
                    return UNQUALIFIED;
                case CODE_LEAVE:
                    return LEAVE;
                case CODE_NOACTION:
                    return NOACTION;
                case CODE_OWNER_KICK:
                    return OWNER_KICK;
                case CODE_DISCONNECTED:
                    return DISCONNECTED;
                default:
                    // Any code outside 0 to 6 yields null rather than UNKNOWN.
                    return null;
            }
        }

        public static Dictionary<string, LeaveReason> ParseAccountList(string value)
        {
            try
            {
                if (string.IsNullOrEmpty(value))
                {
                    return null;
                }
                var arrSubData = Definition.SplitEx(value, "|");
                // The input must split into key and code pairs, and an odd count returns null for
                // the whole list.
                if (arrSubData == null || arrSubData.Length <= 0 || (arrSubData.Length%2) != 0)
                {
                    return null;
                }
                var dic = new Dictionary<string, LeaveReason>();
                for (var i = 0; i < arrSubData.Length/2; ++i)
                {
                    // Example: "a|1|b|3" gives a mapped to SERVER_KICK and b mapped to LEAVE. A
                    // repeated key keeps its last pair, and a code that converts to a value
                    // outside 0 to 6 is stored as a null value.
                    dic[arrSubData[2*i]] = Parse(Utils.ConvertByte(arrSubData[2*i + 1], (byte)255));
                }
                return dic;
            }
            catch (Exception ex)
            {
                core.share.ExceptionManager.ProcessException(ex);
                return null;
            }
        }
    }
}
