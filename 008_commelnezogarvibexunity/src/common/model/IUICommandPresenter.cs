using com.melnezo.garvibex.core.client.unity.model;

namespace com.melnezo.garvibex.unity.common.model
{
    /// <summary>
    /// A screen presenter of this game (UICommandPresenter).
    /// </summary>
    public interface IUICommandPresenter : ICommandPresenter
    {
    }
}
