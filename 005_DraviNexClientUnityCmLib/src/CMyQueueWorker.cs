/*
 * Runs a background worker that repeatedly hands its whole concurrent queue to a processing
 * delegate, which takes what it wants from it. The worker sleeps _nMsLazy milliseconds before or
 * after each pass, depending on bSleepBeforeWork. EnQueue and GetCount can be used on that queue
 * from any thread. TryFinishBeforeStopForce waits, within a time limit, for the queue to empty and
 * the current pass to end, then clears the run flag and aborts the thread if it has not exited.
 */
using System;
using System.Threading;

namespace DraviNex.ClientUnity.CmLib {
    public class CMyQueueWorker {
        public void Start(object objParamInitQueue, System.Threading.ThreadPriority tp) {
            // A Start call made while the worker is running is ignored.
            if (this._bContinue) return;
            this._bContinue = true;
            this._tProcess.MyStart(objParamInitQueue, tp);
            return;
        }
        public void Start(object objParamInitQueue) {
            this.Start(objParamInitQueue, ThreadPriority.Normal);
        }
        private void myProcessQueue(object objParamInitQueue) {
            try {
                while (this._bContinue) {
                    if (this._bSleepBeforeWork) Thread.Sleep(this._nMsLazy);
                    // _bIsProcessing lets TryFinishBeforeStopForce see that a pass is in progress
                    // even when the queue is already empty.
                    _bIsProcessing = true;
                    try {
                        // The delegate receives the queue itself, not a single item.
                        this._ptsFuncProcessQueue(this._cqItems);
                    } catch (ThreadAbortException) {
                        throw;
                    } catch (Exception excItem) {
                        //Log this error
                        CMyConsoleLog.LogInfo(excItem);
                    }
                    _bIsProcessing = false;
                    if (!this._bSleepBeforeWork) Thread.Sleep(this._nMsLazy);
                }
            } catch (Exception exc) {
                //Log this error
                CMyConsoleLog.LogInfo(exc);
            }
        }

        public bool TryFinishBeforeStopForce() {
            // A worker that was never started or is already stopped reports success at once.
            if (!this._bContinue) return true;
            // The poll step is half the lazy interval, and i counts the milliseconds slept; with
            // the defaults (10 ms lazy, 500 ms limit) that is a 5 ms step and up to 100 polls.
            int nMsForBreak = this._nMsLazy / 2;
            for (int i = 0; (_cqItems.Count > 0 || _bIsProcessing) && i < this._nMsTimeOutWhenForceStop; i += nMsForBreak) {
                if (!_tProcess.IsAlive) {
                    this._bContinue = false;
                    return true;
                }
                Thread.Sleep(nMsForBreak);
            }
            this._bContinue = false;
            // After the flag is cleared, the code waits two lazy intervals (20 ms by default) for
            // the loop to notice and exit; if the thread is still alive, it is aborted and false
            // is returned.
            Thread.Sleep(2 * this._nMsLazy);
            if (!this._tProcess.IsAlive) {
                return true;
            } else {
                _tProcess.MyAbort();
                return false;
            }
        }

        public void EnQueue(object objItem) { _cqItems.Enqueue(objItem); }
        public int GetCount() { return _cqItems.Count; }

        private MyConcurrent.ConcurrentQueue<object> _cqItems = null;
        private System.Threading.Thread _tProcess = null;
        private int _nMsLazy = 0;
        private int _nMsTimeOutWhenForceStop = 0;
        private bool _bSleepBeforeWork = false;
        private System.Threading.ParameterizedThreadStart _ptsFuncProcessQueue = null;
        private bool _bContinue = false;
        private bool _bIsProcessing = false;
        public CMyQueueWorker(System.Threading.ParameterizedThreadStart ptsFuncProcessQueue, int nMsLazy = 10, int nMsTimeOutWhenForceStop = 500, string strWorkerName = null, bool bSleepBeforeWork = false) {
            this._ptsFuncProcessQueue = ptsFuncProcessQueue;
            // Values below the minimums are raised to them, e.g. nMsLazy 3 becomes 10 and a 100 ms
            // timeout becomes 500.
            this._nMsLazy = Math.Max(10, nMsLazy);
            this._nMsTimeOutWhenForceStop = Math.Max(500, nMsTimeOutWhenForceStop);
            this._bSleepBeforeWork = bSleepBeforeWork;
            _cqItems = new MyConcurrent.ConcurrentQueue<object>();
            _tProcess = new Thread(myProcessQueue);
            _tProcess.Name = strWorkerName;
        }
    }
}
