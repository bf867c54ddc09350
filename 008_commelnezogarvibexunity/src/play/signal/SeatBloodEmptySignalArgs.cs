namespace com.melnezo.garvibex.unity.play.signal
{
    /// <summary>
    /// The seat that ran out of blood, and its table.
    /// </summary>
    public class SeatBloodEmptySignalArgs
    {
        public int SeatNo;

        public string TableNo;
    }
}
