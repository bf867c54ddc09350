/*
 * Specialises BaseView for command presenters and adds no behaviour of its own.
 */
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.client.unity.network;


namespace com.melnezo.garvibex.core.client.unity.model
{
    public class CommandView<P> : BaseView<P>, ICommandView where P : ICommandPresenter,  new ()
    {

    }
}
