/*
 * Declares an init, destroy and update lifecycle for a subscription manager.
 */
namespace com.melnezo.garvibex.core.client.network.subscription
{
    public interface ISubscriptionManager
    {
        void Init();

        void Destroy();

        void Update();
    }
}
