/*
 * Implements a blocking object queue built on a concurrent queue and a manual-reset event. EnQueue
 * sets the event, and DeQueue waits on it only when the queue looks empty. A separate active-loop
 * thread sets the event every tsActiveEnable while the continuation delegate returns true, so
 * blocked consumers wake regularly and can return false instead of waiting indefinitely.
 */
using System;
using System.Threading;

namespace DraviNex.ClientUnity.CmLib {
    public class CMyQueue {
        public int GetCount() {
            return _cq.Count;
        }
        public CMyQueue EnQueue(object objItem) {
            CMyHLicense.CheckInvalidLicenseAndDelay();
            _cq.Enqueue(objItem);
            _mre.Set();
            return this;
        }
        public bool DeQueue(out object objItem) {
            if (_cq.Count <= 0) {
                // A wake-up does not guarantee an item, because another consumer or the active
                // loop may have caused it; in that case DeQueue returns false.
                _mre.WaitOne();
            }
            objItem = null;
            bool bSuc = _cq.TryDequeue(out objItem);
            // The event is reset only when nothing could be taken and the queue is still empty, so
            // the next DeQueue blocks until another EnQueue or active-loop tick.
            if (!bSuc && _cq.Count <= 0) {
                _mre.Reset();
            }
            return bSuc;
        }
        public void Clear() {
            object objTmp = null;
            while (_cq.Count > 0) _cq.TryDequeue(out objTmp);
            // Setting the event after clearing wakes any waiting DeQueue, which then returns
            // false.
            _mre.Set();
        }

        public CMyQueue(DelegateIsSysContinuable funcIsSysContinuable, TimeSpan tsActiveEnable) {
            _cq = new MyConcurrent.ConcurrentQueue<object>();
            _mre = new ManualResetEvent(false);
            _funcIsSysContinuable = funcIsSysContinuable;
            _tsActiveEnable = tsActiveEnable;
            this._tStartActiveLoop = new Thread(bgfuncStartActiveLoop);
            _tStartActiveLoop.Name = "_tStartActiveLoop";
        }
        public void StartActiveLoop() {
            this._tStartActiveLoop.MyStart();
        }
        private void bgfuncStartActiveLoop() {
            while (_funcIsSysContinuable()) {
                Thread.Sleep(_tsActiveEnable);
                _mre.Set();
            }
        }
        public void StopActiveLoop() {
            this._tStartActiveLoop.MyAbort();
        }

        private ManualResetEvent _mre = null;
        private TimeSpan _tsActiveEnable;
        private MyConcurrent.ConcurrentQueue<object> _cq = null;
        private DelegateIsSysContinuable _funcIsSysContinuable = null;
        private Thread _tStartActiveLoop = null;
    }
}
