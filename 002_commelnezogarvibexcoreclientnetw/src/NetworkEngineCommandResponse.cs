/*
 * Holds a decoded command response: its parameters, command code, client sequence and success
 * flag, with -1 marking a code or sequence that has not been set.
 */
using System.Collections.Generic;
using com.melnezo.garvibex.core.share;

namespace com.melnezo.garvibex.core.client.network
{
    public class NetworkEngineCommandResponse
    {
        public IDictionary<short, object> Parameters;
        public short CommandCode = -1;
        public int CommandClientSequence = -1;
        public bool IsSuccess = false;

        public NetworkEngineCommandResponse() {

        }

        /// <summary>
        /// Reading returns null both when Parameters is null and when the key is absent; the
        /// private setter creates the dictionary on the first write.
        /// </summary>
        public object this[short parameterCode] {
            get { return Parameters == null ? null : Parameters.ContainsKey(parameterCode) ? Parameters[parameterCode] : null; }
            private set {
                if (Parameters == null) Parameters = new Dictionary<short, object>();
                Parameters[parameterCode] = value;
            }
        }

        public override string ToString() {
            return LogManager.Format("NetworkEngineCommandResponse: CommandCode={0}, ClientSequence={1}, IsSuccess={2}, Parameters={3}", this.CommandCode, this.CommandClientSequence, this.IsSuccess, this.Parameters);
        }
    }
}
