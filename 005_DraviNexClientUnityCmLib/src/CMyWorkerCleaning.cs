/*
 * Tracks threads with deadlines and aborts any thread whose deadline has passed. MarkClean records
 * or replaces a thread's deadline as now plus a timeout. A background sweeper started by
 * GCCleanStart wakes every _nWorkerTimeOutMillisecond (at least 20 ms), removes expired entries
 * and calls MyAbort on each thread it removed. TryRemoveWorker takes a thread off the list before
 * its deadline so it is spared, and GCCleanStop lets the sweeper exit after its current sleep.
 */
using System;
using System.Linq;
using System.Threading;

namespace DraviNex.ClientUnity.CmLib {
    public class CMyWorkerCleaning {
        // #01: Debug mode    
        public bool _bIsDebugMode_ProcessItem = false;

        // #02: Timeout setting
        public int _nWorkerTimeOutMillisecond = 0;

        // GC: Garbage Collect
        private MyConcurrent.ConcurrentDictionary<Thread, DateTime> GC_cdicWorkers = null;
        private bool GC_bIsContinueClean = false;
        private Thread GC_tCleanWorker = null;

        public CMyWorkerCleaning() {
            GC_cdicWorkers = new MyConcurrent.ConcurrentDictionary<Thread, DateTime>();
        }

        private void GC_bgfuncCleanWorker(object objParam) {
            int nMinTimeout = 20;
            // The interval is read once when the sweeper starts, so later changes to
            // _nWorkerTimeOutMillisecond do not affect it, though they do affect
            // MarkClean(Thread).
            int nTimeout = _nWorkerTimeOutMillisecond;
            if (nTimeout < nMinTimeout) nTimeout = nMinTimeout;
            try {
                while (GC_bIsContinueClean) {
                    Thread.Sleep(nTimeout);
                    // The keys are copied to a list first, so entries can be added or removed
                    // while the sweep runs.
                    var listAllWorker = GC_cdicWorkers.Keys.ToList();
                    foreach (var t in listAllWorker) {
                        // The key is checked again because TryRemoveWorker may have removed the
                        // thread since the snapshot was taken.
                        if (GC_cdicWorkers.ContainsKey(t)) {
                            var dtimeMarkClean = GC_cdicWorkers.MyTryGetValue(t);
                            if (dtimeMarkClean <= DateTime.Now) {
                                bool bRm = GC_cdicWorkers.MyTryRemove(t);
                                // A thread is aborted only when this sweep's own removal
                                // succeeded, so a thread already taken off by TryRemoveWorker is
                                // left alone.
                                if (bRm) t.MyAbort();
                            }
                        }
                    }
                }
            } catch (Exception exc) {
                CMyConsoleLog.LogInfo(exc);
            }
        }

        public void GCCleanStart() {
            GC_bIsContinueClean = true;
            this.GC_tCleanWorker = new Thread(GC_bgfuncCleanWorker);
            this.GC_tCleanWorker.MyStart(null);
        }
        public void GCCleanStop() {
            GC_bIsContinueClean = false;
        }

        public int GetCountWorker() {
            return GC_cdicWorkers.Count;
        }
        public void MarkClean(Thread tWorker, double dblTimeoutMs) {
            if (tWorker == null) return;
            // Marking an already-marked thread replaces its deadline, and a timeout of 0 makes the
            // thread due at the next sweep.
            GC_cdicWorkers[tWorker] = DateTime.Now.AddMilliseconds(dblTimeoutMs);
            return;
        }
        public void MarkClean(Thread tWorker) {
            MarkClean(tWorker, _nWorkerTimeOutMillisecond);
            return;
        }
        public bool IsMarked(Thread tWorker) {
            if (tWorker == null) return false;
            bool bR = GC_cdicWorkers.ContainsKey(tWorker);
            return bR;
        }

        public bool TryRemoveWorker(Thread tWorker) {
            return GC_cdicWorkers.MyTryRemove(tWorker);
        }

    } // end of class CMyWorkerCleaning
}
