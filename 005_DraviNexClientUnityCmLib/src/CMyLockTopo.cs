/*
 * Provides a ticket-style ordering lock. TakeLock draws the next ticket with an atomic increment
 * and sleeps in steps until the served counter reaches the ticket, or until a wait budget
 * proportional to the ticket's place in line runs out. ReleaseLock advances the served counter, so
 * each TakeLock must be paired with exactly one ReleaseLock.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Threading;

namespace DraviNex.ClientUnity.CmLib {
    public class CMyLockTopo {
        public long TakeLock() {
            // _nSeqNew starts at -1, so the first ticket is 0, which matches _nSeqCurr's start
            // value, and the first caller does not wait.
            long nLockSelf = Interlocked.Increment(ref this._nSeqNew);

            // E.g. ticket 5 while 2 is served, with 100 ms per ticket, allows at most 300 ms;
            // after that the method returns even if the ticket has not been reached.
            long nMsPerTicketLoop = (nLockSelf - this._nSeqCurr) * this._nWaitPerTicketMs;
            // With a step of zero, i never grows, and the loop ends only once the ticket is
            // served.
            for (long i = 0; i < nMsPerTicketLoop; i += this._nWaitPerAtomicLoop) {
                Thread.Sleep(this._nWaitPerAtomicLoop);
                if (this._nSeqCurr >= nLockSelf) break;
            }

            return nLockSelf;
        }
        public void ReleaseLock() {
            Interlocked.Increment(ref this._nSeqCurr);
        }

        public CMyLockTopo(int nWaitPerTicketMs, int nWaitPerAtomicLoop) {
            this._nWaitPerTicketMs = nWaitPerTicketMs;
            this._nWaitPerAtomicLoop = nWaitPerAtomicLoop;
        }


        private long _nSeqNew = -1;
        private long _nSeqCurr = 0;

        private int _nWaitPerTicketMs;
        private int _nWaitPerAtomicLoop;
    }
}
