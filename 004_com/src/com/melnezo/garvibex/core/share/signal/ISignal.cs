/*
 * Contract for a signal that can drop one source's listeners or be destroyed.
 */
namespace com.melnezo.garvibex.core.share.signal {
    public interface ISignal {
        void RemoveAllListenersFromSource(object src);
        void Destroy();
    }
}
