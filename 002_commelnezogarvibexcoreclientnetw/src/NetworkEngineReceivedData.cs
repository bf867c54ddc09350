/*
 * Carries one message read from the network: its category, parameter table, command code, client
 * sequence and string result code. A value of -1 marks an unset code or sequence. Success means
 * the result code is exactly "0".
 */
using System.Collections.Generic;
using com.melnezo.garvibex.core.share.extensions;

namespace com.melnezo.garvibex.core.client.network
{ 
public class NetworkEngineReceivedData
{
    public ECommandCategory CommandCategory;
    public IDictionary<short, object> Parameters;
    public short CommandCode = -1;
    public int CommandClientSequence = -1;
    public string ResultCode;
    

    public NetworkEngineReceivedData() {
        
    }

    /// <summary>
    /// The public setter creates Parameters on the first write; the getter returns null for a
    /// missing table or a missing key.
    /// </summary>
    public object this[short parameterCode] {
        get { return Parameters == null ? null : Parameters.ContainsKey(parameterCode) ? Parameters[parameterCode] : null; }
        set {
            if (Parameters == null) Parameters = new Dictionary<short, object>(); 
            Parameters[parameterCode] = value; 
        }
    }

    /// <summary>
    /// A null result code, like any string other than "0", is not a success.
    /// </summary>
    public bool IsSuccess() {
        return ResultCode == "0";
    }
    public override string ToString() {
        return string.Format("thisCode={0}, opCode=<color=green><b>{1}</b></color>, clientSeq=<color=green><b>{2}</b></color>, retCode={3}, params={4}", CommandCategory, CommandCode, CommandClientSequence, ResultCode, Parameters.ToStringDebug());

    }
}
}
