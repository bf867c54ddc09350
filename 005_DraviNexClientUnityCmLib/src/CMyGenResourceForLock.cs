/*
 * Hands out one canonical string instance per resource code, so callers that lock on the returned
 * object all lock the same object. The first request for a code stores that call's string as the
 * value. Later requests with an equal but distinct string get the first instance back, and all of
 * this runs under a lock on the dictionary.
 */
using System.Threading;

namespace DraviNex.ClientUnity.CmLib {
    public class CMyGenResourceForLock {
        private DraviNex.ClientUnity.CmLib.MyConcurrent.ConcurrentDictionary<string, string> _cdicResourceLocks = new ClientUnity.CmLib.MyConcurrent.ConcurrentDictionary<string, string>();
        public string GetOrInitResourceForLock(string strResourceCode) {
            string strR;
            lock (_cdicResourceLocks) {
            if (!_cdicResourceLocks.ContainsKey(strResourceCode)) {
                _cdicResourceLocks[strResourceCode] = strResourceCode;
                var tsWait = CMyTimeSpan.GetMicroSecond(1000);
                Thread.Sleep(tsWait);
                string strTryGetAfterInit = _cdicResourceLocks.MyTryGetValue(strResourceCode);
                // The comparison is by reference (both sides are cast to object), not by content;
                // if the stored instance is not this call's string, the code re-reads up to three
                // times, waiting tsWait before each, and stops early once two consecutive reads
                // give the same instance.
                if ((object)strResourceCode != (object)strTryGetAfterInit) {
                    for (int i = 3, j = 0; j < i; ++j) {
                        Thread.Sleep(tsWait);

                        string strValT0 = _cdicResourceLocks.MyTryGetValue(strResourceCode);
                        string strValT1 = _cdicResourceLocks.MyTryGetValue(strResourceCode);
                        if ((object)strValT0 == (object)strValT1) {
                            break;
                        }
                    }
                }
            }
            // The result is the stored instance, which is not necessarily the argument.
            strR = _cdicResourceLocks.MyTryGetValue(strResourceCode);
            }
            return strR;
        }

    }
}
