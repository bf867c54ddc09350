/*
 * Runs a TCP client for a framed message protocol. InitConfig parses the connection string and
 * stores the callbacks; MyConnect then connects, reads a server-info handshake, answers with the
 * encrypted auth bytes and starts one receive thread and one send thread. SendData only queues a
 * dictionary and signals the send thread, which numbers, serializes, optionally encrypts and
 * writes each message, keeping it in a wait-for-ack table. The receive thread parses heartbeats,
 * acks and message frames out of a reusable buffer, and each ack removes its matching table entry.
 * Conn_bIsEnable keeps both loops alive, and MyClosing clears it and reports every unacked and
 * unsent message before the disconnect callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using DraviNex.ClientUnity.CmLib;
using DraviNex.ClientUnity.CmLib.MyConcurrent;

namespace DraviNex.ClientUnity.HSocket
{
    public class CMyClientTcp : IMyClient
    {
        /// <summary>
        /// _nCmEncryptKey and _nId are set by the server-info handshake in MyConnect and stay 0
        /// until it completes.
        /// </summary>
        private int _nCmEncryptKey = 0;
        private int _nId = 0;
        private int _nTransferDataKey = 0;
        public int Id { get { return _nId; } }

        /// <summary>
        /// Returns the raw integer the server sent at offset 5 of its info packet, since _nId had
        /// 123456 subtracted from it and this key adds it back; e.g. raw 123500 gives id 44 and key
        /// 123500.
        /// </summary>
        public int GetTransferDataKey()
        {
            return _nTransferDataKey;
        }

        /// <summary>
        /// Caller-owned slot; nothing in this class reads or writes it.
        /// </summary>
        public object ObjBinding {get; set;}

        private Socket _sk = null;

        /// <summary>
        /// Stored by InitConfig and invoked only through the matching WrapperNonException methods
        /// below.
        /// </summary>
        private DelegateOnDisConnecting Func_OnDisConnecting = null;
        private DelegateOnReceivedData Func_OnReceivedData = null;
        private DelegateOnSendError Func_OnSendError = null;
        private DelegateOnSent Func_OnSent = null;
        public bool IsConnected { get { return Conn_bIsEnable; } }
        /// <summary>
        /// Read by the receive loop, the send loop, SendData and MyClosing; true from just before
        /// the worker threads start until the first close.
        /// </summary>
        private bool Conn_bIsEnable = false;
        private object Conn_objLockForClose = new object();


        /// <summary>
        /// Usable only after MyConnect has created _sk; before that _sk is null.
        /// </summary>
        public EndPoint GetEndPointRemote()
        {
            return _sk.RemoteEndPoint;
        }

        public EndPoint GetEndPointLocal()
        {
            return _sk.LocalEndPoint;
        }

        /// <summary>
        /// Filled by InitConfig, except the clock offset, which MyConnect measures.
        /// </summary>
        private string Conn_strConnString = null;
        private byte[] Conn_arrbyAuthMsg = null;
        private IPEndPoint Conn_ipepServerRemote = null;
        private int Conn_nMsTimeOut = 0;
        private TimeSpan Conn_tsClientServerOffset;
        public string GetConnString()
        {
            return Conn_strConnString;
        }
        public void InitConfig(string strConnString, DelegateOnDisConnecting funcOnDisConnecting, DelegateOnReceivedData funcOnReceivedData, DelegateOnSendError funcOnSendError, DelegateOnSent funcOnSent)
        {
            Conn_strConnString = strConnString;

            string[] arrstrParams = Conn_strConnString.Split(';');
            Dictionary<string, string> dicConnConfig = new Dictionary<string, string>();
            foreach (string strKvp in arrstrParams)
            {
                // Skips empty pieces, such as the one after a trailing semicolon, and any piece
                // shorter than two characters.
                if (strKvp == null || strKvp.Length < 2)
                {
                    continue;
                }

                // A piece with no '=' is skipped; otherwise only the text before the first '=' and
                // between the first and second '=' is used.
                string[] arrstrKvp = strKvp.Split('=');
                if (arrstrKvp[0] == null || arrstrKvp[0].Length <= 0 || arrstrKvp.Length < 2)
                {
                    continue;
                }

                // A repeated key overwrites the earlier value.
                dicConnConfig[arrstrKvp[0].ToUpper()] = arrstrKvp[1];
            }

            IPAddress ipSvr = null;
            int nPortSvr = 0;
            {
                string strIpPort = dicConnConfig["ADDRESS"];
                // Splits at the last colon so the port is always the final field; with no colon,
                // LastIndexOf gives -1 and Substring(0, -1) throws.
                int idxLastColon = strIpPort.LastIndexOf(":");
                string strIp = strIpPort.Substring(0, idxLastColon);
                string strNPort = strIpPort.Substring(idxLastColon + 1);
                nPortSvr = Convert.ToInt32(strNPort);

                // TYPE is compared case-sensitively. TCP:DM:P hands the host part to
                // NetworkUtils.GetIP, TCP:IP:P parses it as a literal address, and anything else
                // throws CMyException with the whole string attached.
                if (dicConnConfig["TYPE"].Equals("TCP:DM:P"))  // 域名?
                {
                    ipSvr = NetworkUtils.GetIP(strIp);
                }

                else if (dicConnConfig["TYPE"].Equals("TCP:IP:P"))
                {
                    ipSvr = IPAddress.Parse(strIp);
                }

                else
                {
                    CMyException excToThrow = new CMyException("DraviNex.ClientUnity.HSocket.CMyClientTcp.InvalidConnectionString", null,
                        "ErrConnString", strConnString
                        );
                    throw excToThrow;
                }
            }

            Conn_ipepServerRemote = new IPEndPoint(ipSvr, nPortSvr);

            // The password goes out during the handshake as its UTF-8 bytes; TIMEOUT is how many
            // milliseconds MyConnect waits for the connect thread.
            Conn_arrbyAuthMsg = Encoding.UTF8.GetBytes(dicConnConfig["PASSWORD"]);
            Conn_nMsTimeOut = Convert.ToInt32(dicConnConfig["TIMEOUT"]);

            Func_OnDisConnecting = funcOnDisConnecting;
            Func_OnReceivedData = funcOnReceivedData;
            Func_OnSendError = funcOnSendError;
            Func_OnSent = funcOnSent;

            // Every InitConfig call turns the send throttle on, with a check every 25 messages and
            // 800 ms credited per message; calling the setter afterwards overrides this.
            Send_PreventAttackServer_SetConfig(true, 25, 800);
        }

        /// <summary>
        /// Returns null until the handshake has set a positive id. After that it returns local time
        /// shifted by the offset from MyConnect: server ticks of 10:00:05 read at local 10:00:00
        /// give +5 s, so a local 10:30:00 returns 10:30:05.
        /// </summary>
        public DateTime? GetServerTime()
        {
            if (_nId > 0)
            {
                DateTime dtNow = DateTime.Now + Conn_tsClientServerOffset;
                return dtNow;
            }

            return null;
        }

        #region some Func_OnXXX() wrappers
        /// <summary>
        /// Each wrapper skips a null callback and logs any exception instead of rethrowing, so user
        /// code cannot end the receive or send thread that made the call.
        /// </summary>
        private void Func_OnDisConnecting_WrapperNonException(IMyClient clientHandler, Exception excReason)
        {
            try
            {
                if (Func_OnDisConnecting == null)
                    return;

                Func_OnDisConnecting(clientHandler, excReason);
            }
            
            catch (Exception exc)
            {
                CMyConsoleLog.LogDebug(exc);
            }
        }

        private void Func_OnReceivedData_WrapperNonException(IMyClient clientHandler, IDictionary<short, object> dicMsg)
        {
            try
            {
                if (Func_OnReceivedData == null)
                    return;

                Func_OnReceivedData(clientHandler, dicMsg);
            }

            catch (Exception exc)
            {
                CMyConsoleLog.LogDebug(exc);
            }
        }

        private void Func_OnSendError_WrapperNonException(IMyClient clientHandler, List<CMyErrSendArgs> listErrArgs)
        {
            try
            {
                if (Func_OnSendError== null)
                    return;

                Func_OnSendError(clientHandler, listErrArgs);
            }

            catch (Exception exc)
            {
                CMyConsoleLog.LogDebug(exc);
            }
        }

        private void Func_OnSent_WrapperNonException(IMyClient clientHandler, IDictionary<short, object> dicMsg)
        {
            try
            {
                if (Func_OnSent == null)
                    return;

                Func_OnSent(clientHandler, dicMsg);
            }

            catch (Exception exc)
            {
                CMyConsoleLog.LogDebug(exc);
            }
        }
        #endregion

        #region default configurations
        /// <summary>
        /// Size of the per-client receive buffer and of both socket buffers.
        /// </summary>
        private static int Default_nBuffSize = 65536;
        private static int Default_nMsTimeOut_BasedTime = 2200;
        /// <summary>
        /// An idle send loop wakes every Default_nMsTimeOut_BasedTime ms and sends a heartbeat on
        /// every Default_nHeartBeatPerBasedTime-th idle wakeup.
        /// </summary>
        private static int Default_nHeartBeatPerBasedTime = 2;
        /// <summary>
        /// Receive and send timeouts come out at 2200 * 2 * 2 + 1000 = 9800 ms; the send value also
        /// serves as the ack deadline.
        /// </summary>
        private static int Default_nMsTimeOut_Receive = Default_nMsTimeOut_BasedTime * Default_nHeartBeatPerBasedTime * 2 + 1000;
        private static int Default_nMsTimeOut_Send = Default_nMsTimeOut_Receive;
        /// <summary>
        /// Changes the static timeouts for every client. Sockets already configured keep their
        /// values until the next MyConnect. A running send loop keeps its wait interval but picks
        /// up the new ack deadline and heartbeat divisor on its next pass.
        /// </summary>
        public static void DebugSetTimeOutForever(bool bIsSetForever)
        {
            if (bIsSetForever == true)
            {
                Default_nMsTimeOut_BasedTime = 123456000;
                Default_nHeartBeatPerBasedTime = 2;
                Default_nMsTimeOut_Receive = 123456000;
                Default_nMsTimeOut_Send = 123456000;
            }

            else
            {
                Default_nMsTimeOut_BasedTime = 2200;
                Default_nHeartBeatPerBasedTime = 2;
                Default_nMsTimeOut_Receive = Default_nMsTimeOut_BasedTime * Default_nHeartBeatPerBasedTime * 2 + 1000;
                Default_nMsTimeOut_Send = Default_nMsTimeOut_Receive;
            }
        }
        #endregion

        /// <summary>
        /// Static, so message numbers come from one counter shared by all clients in the process.
        /// </summary>
        private static long Send_nMsgSeq = 0;

        /// <summary>
        /// Applies the shared defaults after the handshake, replacing the 5000 ms timeouts that
        /// MyConnect used for it.
        /// </summary>
        private static void FactorySocketConfig(CMyClientTcp clientTcp, bool bIsUseBigBuffer, bool bIsUseBigTimeOut)
        {
            Socket sk = clientTcp._sk;
            
            sk.SendTimeout = Default_nMsTimeOut_Send;
            sk.SendBufferSize = Default_nBuffSize;

            sk.ReceiveTimeout = Default_nMsTimeOut_Receive;
            sk.ReceiveBufferSize = Default_nBuffSize;
        }

        /// <summary>
        /// Must follow InitConfig, which supplies the endpoint, the connect wait and the auth
        /// bytes. It throws on a connect timeout or a bad first packet; on success the client is
        /// enabled and both worker threads are running.
        /// </summary>
        public void MyConnect()
        {
            _sk = new Socket(Conn_ipepServerRemote.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            _sk.Blocking = true;
            _sk.NoDelay = true;
            // With linger off, closing the socket returns at once and any unsent data is left to
            // the system.
            _sk.LingerState = new LingerOption(false, 0);
            try
            {
                _sk.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, false);
            }
            catch { }

            try
            {
                // Clearing IPv6Only lets an IPv6 socket also reach IPv4-mapped addresses; the call
                // is wrapped because it throws on an IPv4 socket.
                _sk.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.IPv6Only, 0);
            }
            catch { }    

            // These short timeouts cover only the handshake read and write below.
            _sk.ReceiveTimeout = 5000;
            _sk.SendTimeout = 5000;

            // The connect runs on a helper thread so the wait can be capped by
            // Join(Conn_nMsTimeOut); success is then judged only by _sk.Connected.
            Thread tConnect = _sk.MyConnect(Conn_ipepServerRemote);            

            tConnect.Join(Conn_nMsTimeOut);
            if (_sk.Connected == false)
            {
                tConnect.MyAbort();
                CMyException excToThrow = new CMyException("DraviNex.ClientUnity.HSocket.CMyClientTcp.ConnectTimeOut", null, 
                    "ErrMsTimeOut", Conn_nMsTimeOut
                    );
                throw excToThrow;
            }

            // 收 serverInfo
            DateTime dtEnter = DateTime.Now;
            // The local time is taken before the blocking Receive, so the wait for the packet is
            // folded into the clock offset.
            DateTime dtUtcEnter = DateTime.UtcNow;
            // The first read must start with the ServerInfo type byte. The fields below are read
            // at fixed offsets 1, 5 and 9, so all 17 bytes must arrive in this one read.
            int nReceived = _sk.Receive(Receive_arrbyBuff, 0, Receive_arrbyBuff.Length, SocketFlags.None);
            
            if (nReceived > 0 && Receive_arrbyBuff[0] == (byte)CMyEnumTypeMsg.ServerInfo)
            {
            }

            else
            {
                CMyException excToThrow = new CMyException("DraviNex.ClientUnity.HSocket.CMyClientTcp.InvalidServerInfo", null,
                    "nReceived", nReceived,
                    "ErrTypeCode", Receive_arrbyBuff[0]
                    );
                throw excToThrow;
            }

            // Both ints arrive 123456 higher than the values kept and are restored by subtraction;
            // the ticks at offset 9 are the server's clock reading.
            _nCmEncryptKey = BitConverter.ToInt32(Receive_arrbyBuff, 1) - 123456;
            _nId = BitConverter.ToInt32(Receive_arrbyBuff, 5) - 123456;
            _nTransferDataKey = _nId + 123456;
            long ticksLong = BitConverter.ToInt64(Receive_arrbyBuff, 9);
            DateTime dtBegin = new DateTime(ticksLong);
            // Positive when the server clock is ahead of the local one; GetServerTime adds it to
            // local time.
            Conn_tsClientServerOffset = dtBegin - dtEnter;

            // 验证客户端
            Buffer.BlockCopy(Conn_arrbyAuthMsg, 0, Receive_arrbyBuff, 0, Conn_arrbyAuthMsg.Length);
            // The auth reply is built in the receive buffer: the password bytes are copied to its
            // start and encrypted in place with key + id. That is a different key from the one
            // used for message frames, and the bytes must fit in 65536.
            CMyEncryptBase.EncryptData(_nCmEncryptKey + _nId, Receive_arrbyBuff, 0, Conn_arrbyAuthMsg.Length);
            int nSend = _sk.Send(Receive_arrbyBuff, 0, Conn_arrbyAuthMsg.Length, SocketFlags.None);

            // Only now are the long-running timeouts and buffer sizes applied.
            FactorySocketConfig(this, false, false);

            // start receive / send loop !!!
            this.Conn_bIsEnable = true;
            {
                // Conn_bIsEnable is set before the threads start because both loops stop as soon
                // as they read false.
                Receive_tProcess = new Thread(Receive_StartProcess);
                Receive_tProcess.MyStart(null); 

                Send_tProcess = new Thread(Send_StartProcess);
                Send_tProcess.MyStart(null);   
            }
        }

        /// <summary>
        /// Called from both worker threads and from MyClose, and returns at once when the
        /// connection is already disabled. Otherwise it logs the reason, reports each message still
        /// waiting for an ack as NOACK and each still queued as NOSEND, all with that reason, then
        /// fires the disconnect callback. Exceptions are logged and not thrown.
        /// </summary>
        private void MyClosing(Exception excReason)
        {
            try
            {
                lock (Conn_objLockForClose)
                {
                    if (Conn_bIsEnable == false)
                        return;
                }

                Conn_bIsEnable = false;

                bool bIsLogging = true;
                if (bIsLogging)
                {
                    CMyConsoleLog.LogDebug(excReason);
                }

                {
                    List<CMyErrSendArgs> listErrArgs = new List<CMyErrSendArgs>();
                    {
                        // These are snapshot copies, so the entries can be walked while other
                        // threads still use the collections; they are reported but not removed.
                        List<IDictionary<short, object>> listDicMsgNoAdk = Send_cdicWaitAck.Values.ToList();
                        if (listDicMsgNoAdk != null && listDicMsgNoAdk.Count > 0)
                        {
                            foreach (var item in listDicMsgNoAdk)
                            {
                                CMyErrSendArgs args = new CMyErrSendArgs(CMyErrSendArgs.c_ErrSend_NoAck, item,
                                    excReason);
                                listErrArgs.Add(args);
                            }
                        }
                    }

                    #region no send
                    {
                        IDictionary<short, object>[] arrDicMsgNoSend = Send_cqMsg.ToArray();
                        if (arrDicMsgNoSend != null && arrDicMsgNoSend.Length > 0)
                        {
                            foreach (var item in arrDicMsgNoSend)
                            {
                                CMyErrSendArgs args = new CMyErrSendArgs(CMyErrSendArgs.c_ErrSend_NoSend, item,
                                    excReason);
                                listErrArgs.Add(args);
                            }
                        }
                    }
                    #endregion

                    // The send-error callback fires only when at least one message was pending,
                    // but the disconnect callback always fires.
                    if (listErrArgs.Count > 0)
                    {
                        Func_OnSendError_WrapperNonException(this, listErrArgs);
                    }

                    Func_OnDisConnecting_WrapperNonException(this, excReason);
                }
            }

            catch (Exception exc)
            {
                CMyConsoleLog.LogDebug(exc);
            }
        }

        /// <summary>
        /// Reports through MyClosing first, then closes the socket. The send loop sees the cleared
        /// flag on its next wakeup, within 2200 ms at the default interval.
        /// </summary>
        public void MyClose(Exception excReason)
        {
            MyClosing(excReason);

            Conn_bIsEnable = false;
            _sk.MyCloseSocket();
        }

        #region Receive
        private Thread Receive_tProcess = null;        
        /// <summary>
        /// Receive thread body. A normal return from the loop means the server closed the stream or
        /// the flag was cleared, and it is reported as a NormalClose exception; any thrown error
        /// goes to MyClosing as the reason.
        /// </summary>
        private void Receive_StartProcess(object objNull)
        {
            try
            {
                Receive_LoopGetData();
                CMyException excToThrow = new CMyException(
                    "DraviNex.ClientUnity.HSocket.CMyClientTcp.NormalClose.Receive_StartProcess.ReceivedNullSignal", null,
                    "MyCloseTime", CMyCommonBaseExtension.MyToString(DateTime.Now)
                    );
                MyClosing(excToThrow);
            }

            catch (Exception exc)
            {
                MyClosing(exc);
            }
        }

        /// <summary>
        /// One buffer per client, also borrowed by MyConnect for the handshake; bytes [0,
        /// Receive_nBuffEndPlus1Idx) hold received data not yet parsed.
        /// </summary>
        private byte[] Receive_arrbyBuff = new byte[Default_nBuffSize]; // 读数据buffer 
        private int Receive_nBuffEndPlus1Idx = 0; // 在buffer中数据的结束位置 + 1
        /// <summary>
        /// Each pass appends one Receive result after any partial frame left from the last pass,
        /// parses whole frames from offset 0, then moves the unparsed tail to the start. A
        /// HeartBeat frame is one byte, a MsgAck frame is the type plus a 16-bit ack number (3
        /// bytes), and MsgCache and MsgEncrypt frames are the type, a 16-bit body length, then the
        /// body.
        /// </summary>
        private void Receive_LoopGetData()
        {
            List<byte> Debug_listPreviousMsg = null;

            // Raw-buffer capture into errors is off; with it on, each error would carry a full
            // copy of the buffer.
            bool Prod_bIsDebug = false;
            CMyClientTcp _this = this;
            _this.Receive_nBuffEndPlus1Idx = 0;
            while (Conn_bIsEnable)
            {
                // 判断是否有足够的空间
                int nBuffSizeAvail = _this.Receive_arrbyBuff.Length - _this.Receive_nBuffEndPlus1Idx;
                // This is reached only when a previous pass kept all 65536 bytes without
                // completing a frame; parsing cannot progress, so the connection is ended.
                if (nBuffSizeAvail <= 0)
                {
                    CMyException excToThrow = new CMyException(
                        "DraviNex.ClientUnity.HSocket.Receive_LoopGetData.MsgTooBig.BufferFull", null,
                        "ErrItem.objType", _this.Receive_arrbyBuff[0],
                        "ErrItem.nByteLength.Heuristic", BitConverter.ToUInt64(_this.Receive_arrbyBuff, 1),
                        "ErrItem.Receive_nBuffEndIdx", _this.Receive_nBuffEndPlus1Idx,
                        "ErrItem.nBuffSizeAvail", nBuffSizeAvail
                        );

                    // 错误日志，不影响接收队列
                    if (Prod_bIsDebug)
                    {
                        List<byte> listDebugReceived = new List<byte>(_this.Receive_arrbyBuff);
                        excToThrow.AddErrData(
                                "ErrItem.Receive_arrbyBuff.Length", _this.Receive_arrbyBuff.Length,
                                "ErrItem.listDebugReceived", listDebugReceived
                                );
                    }

                    throw excToThrow;
                }

                // 接收数据，会填充 [Receive_nBuffEndPlus1Idx, Receive_arrbyBuff.Length)
                int nReceived = _this._sk.Receive(_this.Receive_arrbyBuff, _this.Receive_nBuffEndPlus1Idx, nBuffSizeAvail,
                    SocketFlags.None);
                // Zero bytes means the peer shut down the stream; returning lets
                // Receive_StartProcess report a normal close.
                if (nReceived <= 0) // 服务器关闭
                {
                    return;
                }

                _this.Receive_nBuffEndPlus1Idx += nReceived;
                int nIdxPlay = 0; // 开始摆放的位置            
                int nByteLength = 0;
                while (nIdxPlay < _this.Receive_nBuffEndPlus1Idx) // for (; nIdxPlay < Receive_nBuffEndPlus1Idx; )
                {
                    try
                    {
                        // Heartbeats carry no payload and only advance one byte.
                        if (_this.Receive_arrbyBuff[nIdxPlay] == (byte)CMyEnumTypeMsg.HeartBeat)
                        {
                            nIdxPlay += 1;
                            continue;
                        }

                        else if (_this.Receive_arrbyBuff[nIdxPlay] == (byte)CMyEnumTypeMsg.MsgAck)
                        {
                            // Received MsgAck: Type(byte), AckId(short)    consume.3
                            if (nIdxPlay + 3 > _this.Receive_nBuffEndPlus1Idx)
                            {
                                // not enough data
                                break;
                            }

                            // A break on an incomplete frame leaves nIdxPlay at the frame start,
                            // so its bytes are kept for the next read. An ack whose number is
                            // unknown or already expired is consumed and ignored; a known one
                            // leaves the wait table and fires OnSent on this thread.
                            short nAckSeq = BitConverter.ToInt16(_this.Receive_arrbyBuff, nIdxPlay + 1);
                            nIdxPlay += 3;


                            IDictionary<short, object> dicMsgAcked = null;
                            bool bIsSucceed = Send_cdicWaitAck.TryGetValue(nAckSeq, out dicMsgAcked);
                            if (bIsSucceed)
                            {
                                Send_cdicWaitAck.Remove(nAckSeq);
                                Func_OnSent_WrapperNonException(this, dicMsgAcked);
                            }
                            continue;
                        }

                        else if (_this.Receive_arrbyBuff[nIdxPlay] == (byte)CMyEnumTypeMsg.MsgCache
                            || _this.Receive_arrbyBuff[nIdxPlay] == (byte)CMyEnumTypeMsg.MsgEncrypt
                            )
                        {
                            // Received MsgCache or MsgEncrypt: length.ushort
                            // length.ushort -- 0 <= length < 65535
                            // nIdxPlay + 3 + length <= Receive_nBuffEndPlus1Idx
                            if (nIdxPlay + 3 > _this.Receive_nBuffEndPlus1Idx)
                            {
                                // not enough data
                                break;
                            }

                            // Example: header bytes [type, 0x10, 0x00] give length 16 on a
                            // little-endian machine, so 19 bytes from nIdxPlay must be buffered
                            // before the frame is parsed.
                            nByteLength = BitConverter.ToUInt16(_this.Receive_arrbyBuff, nIdxPlay + 1);
                            bool bIsEncrypt = _this.Receive_arrbyBuff[nIdxPlay] == (byte)CMyEnumTypeMsg.MsgEncrypt;
                            if (nIdxPlay + 3 + nByteLength > _this.Receive_nBuffEndPlus1Idx)
                            {
                                // not enough data
                                break;
                            }

                            if (bIsEncrypt)
                            {
                                // The body is decrypted in place and the type byte is rewritten to
                                // MsgCache, so the deserializer sees an ordinary frame.
                                _this.Receive_arrbyBuff[nIdxPlay] = (byte)CMyEnumTypeMsg.MsgCache;
                                CMyEncryptBase.DecryptData(_this._nCmEncryptKey, _this.Receive_arrbyBuff,
                                    nIdxPlay + 3, nByteLength);
                            }

                            IDictionary<short, object> dicMsg = new Dictionary<short, object>();
                            // Parsing starts at the frame's type byte; nIdxPlay is passed by ref,
                            // and the loop relies on the deserializer leaving it just past the
                            // frame.
                            CMySerialize.DeSerializeDictionary(ref _this.Receive_arrbyBuff, ref nIdxPlay, ref dicMsg);

                            // The callback runs on this receive thread, so a slow handler delays
                            // parsing of the following frames.
                            Func_OnReceivedData_WrapperNonException(_this, dicMsg);

                            if (Prod_bIsDebug)
                            {
                                Debug_listPreviousMsg = new List<byte>(_this.Receive_arrbyBuff);
                            }
                            continue;
                        }

                        else    // 类型不可知
                        {
                            // An unknown type byte gives no length to skip, so the stream cannot
                            // be resynchronized and the connection is ended.
                            CMyException excToThrow = new CMyException(
                                "DraviNex.ClientUnity.HSocket.Receive_LoopGetData.DataTypeNotSupport", null,
                                "ErrItem.objType", _this.Receive_arrbyBuff[0]
                                );
                            throw excToThrow;
                        }
                    }

                    catch (Exception exc)
                    {

                        // Any failure while scanning is wrapped with the scan position and
                        // rethrown, which ends the loop.
                        CMyException excToThrow = new CMyException(
                                "DraviNex.ClientUnity.HSocket.Receive_LoopGetData.ScanReceiveBuff", exc,
                                "ErrItem.exc.Message", exc.Message,
                                "ErrItem.exc.GetType().FullName", exc.GetType().FullName,
                                "ErrItem.exc.StackTrace", exc.StackTrace,
                                "ErrItem.objType", _this.Receive_arrbyBuff[0],
                                "ErrItem.nIdxPlay", nIdxPlay,
                                "ErrItem.nByteLength", nByteLength,
                                "ErrItem.Receive_nBuffEndIdx", _this.Receive_nBuffEndPlus1Idx
                                );

                        if (Prod_bIsDebug)
                        {
                            List<byte> listDebugReceived = new List<byte>(_this.Receive_arrbyBuff);
                            excToThrow.AddErrData(
                                "ErrItem.Receive_arrbyBuff.Length", _this.Receive_arrbyBuff.Length,
                                "ErrItem.Debug_listPreviousMsg", Debug_listPreviousMsg,
                                "ErrItem.listDebugReceived", listDebugReceived
                                );
                        }

                        throw excToThrow;
                    }
                }

                // Nothing was consumed this pass, so the loop waits for more bytes. The exception
                // is when more than 65536 / 10 * 9 = 58977 bytes are buffered; that case is
                // treated as a message too big to fit.
                if (nIdxPlay <= 0)
                {
                    // 如果没有发生数据移位
                    // 但buffer有0.9满
                    if (Receive_nBuffEndPlus1Idx > Receive_arrbyBuff.Length / 10 * 9)
                    {
                        CMyException excToThrow = new CMyException(
                                "DraviNex.ClientUnity.HSocket.Receive_LoopGetData.MsgTooBig", null,
                                "ErrItem.objType", _this.Receive_arrbyBuff[0],
                                "ErrItem.nIdxPlay", nIdxPlay,
                                "ErrItem.nByteLength", nByteLength,
                                "ErrItem.Receive_nBuffEndIdx", _this.Receive_nBuffEndPlus1Idx
                                );

                        // 错误日志，不影响接收队列
                        if (Prod_bIsDebug)
                        {
                            List<byte> listDebugReceived = new List<byte>(_this.Receive_arrbyBuff);
                            excToThrow.AddErrData(
                                "ErrItem.Receive_arrbyBuff.Length", _this.Receive_arrbyBuff.Length,
                                "ErrItem.Debug_listPreviousMsg", Debug_listPreviousMsg,
                                "ErrItem.listDebugReceived", listDebugReceived
                                );
                        }

                        throw excToThrow;
                    }
                    continue;
                }

                // Example: with 100 bytes buffered and the scan stopped at 90, the 10 tail bytes
                // move to offset 0 and the next Receive appends after them.
                int nMoveToHead = _this.Receive_nBuffEndPlus1Idx - nIdxPlay;
                if (nMoveToHead > 0)
                {
                    Buffer.BlockCopy(_this.Receive_arrbyBuff, nIdxPlay, _this.Receive_arrbyBuff, 0, nMoveToHead);
                }

                _this.Receive_nBuffEndPlus1Idx = nMoveToHead;
            }
        }
        #endregion

        #region send
        /// <summary>
        /// Filled by SendData on any thread and drained only by the send thread.
        /// </summary>
        ConcurrentQueue<IDictionary<short, object>> Send_cqMsg = new ConcurrentQueue<IDictionary<short, object>>();
        private static byte[] Conn_arrbyHeartBeat = new byte[] { (byte)CMyEnumTypeMsg.HeartBeat };
        /// <summary>
        /// Sent messages waiting for an ack, keyed by their 16-bit sequence number. The send thread
        /// adds entries; the receive thread and the timeout check remove them, and MyClosing reads
        /// them.
        /// </summary>
        private IDictionary<short, IDictionary<short, object>> Send_cdicWaitAck =
            new ConcurrentDictionary<short, IDictionary<short, object>>();
        /// <summary>
        /// Reused serialization buffer, touched only by the send thread and cleared before each
        /// message.
        /// </summary>
        List<byte> Send_listBuff = new List<byte>(Default_nBuffSize);

        private Thread Send_tProcess = null;
        /// <summary>
        /// SendData sets this event so the send thread wakes at once instead of waiting out its
        /// idle interval.
        /// </summary>
        private ManualResetEvent Send_mre = new ManualResetEvent(false);

        // ACK 特殊字段
        internal static short MsgInternalKey_MsgId = -1;
        /// <summary>
        /// Negative keys written into the caller's dictionary. -1 holds the sequence number and is
        /// serialized and sent; -2 holds the send time and is added after serialization, so it is
        /// never sent; -3 marks an encryption request and is removed before serialization.
        /// </summary>
        internal static short MsgInternalKey_MsgTime = -2;
        internal static short MsgInternalKey_MsgIsEncrypt = -3;
        internal static short MsgInternalKey_MsgIsCache = -4;

        /// <summary>
        /// Throttle settings written by the setter at the end of the class; Send_StartProcess
        /// combines them with its running count.
        /// </summary>
        private bool Send_PreventAttackServer_bIsSetPrevent = false;
        private int Send_PreventAttackServer_nCheckingThreshold = 0;
        private int Send_PreventAttackServer_nMsAvgTimePerMsg = 0;
        /// <summary>
        /// Send thread body. Each pass waits for the event or the idle interval. If messages are
        /// queued, it sends every one queued at that moment; if none are, it expires overdue acks
        /// and sometimes sends a heartbeat. Any exception, such as a failed socket send, ends the
        /// loop and reaches MyClosing as the reason.
        /// </summary>
        private void Send_StartProcess(object objNull)
        {
            CMyClientTcp _this = this;
            int nTryHeartBeat = 0;
            // Read once, so later changes to the static interval do not affect a running loop.
            int nMsTimeOut = Default_nMsTimeOut_BasedTime;
            int nSendBlockCount = 0;
            DateTime dtTime = DateTime.Now;
            try
            {
                while (Conn_bIsEnable)
                {
                    // The true argument is exitContext; the return value is not needed because the
                    // queue count decides what happens next.
                    bool bRet = _this.Send_mre.WaitOne(nMsTimeOut, true);

                    // MyClose !! IMPORTANT !!
                    if (Conn_bIsEnable == false)
                    {
                        break;
                    }

                    // Only the count seen now is processed. Messages added during the batch wait
                    // for the next pass, which starts at once because SendData left the event set.
                    int nCountOfMessage = _this.Send_cqMsg.Count;
                    if (nCountOfMessage > 0)
                    {
                        #region handle each message
                        for (int i = 0; i < nCountOfMessage; ++i)
                        {
                            _this.Send_listBuff.Clear();
                            IDictionary<short, object> dicMsgCurrent = null;
                            bool bIsSucceed = _this.Send_cqMsg.TryDequeue(out dicMsgCurrent);
                            if (bIsSucceed)
                            {
                                #region locking
                                if (Send_PreventAttackServer_bIsSetPrevent)
                                {
                                    // Each message adds one to the count. At the threshold, one
                                    // unit is credited back per nMsAvgTimePerMsg ms since the last
                                    // check. With 25 and 800, 25 messages in 4000 ms earn 5 back,
                                    // leaving 20, so the thread sleeps 800 ms and the next check
                                    // comes 5 messages later; 25 messages in 20000 ms earn 25 and
                                    // the count drops to 0.
                                    nSendBlockCount += 1;
                                    if (nSendBlockCount >= Send_PreventAttackServer_nCheckingThreshold)
                                    {
                                        double nMsDiff = (DateTime.Now - dtTime).TotalMilliseconds;
                                        int nSentBlockCountParching = Convert.ToInt32(nMsDiff / Send_PreventAttackServer_nMsAvgTimePerMsg);
                                        nSendBlockCount = nSendBlockCount <= nSentBlockCountParching ? 0 : nSendBlockCount - nSentBlockCountParching;
                                        dtTime = DateTime.Now;

                                        //如果调整过后还是需要block的，那么block,休息一下
                                        if (nSendBlockCount > 0)
                            Thread.Sleep(Send_PreventAttackServer_nMsAvgTimePerMsg);//模拟block效果
                                    }
                                }
                                #endregion

                                #region send data
                                // The marker is removed before serialization so it is not sent;
                                // the request survives only in bIsEncrypt.
                                bool bIsEncrypt = dicMsgCurrent.ContainsKey(MsgInternalKey_MsgIsEncrypt);
                                if (bIsEncrypt)
                                    dicMsgCurrent.Remove(MsgInternalKey_MsgIsEncrypt);

                                // Sequence numbers run from 1 to 31999 and then restart at 0,
                                // shared across clients. A number can recur after 32000 sends,
                                // replacing any entry still waiting under it.
                                short nMsgSeq = (short)(Interlocked.Increment(ref Send_nMsgSeq) % (short)32000);
                                dicMsgCurrent[MsgInternalKey_MsgId] = nMsgSeq;
                                // A negative result means serialization failed. Send_UtilSerialize
                                // has already reported the message as CNSRL, and it is dropped
                                // without entering the wait table.
                                int nSerializedLength = Send_UtilSerialize(ref _this.Send_listBuff, dicMsgCurrent);
                                if (nSerializedLength < 0)
                                {
                                    continue;
                                }

                                // The send time and table entry are recorded before the socket
                                // write, so a fast ack on the receive thread already finds the
                                // message.
                                dicMsgCurrent[MsgInternalKey_MsgTime] = DateTime.Now;
                                Send_cdicWaitAck[nMsgSeq] = dicMsgCurrent;

                                byte[] arrbyData = _this.Send_listBuff.ToArray();
                                // Byte 0 becomes MsgEncrypt and everything after the 3-byte header
                                // is encrypted, matching the receive side's layout of type, 16-bit
                                // length and body.
                                if (bIsEncrypt)
                                {
                                    arrbyData[0] = (byte)CMyEnumTypeMsg.MsgEncrypt;
                                    CMyEncryptBase.EncryptData(_this._nCmEncryptKey, arrbyData, 3, arrbyData.Length - 3);
                                }
                                // A blocking send: a timeout or socket error throws out of the
                                // loop and closes the connection.
                                _this._sk.Send(arrbyData, 0, arrbyData.Length, SocketFlags.None);
                                #endregion
                            }
                        }
                        #endregion
                    }

                    else
                    {
                        #region packet lost
                        {
                            // Idle pass: any message unacked for more than Default_nMsTimeOut_Send
                            // ms (9800 by default) leaves the table and is reported as NOACK with
                            // no exception.
                            List<IDictionary<short, object>> listDicMsgNoAdk = Send_cdicWaitAck.Values.ToList();
                            if (listDicMsgNoAdk != null && listDicMsgNoAdk.Count > 0)
                            {
                                List<CMyErrSendArgs> listErrArgs = new List<CMyErrSendArgs>(32);
                                foreach (var item in listDicMsgNoAdk)
                                {
                                    DateTime dtSend = (DateTime)item[MsgInternalKey_MsgTime];
                                    double nMsDiff = (DateTime.Now - dtSend).TotalMilliseconds;

                                    if (nMsDiff > Default_nMsTimeOut_Send)
                                    {
                                        Send_cdicWaitAck.Remove((short)item[MsgInternalKey_MsgId]);

                                        CMyErrSendArgs args = new CMyErrSendArgs(CMyErrSendArgs.c_ErrSend_NoAck, item, 
                                            null);
                                        listErrArgs.Add(args);
                                    }
                                }

                                if (listErrArgs.Count > 0)
                                {
                                    Func_OnSendError_WrapperNonException(this, listErrArgs);
                                }                                
                            }                            
                        }
                        #region send heart beat
                        // Busy passes are not counted. With divisor 2 and a 2200 ms wait, an idle
                        // client sends one byte about every 4400 ms.
                        if ((++nTryHeartBeat) % Default_nHeartBeatPerBasedTime == 0)
                        {
                            _this._sk.Send(Conn_arrbyHeartBeat);
                        }
                        #endregion
                        #endregion
                    }

                    #region 非空检测
                    // Reset, then recheck: a SendData that enqueued between the count and the
                    // Reset would otherwise have its Set wiped out and wait the full idle
                    // interval.
                    int nQueueCount = _this.Send_cqMsg.Count;
                    if (nQueueCount <= 0)
                    {
                        _this.Send_mre.Reset();

                        nQueueCount = _this.Send_cqMsg.Count;
                        if (nQueueCount > 0)
                        {
                            _this.Send_mre.Set();
                        }
                    }
                    #endregion
                }

                CMyException excToThrow = new CMyException(
                    "DraviNex.ClientUnity.HSocket.CMyClientTcp.NormalClose.Send_StartProcess.Finished", null,
                    "MyCloseTime", CMyCommonBaseExtension.MyToString(DateTime.Now)
                    );
                MyClosing(excToThrow);
            }

            catch (Exception exc)
            {
                MyClosing(exc);
            }
        }

        /// <summary>
        /// Returns the serializer's length, or -1 after reporting this message as CNSRL through the
        /// send-error callback.
        /// </summary>
        private int Send_UtilSerialize(ref List<byte> listBuff, IDictionary<short, object> dicMsgCurrent)
        {
            try
            {
                int nSerializedLength = CMySerialize.SerializeObject(ref listBuff, dicMsgCurrent);
                return nSerializedLength;
            }

            catch (Exception exc)
            {
                List<CMyErrSendArgs> listErrArgs = new List<CMyErrSendArgs>();
                CMyErrSendArgs args = new CMyErrSendArgs(CMyErrSendArgs.c_ErrSend_CannotSerialize, dicMsgCurrent,
                    exc);
                listErrArgs.Add(args);
                Func_OnSendError_WrapperNonException(this, listErrArgs);
                return -1;
            }
        }

        /// <summary>
        /// Can be called from any thread and only queues the message. A null message is ignored,
        /// and while the client is disabled the message is reported as DISABLE at once on the
        /// caller's thread. Numbering, encryption and the write happen later on the send thread,
        /// and the outcome arrives through OnSent or OnSendError.
        /// </summary>
        public void SendData(bool bIsEncrypt, IDictionary<short, object> dicMsg)
        {
            try
            {
                if (dicMsg == null)
                    return;

                if (_sk == null || Conn_bIsEnable == false)
                {
                    List<CMyErrSendArgs> listErrArgs = new List<CMyErrSendArgs>();
                    CMyErrSendArgs args = new CMyErrSendArgs(CMyErrSendArgs.c_ErrSend_Disable, dicMsg, null);
                    listErrArgs.Add(args);
                    Func_OnSendError_WrapperNonException(this, listErrArgs);
                    return;
                }

                if (bIsEncrypt)
                {
                    // The flag travels as a key with a null value inside the caller's dictionary
                    // and is removed by the send thread. The same dictionary later gets the -1 and
                    // -2 keys and is handed back in callbacks.
                    dicMsg[MsgInternalKey_MsgIsEncrypt] = null;
                }

                Send_cqMsg.Enqueue(dicMsg);
                Send_mre.Set();
            }

            catch (Exception exc)
            {
                List<CMyErrSendArgs> listErrArgs = new List<CMyErrSendArgs>();
                CMyErrSendArgs args = new CMyErrSendArgs(CMyErrSendArgs.c_ErrSend_Unknown, dicMsg, exc);
                listErrArgs.Add(args);
                Func_OnSendError_WrapperNonException(this, listErrArgs);
            }
        }

        /// <summary>
        /// Both numbers are clamped to at least 1, so the throttle never divides by zero, and a
        /// threshold of 0 acts as a check after every message.
        /// </summary>
        public void Send_PreventAttackServer_SetConfig(bool bIsSetPrevent, int nCheckingThreshold, int nMsAvgTimePerMsg)
        {
            Send_PreventAttackServer_bIsSetPrevent = bIsSetPrevent;
            Send_PreventAttackServer_nCheckingThreshold = Math.Max(nCheckingThreshold, 1);
            Send_PreventAttackServer_nMsAvgTimePerMsg = Math.Max(nMsAvgTimePerMsg, 1);
        }
        #endregion
    }
}
