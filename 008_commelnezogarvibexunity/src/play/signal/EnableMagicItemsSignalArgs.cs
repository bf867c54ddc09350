namespace com.melnezo.garvibex.unity.play.signal
{
    /// <summary>
    /// Whether the magic items may be used now.
    /// </summary>
    public class EnableMagicItemsSignalArgs
    {
        public bool Enabled;
    }
}
