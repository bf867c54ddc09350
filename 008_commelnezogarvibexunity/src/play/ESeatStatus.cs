namespace com.melnezo.garvibex.unity.play
{
    /// <summary>
    /// State of a seat: only PLAYING seats are dealt and hit; a dead seat stays DEAD until the
    /// match ends and every seat goes back to VIEWING.
    /// </summary>
    public enum ESeatStatus
    {
        VIEWING = 0,
        PLAYING = 1,
        DEAD = 2
    }
}
