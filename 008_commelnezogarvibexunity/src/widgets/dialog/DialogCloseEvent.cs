namespace com.melnezo.garvibex.unity.widgets.dialog
{
    /// <summary>
    /// Close codes of an input body; they are passed as the int of DialogBody.Close, and SUBMIT is
    /// the OK its dialog's owner checks for (DialogBase.ResultType.OK).
    /// </summary>
    public static class DialogCloseEvent
    {
        public const int SUBMIT = (int)DialogBase.ResultType.OK;

        public const int CANCEL = 4;
    }
}
