namespace com.melnezo.garvibex.core.client.unity.model
{
    /// <summary>
    /// View side of the MVP pattern; the presenter holds it through SetView.
    /// </summary>
    public interface IView
    {
    }

    /// <summary>
    /// View of a command presenter.
    /// </summary>
    public interface ICommandView : IView
    {
    }
}
