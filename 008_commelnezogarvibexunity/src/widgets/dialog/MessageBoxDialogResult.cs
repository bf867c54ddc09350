namespace com.melnezo.garvibex.unity.widgets.dialog
{
    /// <summary>
    /// The close code of each message box button. YES, NO, OK and CANCEL have the numbers of the
    /// DialogResult members of the same name, which the box's callers receive.
    /// </summary>
    public enum MessageBoxDialogResult
    {
        YES = 1,
        NO = 2,
        OK = 3,
        CANCEL = 4,
        RETRY = 5,
        ABORT = 6,
        IGNORE = 7
    }
}
