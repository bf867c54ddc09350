/*
 * Supplies the BELRINIA network engine and command codes to AbstractNetworkService. It also
 * flattens item update dictionaries into parallel key and value arrays.
 */
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.client.network;
using System.Collections.Generic;
using com.melnezo.garvibex.core.client.unity.network;
using dorlavex.share.network;
using dorlavex.share;

namespace com.melnezo.garvibex.core.client.unity.network.belrinia
{
    /// <summary>
    /// for Cmlib
    /// </summary>
    public class BELRINIANetworkService : AbstractNetworkService
    {
        public override INetworkEngine CreateNetworkEngine(int processID, string networkServiceID)
        {
            return new BELRINIANetworkEngine(processID, networkServiceID);
        }

        /// <summary>
        /// The three command-code getters read the static at call time, so they return whatever
        /// InitGlobal or other code last assigned.
        /// </summary>
        public override short GetSubscribeCommandCode()
        {
            return NetworkCommandConstants.COMMAND_CODE_Subscribe;
        }

        public override short GetSyncCommandCode()
        {
            return NetworkCommandConstants.COMMAND_CODE_SyncItem;
        }

        public override short GetUnsubscribeCommandCode()
        {
            return NetworkCommandConstants.COMMAND_CODE_UnSubscribe;
        }

        public override void ParseItemUpdateData(IDictionary<short, object> data, out short[] keys, out object[] values)
        {

            if (data == null || data.Count <= 0)
            {
                keys = null;
                values = null;
                return;
            }

            // The arrays are sized to the full count, but only keys of 500 or more are copied,
            // packed from index 0. For example, {13:x, 500:a} enumerated in that order yields keys
            // [500, 0] and values [a, null], with unfilled slots left at 0 and null.
            keys = new short[data.Count];
            values = new object[data.Count];

            int i = 0;            
            foreach (KeyValuePair<short,object> kvp in data)
            {
                if (kvp.Key < 500)
                    continue;

                keys[i] = kvp.Key;
                values[i] = kvp.Value;
                i++;
            }
        }
    }
}
