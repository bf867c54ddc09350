namespace com.melnezo.garvibex.unity.widgets.dialog
{
    /// <summary>
    /// What a message box answered. MessageBox casts the body's close code straight to this type,
    /// so each member has the number of the MessageBoxDialogResult member of the same name.
    /// </summary>
    public enum DialogResult
    {
        Yes = 1,
        No = 2,
        OK = 3,
        Cancel = 4
    }
}
