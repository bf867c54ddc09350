namespace com.melnezo.garvibex.unity.play
{
    /// <summary>
    /// State of a table's match. A new data manager starts at PLAY_WAIT. FINISH is CLOSED under the
    /// name the offline controller's guard reads: one value under two names.
    /// </summary>
    public enum EMatchStatus
    {
        PLAY_WAIT = 0,
        ONGOING = 1,
        CLOSED = 2,

        FINISH = CLOSED
    }
}
