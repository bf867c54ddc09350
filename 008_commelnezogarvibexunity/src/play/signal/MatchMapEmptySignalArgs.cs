namespace com.melnezo.garvibex.unity.play.signal
{
    /// <summary>
    /// The seat that cleared its board, and its table.
    /// </summary>
    public class MatchMapEmptySignalArgs
    {
        public int SeatNo;

        public string TableNo;
    }
}
