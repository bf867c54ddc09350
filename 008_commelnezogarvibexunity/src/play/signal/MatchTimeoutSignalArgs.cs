namespace com.melnezo.garvibex.unity.play.signal
{
    /// <summary>
    /// The table whose match clock reached zero.
    /// </summary>
    public class MatchTimeoutSignalArgs
    {
        public string TableNo;
    }
}
