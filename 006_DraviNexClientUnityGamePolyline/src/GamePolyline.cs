/*
 * Declares an exception that timestamps itself and a callback type receiving bot actions as
 * dictionaries.
 */
using System;
using System.Collections.Generic;

namespace DraviNex.ClientUnity.GamePolyline
{
    public class CMyBotException : Exception
    {
        public static readonly string CMyBotException_StartOnlyOnce = "CMYBOTEXCEPTION_STARTONLYONCE";
        /// <summary>
        /// The local creation time goes into Data under a fixed key.
        /// </summary>
        public CMyBotException(string strExcMsg) : base(strExcMsg) { Data["MyErrItem.dtimeErr"] = DateTime.Now; }
    }

    public delegate void DelegateOnBotAction(List<Dictionary<string, object>> listActions);
}
