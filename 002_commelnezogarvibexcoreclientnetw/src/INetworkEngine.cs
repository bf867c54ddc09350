/*
 * Declares the contract for a client network engine and the delegate types its events use. A
 * caller connects with a server address and app ID, then learns the result through OnConnected and
 * OnDisconnected. SendCommand sends a command code with Int16-keyed arguments. OnSent reports each
 * send's outcome, and OnReceived delivers incoming data tagged with an ECommandCategory. Destroy,
 * IsConnected, server time, a transfer data key and a debug dictionary complete the lifecycle and
 * diagnostics.
 */
using System;
using System.Collections.Generic;

namespace com.melnezo.garvibex.core.client.network
{
    public interface INetworkEngine
    {
        void Connect(String serverAddress, String appID);

        event Action OnConnected;
        event Action OnDisconnected;

        /// <summary>
        /// The channel argument is a plain Byte, the same underlying type as EChannel, so EChannel
        /// values can be passed after a cast.
        /// </summary>
        Boolean SendCommand (Int16 cmdID, IDictionary<Int16, Object> args, Boolean reliable, Byte channel, Boolean encrypted);

        event OnNetworkCommandSentDelegate OnSent;
        event OnNetworkDataReceivedDelegate OnReceived;

        void Destroy();

        Boolean IsConnected();

        DateTime? GetServerTime();

        Int32 GetTransferDataKey ();
        
		IDictionary<String, Object> GetDebugData ();
    }

    public delegate void OnNetworkCommandSentDelegate(Int16 commandCode,
                                                               int clientSequence,
                                                               bool success,
                                                               IDictionary<Int16, Object> originalParams);
    /// <summary>
    /// The result code arrives as a String, while OnServerResponseHandler below takes an Int32
    /// result code and a separate error string.
    /// </summary>
    public delegate void OnNetworkDataReceivedDelegate (ECommandCategory category,
                                                        Int16 commandCode,
                                                        Int32 clientSequence,
                                                        String resultCode,
                                                        IDictionary<Int16, Object> data);
    public delegate void OnServerResponseHandler (Int32 resultCode,
                                                  String errorCode,
                                                  CommandBase originalCommand,
                                                  IDictionary<Int16, Object> responsedData);
}
