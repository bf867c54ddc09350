namespace com.melnezo.garvibex.unity.play.signal
{
    /// <summary>
    /// The seat whose power item stopped working.
    /// </summary>
    public class SeatPowerMagicEndEffectSignalArgs
    {
        public int SeatNo;
    }
}
