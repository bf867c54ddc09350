namespace com.melnezo.garvibex.unity.widgets.dialog
{
    /// <summary>
    /// Which buttons a message box shows.
    /// </summary>
    public enum MessageBoxButtons
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel,
        RetryCancel,
        AbortRetryIgnore
    }
}
