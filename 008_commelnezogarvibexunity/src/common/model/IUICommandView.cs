using com.melnezo.garvibex.core.client.unity.model;

namespace com.melnezo.garvibex.unity.common.model
{
    /// <summary>
    /// A screen view of this game (UICommandView).
    /// </summary>
    public interface IUICommandView : ICommandView
    {
    }
}
