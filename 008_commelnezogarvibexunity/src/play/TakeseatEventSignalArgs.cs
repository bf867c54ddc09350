namespace com.melnezo.garvibex.unity.play
{
    /// <summary>
    /// A click on an empty seat: the seat the player asks to take.
    /// </summary>
    public class TakeseatEventSignalArgs
    {
        public int nSeatNo;
    }
}
