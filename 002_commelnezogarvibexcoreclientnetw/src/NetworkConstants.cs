/*
 * Defines the short keys that place fields in a command or response parameter dictionary. It also
 * provides extension readers that pull the command code, sub-command, client sequence and result
 * code out of such a dictionary. A missing key reads as null, and -1 is passed as the fallback for
 * the numeric fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.melnezo.garvibex.core.share.extensions;


namespace com.melnezo.garvibex.core.client.network
{
    public static class NetworkConstants
    {
        /// <summary>
        /// These are static fields, not constants, so they can be reassigned at run time and cannot
        /// be used where a constant is required, such as switch case labels.
        /// </summary>
        public static short OP_PARAM_CLIENT_SEQUENCE = 0;
        public static short OP_PARAM_COMMAND = 1; 
        public static short OP_PARAM_SUB_COMMAND = 2;
        public static short OP_PARAM_SECURITY_CODE = 3;
        public static short OP_PARAM_AUTO_FLAG = 4;
        public static short OP_PARAM_GAME_TYPE = 5;
       
        public static short OP_PARAM_RESULT_CODE = 9;
        public static short OP_PARAM_SERVER_TIME_AT_CLIENT = 13;

        /// <summary>
        /// Room index and the first custom index both use key 20, and table sequence uses 21;
        /// SubscribeCommand fills those same two keys with its item code and mode.
        /// </summary>
        public static short OP_PARAM_ROOM_INDEX = 20;
        public static short OP_PARAM_TABLE_SEQUENCE = 21;

        public static short OP_PARAM_START_CUSTOM_INDEX = 20;
        public static short OP_PARAM_GAME_COMMAND_START_CUSTOM_INDEX = 30;
        public static short RESPONSE_START_CUSTOM_INDEX = 20;

        public static short RESPONSE_PARAM_REALTIME_ITEM_CODE = 10;
        public static short RESPONSE_PARAM_REALTIME_UPDATE_SEQUENCE = 11;
        public static short RESPONSE_PARAM_REALTIME_IS_SNAP_SHOT = 12;
        public static short RESPONSE_PARAM_REALTIME_START_DATA_INDEX = 0;

        /// <summary>
        /// Null until assigned by other code, so they must be set before they are invoked.
        /// </summary>
        public static Func<IList, object> ConvertArrayToList;
        public static Func<IList, object> ConvertListToArray;

        public static short GetCommandCode(this IDictionary<short, object> dic) {
            return dic.TryGetValue(NetworkConstants.OP_PARAM_COMMAND).ToInt16(-1);
        }

        public static object GetSubCommandCode(this IDictionary<short, object> dic) {
            return dic.TryGetValue(NetworkConstants.OP_PARAM_SUB_COMMAND);
        }

        public static int GetClientSequence(this IDictionary<short, object> dic) {
            return dic.TryGetValue(NetworkConstants.OP_PARAM_CLIENT_SEQUENCE).ToInt32(-1);
        }

        public static string GetResultCode(this IDictionary<short, object> dic) {
            return dic.TryGetValue(NetworkConstants.OP_PARAM_RESULT_CODE).ConvertString();
        }

        /// <summary>
        /// The inner dic.TryGetValue(key, out value) binds to the dictionary's own method, because
        /// instance methods win over this extension. Returns null when the key is absent.
        /// </summary>
        private static object TryGetValue(this IDictionary<short, object> dic, short key) {
            object value = null;
            return dic.TryGetValue(key, out value) ? value : null;    
        }
    }
}
