/*
 * Chains two two-way maps that share a left key: it finds kr1's left key in m0, then that left
 * key's right value in m1, and returns default if either lookup misses.
 */
namespace DraviNex.ClientUnity.CmLib {
    public class CMyM2WUtils {
        public static TKeyRight2 GetCross<TKeyLeft, TKeyRight1, TKeyRight2>(
                CMyMap2Way<TKeyLeft, TKeyRight1> m0, CMyMap2Way<TKeyLeft, TKeyRight2> m1, TKeyRight1 kr1) {
            if (!m0.ContainsRight(kr1)) return default(TKeyRight2);
            var kl = m0.GetLeft(kr1);
            if (!m1.ContainsLeft(kl)) return default(TKeyRight2);
            return m1.GetRight(kl);
        }
    }
}
