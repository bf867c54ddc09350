/*
 * Declares the client contract that CMyClientTcp implements and the four callbacks it invokes: on
 * disconnect with the reason, on each received message dictionary, on a batch of failed sends, and
 * on each acknowledged message. In CMyClientTcp, InitConfig must run before MyConnect, which must
 * succeed before SendData queues anything.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace DraviNex.ClientUnity.HSocket
{
    public interface IMyClient
    {
        int Id { get; }

        int GetTransferDataKey();

        object ObjBinding { get; set; }
        bool IsConnected { get; }
        EndPoint GetEndPointRemote();
        EndPoint GetEndPointLocal();
        DateTime? GetServerTime();

        string GetConnString();
        void InitConfig(string strConnString, DelegateOnDisConnecting funcOnDisConnecting,
            DelegateOnReceivedData funcOnReceivedData, DelegateOnSendError funcOnSendError, DelegateOnSent funcOnSent);
        void MyConnect();
        void MyClose(Exception excReason);
        void SendData(bool bIsEncrypt, IDictionary<short, object> dicMsg);
    }

    public delegate void DelegateOnDisConnecting(IMyClient client, Exception excReason);
    public delegate void DelegateOnReceivedData(IMyClient client, IDictionary<short, object> dicMsg);
    public delegate void DelegateOnSendError(IMyClient client, List<CMyErrSendArgs> listErrArgs);
    public delegate void DelegateOnSent(IMyClient client, IDictionary<short, object> dicMsg);
}
