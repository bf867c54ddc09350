namespace com.melnezo.garvibex.unity
{
    /// <summary>
    /// What a character sprite shows (CharacterManager picks the frames). It stands in the
    /// namespace that every view that animates a character sees: room, table, shop and play.
    /// </summary>
    public enum ECharacterState
    {
        NONE,
        IDLE,
        WALK,
        RUN,
        JUMP,
        ATTACK,
        DEFEND,
        DEAD,
    }
}
