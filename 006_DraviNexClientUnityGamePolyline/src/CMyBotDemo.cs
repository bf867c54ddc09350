/*
 * Runs a bot on its own background thread that wakes once per thinking interval and reads a
 * context dictionary that callers replace through ContextInit or ContextUpdate. ProcessStart
 * records the start time and deadline, raises the run flag and starts the thread. ProcessStop only
 * lowers the flag, so the thread ends after its current sleep and pass. The run flag, the context
 * reference and the begin-match marker are shared between the caller's thread and the bot thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using DraviNex.ClientUnity.CmLib;
using Random = System.Random;

namespace DraviNex.ClientUnity.GamePolyline
{
    public class CMyBotDemo
    {
        private DateTime _dtimeStart;
        private DateTime _dtimeEnd;
        private static int s_nMsThingkingInterval = 1000;
        /// <summary>
        /// Lifetime cap of 490000 ms; with the 1000 ms interval, the loop makes about 490 passes
        /// before it stops on its own.
        /// </summary>
        private static int s_nMsMaxLifeTime = 490000;

        private string _strBotName = null;
        private DelegateOnBotAction _funcOnBotAction = null;

        public CMyBotDemo(string strBotName, DelegateOnBotAction funcOnBotAction)
        {
            this._strBotName = strBotName;
            this._funcOnBotAction = funcOnBotAction;
        }

        private IDictionary<string, object> _dicCurrentContext = null;

        public void ContextInit(IDictionary<string, object> dicCurrentContext)
        {
            _dicCurrentContext = dicCurrentContext;
        }

        public void ContextUpdate(IDictionary<string, object> dicCurrentContext)
        {
            _dicCurrentContext = dicCurrentContext;
        }

        bool _bIsContinue = false;
        Thread _tProcess = null;
        bool BizCache_bMustInitForBeginMatch = false;

        public void ProcessStart()
        {
            // A bot runs only once per instance: _tProcess is never cleared, so calling
            // ProcessStart again, even after ProcessStop, throws.
            if (_bIsContinue || _tProcess != null)
            {
                var r = new CMyBotException(CMyBotException.CMyBotException_StartOnlyOnce);
                r.Data["MyErrItem._strBotName"] = _strBotName;
                throw r;
            }

            this._dtimeStart = DateTime.Now;
            this._dtimeEnd = DateTime.Now.AddMilliseconds(s_nMsMaxLifeTime);

            _bIsContinue = true;

            BizCache_bMustInitForBeginMatch = true;

            _tProcess = new Thread(ProcessStart_bgfuncWrapper);
            _tProcess.Name = "Bot.Polyline." + _strBotName;
            _tProcess.MyStart(null);
        }

        private void ProcessStart_bgfuncWrapper(object objParams)
        {
            try
            {
                var dtimeCurrent = DateTime.Now;
                // The deadline is checked against a counter that grows by one interval per pass,
                // not against a fresh clock reading, so time spent inside a pass does not count
                // toward the lifetime.
                while (_bIsContinue && dtimeCurrent < _dtimeEnd)
                {
                    // A failure inside one pass is logged by the inner catch, and the loop goes on
                    // to the next pass.
                    try
                    {
                        Thread.Sleep(s_nMsThingkingInterval);
                        ProcessStart_bgfuncPerLoop();
                    }
                    catch (Exception exc)
                    {
                        CMyConsoleLog.LogInfo(exc);
                    }

                    dtimeCurrent = dtimeCurrent.AddMilliseconds(s_nMsThingkingInterval);
                }
            }
            catch (Exception exc)
            {
                CMyConsoleLog.LogInfo(exc);
            }
        }

        private void ProcessStart_bgfuncPerLoop()
        {
            if (!_bIsContinue || this._dicCurrentContext.MyIsNullOrEmpty())
            {
                return;
            }

            // Copied to a local so that a ContextUpdate arriving mid-pass does not swap the
            // dictionary this pass works on.
            IDictionary<string, object> dicCurrentContext = this._dicCurrentContext;
            
            if (BizCache_bMustInitForBeginMatch)
            {
            }
        }

        public void ProcessStop()
        {
            _bIsContinue = false;
        }
    }
}
