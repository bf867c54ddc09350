/*
 * Implements a single-consumer work queue: items given to EnQueue go into a CMyQueue, and one
 * background thread dequeues them and passes each to the processing delegate until the
 * continuation delegate returns false. The CMyQueue is built with a 20 ms active loop that signals
 * it periodically, so a waiting dequeue wakes up and the continuation check runs again even when
 * no items arrive. Start launches that signalling loop and the consumer thread together, and
 * StopForce ends both through MyAbort.
 */
using System;
using System.Threading;

namespace DraviNex.ClientUnity.CmLib {
    public class CMyProcessQueueSimple {
        public CMyProcessQueueSimple(DelegateIsSysContinuable funcIsSysContinuable, ParameterizedThreadStart funcProcessItem) {
            _funcIsSysContinuable = funcIsSysContinuable;
            _funcProcessItem = funcProcessItem;
            // 20 ms expressed in ticks (20 * 10000 = 200000).
            _qItems = new CMyQueue(funcIsSysContinuable, new TimeSpan(20 * TimeSpan.TicksPerMillisecond));
            _tProcessQueueItem = new Thread(bgfuncProcessQueueItem);
            _tProcessQueueItem.Name = "_tProcessQueueItem";
        }

        public int GetCountItem() {
            return _qItems.GetCount();
        }

        public void ProcessQueueItem_Start() {
            this._qItems.StartActiveLoop();
            this._tProcessQueueItem.MyStart();
        }
        public void ProcessQueueItem_StopForce() {
            this._qItems.StopActiveLoop();
            this._tProcessQueueItem.MyAbort();
        }

        private void bgfuncProcessQueueItem() {
            try {
                while (_funcIsSysContinuable()) {
                    // This check runs before every dequeue attempt, not once per item.
                    CMyHLicense.CheckInvalidLicenseAndDelay();
                    object objItem = null;
                    // DeQueue can return false after a wake-up with nothing queued; the loop then
                    // simply checks the continuation delegate again.
                    bool bSuc = _qItems.DeQueue(out objItem);
                    if (bSuc) {
                        try {
                            _funcProcessItem(objItem);
                        } catch (ThreadAbortException) {
                            throw;
                        } catch (Exception excItem) {
                            //Log this error and continue with the next item
                            CMyConsoleLog.LogInfo(excItem);
                        }
                    }
                }
            } catch (Exception exc) {
                //Log this error
                CMyConsoleLog.LogInfo(exc);
            }
        }
        public void EnQueue(object objItem) {
            _qItems.EnQueue(objItem);
        }

        private DelegateIsSysContinuable _funcIsSysContinuable = null;
        private ParameterizedThreadStart _funcProcessItem = null;
        private CMyQueue _qItems = null;


        private Thread _tProcessQueueItem = null;
    }
} // end of namespace DraviNex.ClientUnity.CmLib
