namespace com.melnezo.garvibex.unity.play.signal
{
    /// <summary>
    /// The seat whose hint time ran out: its board shows a linkable pair.
    /// </summary>
    public class MatchTimeSearchSignalArgs
    {
        public int SeatNo;
    }
}
