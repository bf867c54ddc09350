/*
 * Carries one failed outbound message to the send-error callback. It holds an error code from the
 * five ERRSEND constants, the message dictionary that failed, and the exception behind the failure
 * when there is one; MyToStrBd renders all three as labelled lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DraviNex.ClientUnity.CmLib;

namespace DraviNex.ClientUnity.HSocket
{
	public class CMyErrSendArgs
	{
		public static readonly string c_ErrSend_NoAck = "ERRSEND.NOACK";
        public static readonly string c_ErrSend_Disable = "ERRSEND.DISABLE";
        public static readonly string c_ErrSend_NoSend = "ERRSEND.NOSEND";
        public static readonly string c_ErrSend_CannotSerialize = "ERRSEND.CNSRL";
        public static readonly string c_ErrSend_Unknown = "ERRSEND.UNKNOWN";
        
		public string strErrCode = null;
		public IDictionary<short, object> dicMsg = null;
		public Exception excInner = null;
        public CMyErrSendArgs(string strErrCode, IDictionary<short, object> dicMsg, Exception excInner)
		{
            this.strErrCode = strErrCode;
            this.dicMsg = dicMsg;
            this.excInner = excInner;
		}
		
        /// <summary>
        /// Formats the dictionary and the exception first, because both write into the same shared
        /// builder. Each result is copied to a string before the builder is cleared and refilled.
        /// The returned builder is the argument itself, so the next call that shares it overwrites
        /// its contents.
        /// </summary>
        public StringBuilder MyToStrBd(ref StringBuilder strbdBuffPublic)
		{
			string strDicMsgString = (dicMsg == null) ? null : dicMsg.MyToStrBd(ref strbdBuffPublic, "{" , "}" , "," , "=").ToString();
            string strExcString = (excInner == null) ? null : excInner.MyToStrBd(ref strbdBuffPublic).ToString();
            
            strbdBuffPublic.Length = 0;
            strbdBuffPublic.Append("\r\nSendErr.strErrCode = ").Append(strErrCode)
                .Append("\r\nSendErr.dicMsg = ").Append(strDicMsgString)
                .Append("\r\nSendErr.excInner = ").Append(strExcString)
                ;
                
            return strbdBuffPublic;                
		}
		
	}
}
