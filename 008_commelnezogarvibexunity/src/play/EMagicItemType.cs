namespace com.melnezo.garvibex.unity.play
{
    /// <summary>
    /// The four magic items, in the order the table feed lists a seat's item counts.
    /// </summary>
    public enum EMagicItemType
    {
        BALLP_SINGLE = 0,
        BLOOD_SINGLE = 1,
        POWER_SINGLE = 2,
        CROSS_SINGLE = 3
    }
}
