namespace com.melnezo.garvibex.unity.play
{
    /// <summary>
    /// Kind of match. Normal is the offline controller's name for OFFLINE: one value under two
    /// names, so the offline match it starts is the one the presenter asks for.
    /// </summary>
    public enum EMatchType
    {
        OFFLINE = 0,
        FREE_FOR_ALL = 1,
        SIDE_BY_SIDE = 2,
        CLAN = 3,

        Normal = OFFLINE
    }
}
