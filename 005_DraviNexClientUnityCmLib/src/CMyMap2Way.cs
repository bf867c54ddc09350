/*
 * Provides a bidirectional map that keeps a left-to-right and a right-to-left dictionary in step,
 * so either side can be looked up or removed. AddItem writes both directions. Each removal deletes
 * from one dictionary and then uses the value it got back to delete the matching entry from the
 * other. ReAssign clears any old pairing of either key before adding the new pair.
 */
using System.Collections.Generic;

namespace DraviNex.ClientUnity.CmLib {
    public class CMyMap2Way<TKeyLeft, TKeyRight> {
        private DraviNex.ClientUnity.CmLib.MyConcurrent.ConcurrentDictionary<TKeyLeft, TKeyRight> _dicLR = new ClientUnity.CmLib.MyConcurrent.ConcurrentDictionary<TKeyLeft, TKeyRight>();
        private DraviNex.ClientUnity.CmLib.MyConcurrent.ConcurrentDictionary<TKeyRight, TKeyLeft> _dicRL = new ClientUnity.CmLib.MyConcurrent.ConcurrentDictionary<TKeyRight, TKeyLeft>();

        public TKeyRight GetRight(TKeyLeft kl) {
            TKeyRight kr;
            // A missing key returns default(TKeyRight), which cannot be told apart from a stored
            // default value; use ContainsLeft to distinguish the two.
            bool bSuc = _dicLR.TryGetValue(kl, out kr);
            return kr;
        }
        public TKeyLeft GetLeft(TKeyRight kr) {
            TKeyLeft kl;
            bool bSuc = _dicRL.TryGetValue(kr, out kl);
            return kl;
        }

        public bool ContainsLeft(TKeyLeft kl) {
            return _dicLR.MyContainsKey(kl);
        }
        public bool ContainsRight(TKeyRight kr) {
            return _dicRL.MyContainsKey(kr);
        }

        /// <summary>
        /// Old pairings are not removed: adding (a,x) and then (a,y) leaves x still mapped to a in
        /// the reverse dictionary, so use ReAssign when either key may already be paired.
        /// </summary>
        public CMyMap2Way<TKeyLeft, TKeyRight> AddItem(TKeyLeft kl, TKeyRight kr) {
            _dicLR[kl] = kr;
            _dicRL[kr] = kl;
            return this;
        }

        public bool RemoveItemByLeft(TKeyLeft kl, out TKeyRight kr_Old) {
            bool bSuc = _dicLR.TryRemove(kl, out kr_Old);
            // The reverse entry is removed using the right key that was just taken out, so nothing
            // is done when the left key was absent.
            if (bSuc) _dicRL.TryRemove(kr_Old, out kl);
            return bSuc;
        }
        public CMyMap2Way<TKeyLeft, TKeyRight> RemoveItemByLeft(TKeyLeft kl) {
            TKeyRight kr;
            this.RemoveItemByLeft(kl, out kr);
            return this;
        }
        public bool RemoveItemByRight(TKeyRight kr, out TKeyLeft kl_Old) {
            bool bSuc = _dicRL.TryRemove(kr, out kl_Old);
            if (bSuc) _dicLR.TryRemove(kl_Old, out kr);
            return bSuc;
        }
        public CMyMap2Way<TKeyLeft, TKeyRight> RemoveItemByRight(TKeyRight kr) {
            TKeyLeft kl;
            this.RemoveItemByRight(kr, out kl);
            return this;
        }

        /// <summary>
        /// E.g. with pairs (a,x) and (b,y), ReAssign(a,y) removes both pairs and then adds (a,y),
        /// leaving b and x unmapped.
        /// </summary>
        public CMyMap2Way<TKeyLeft, TKeyRight> ReAssign(TKeyLeft kl, TKeyRight kr) {
            this.RemoveItemByLeft(kl);
            this.RemoveItemByRight(kr);
            this.AddItem(kl, kr);
            return this;
        }

        public ICollection<TKeyLeft> GetAllLeft() {
            return _dicLR.Keys;
        }
        public ICollection<TKeyRight> GetAllRight() {
            return _dicRL.Keys;
        }
    }
}
