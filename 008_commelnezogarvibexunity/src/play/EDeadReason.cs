namespace com.melnezo.garvibex.unity.play
{
    /// <summary>
    /// Why a seat died.
    /// </summary>
    public enum EDeadReason
    {
        BLOOD_EMPTY = 0
    }
}
