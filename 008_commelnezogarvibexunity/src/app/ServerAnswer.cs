namespace com.melnezo.garvibex.unity.app
{
    /// <summary>
    /// Answers of a message box. The box's owners read OK as 3 (retry, confirm, leave).
    /// </summary>
    public static class ServerAnswer
    {
        public static class ResultCode
        {
            public const int RESPONE_OK_CUTOM_OK = 3;

            public const int RESPONE_CA_CUTOM_OK = 4;
        }
    }
}
